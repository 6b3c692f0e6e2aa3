// Stand-in for the Unity engine's immediate-mode GUI (not the engine): nothing is drawn; the host
// presses a button by its text.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle label { get; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        private static readonly HashSet<string> s_Pressed = new HashSet<string>();

        /// <summary>The host presses the button with this text: the next Button call drawing it answers true.</summary>
        public static void FeedPress(string text) { s_Pressed.Add(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return s_Pressed.Remove(text); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
    }
}
