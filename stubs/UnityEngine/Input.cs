// Stands in for the Unity engine: Input. There is no input device: no keys, a still mouse; the touches are
// what the host puts on the screen (none unless it does).
namespace UnityEngine
{
    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetKey(KeyCode key) { return false; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Length)
                throw new System.ArgumentException("Index out of bounds.");
            return touches[index];
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }
}
