// Stands in for the Unity engine: immediate-mode GUI. Nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static bool Button(string text) { return false; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text) { }
    }
}
