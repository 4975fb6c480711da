// Stands in for the Unity engine: Input. There is no input device: no touches, no keys, a still mouse.
namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetKey(KeyCode key) { return false; }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }
    }

    public struct Touch
    {
        public Vector2 position { get; }
    }
}
