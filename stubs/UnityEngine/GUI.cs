// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): nothing is drawn (GUILayout keeps
// the frame's labels) and no button is ever clicked.
using System.Collections.Generic;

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
        /// <summary>The labels the frame's OnGUI drew, each with the area that holds it (cleared before OnGUI).</summary>
        public static readonly List<KeyValuePair<Rect, string>> Labels = new List<KeyValuePair<Rect, string>>();
        static Rect area;
        public static void BeginArea(Rect screenRect, GUIStyle style) { area = screenRect; }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Labels.Add(new KeyValuePair<Rect, string>(area, text)); }
    }
}
