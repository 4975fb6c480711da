// Stands in for the Unity engine: Screen, a fixed size since nothing is drawn.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }
}
