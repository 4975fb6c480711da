// Stands in for the Unity engine: Random, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        public static float value { get { return (float)_random.NextDouble(); } }

        // Inclusive of both ends.
        public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

        // Exclusive of max.
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
    }
}
