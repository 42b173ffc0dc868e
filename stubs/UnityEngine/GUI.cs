// Stand-in for Unity's IMGUI (GUI, GUILayout): nothing is drawn; labels and buttons of each OnGUI pass are recorded for the host's "show", and a "click GUI/<label>" makes that button answer true once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static bool changed { get; set; }

        /// <summary>Labels and buttons drawn in the current frame (for "show").</summary>
        internal static readonly List<string> drawn = new List<string>();
        /// <summary>Button labels the host was asked to click, answered by the next button with that label.</summary>
        internal static readonly List<string> pendingClicks = new List<string>();

        internal static bool Button(string label)
        {
            drawn.Add("(" + label + ")");
            if (!pendingClicks.Remove(label)) return false;
            changed = true;
            return true;
        }
        internal static void Text(string label) => drawn.Add("\"" + label + "\"");

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { Text(text); func(id); return clientRect; }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption("width", w);
        public static GUILayoutOption Height(float h) => new GUILayoutOption("height", h);

        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(text);
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Text(text);
        public static void Space(float pixels) { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, text);
    }
}
