// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): nothing is drawn and no button is ever clicked.
namespace UnityEngine
{
    public class GUIStyle { }
    public class GUISkin : ScriptableObject { }
    public class GUILayoutOption { }

    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static string TextField(Rect position, string text) => text;
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }
}
