// Stand-in for Unity's IMGUI (GUI, GUILayout, GUIStyle...): nothing is drawn; labels and buttons of each OnGUI pass are recorded for the host's "show", and a "click GUI/<label>" makes that button answer true once.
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

    public class GUIContent
    {
        public string text = "";
        public string tooltip = "";
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public static GUIContent none => new GUIContent();
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; } }
        public static GUIStyle none => new GUIStyle();
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
        public Font font;
        public float fixedWidth, fixedHeight;
        public RectOffset margin = new RectOffset(), padding = new RectOffset();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle(), button = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle(), textArea = new GUIStyle(), window = new GUIStyle(), toggle = new GUIStyle();
        public Font font;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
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

        public static bool Button(Rect position, string text) => Button(text);
        public static bool Button(Rect position, GUIContent content) => Button(content?.text ?? "");
        public static bool Button(Rect position, string text, GUIStyle style) => Button(text);
        public static void Label(Rect position, string text) => Text(text);
        public static void Label(Rect position, string text, GUIStyle style) => Text(text);
        public static void Label(Rect position, GUIContent content) => Text(content?.text ?? "");
        public static void Box(Rect position, string text) => Text(text);
        public static void Box(Rect position, string text, GUIStyle style) => Text(text);
        public static string TextField(Rect position, string text) { Text(text); return text; }
        public static string TextArea(Rect position, string text) { Text(text); return text; }
        public static bool Toggle(Rect position, bool value, string text) { if (Button(text)) return !value; return value; }
        public static void DrawTexture(Rect position, Texture image) { }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { Text(text); func(id); return clientRect; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption("width", w);
        public static GUILayoutOption Height(float h) => new GUILayoutOption("height", h);
        public static GUILayoutOption MinWidth(float w) => new GUILayoutOption("minWidth", w);
        public static GUILayoutOption MinHeight(float h) => new GUILayoutOption("minHeight", h);
        public static GUILayoutOption MaxWidth(float w) => new GUILayoutOption("maxWidth", w);
        public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption("maxHeight", h);
        public static GUILayoutOption ExpandWidth(bool e) => new GUILayoutOption("expandWidth", e ? 1 : 0);
        public static GUILayoutOption ExpandHeight(bool e) => new GUILayoutOption("expandHeight", e ? 1 : 0);

        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(text);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.Button(content?.text ?? "");
        public static bool Button(Texture image, params GUILayoutOption[] options) => GUI.Button("");
        public static bool RepeatButton(string text, params GUILayoutOption[] options) => GUI.Button(text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.Button(text) ? !value : value;
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Text(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Text(text);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => GUI.Text(content?.text ?? "");
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) => GUI.Text(text);
        public static string TextField(string text, params GUILayoutOption[] options) { GUI.Text(text); return text; }
        public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Text(text); return text; }
        public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] options) => value;
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) => scrollPosition;
        public static void EndScrollView() { }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, text);
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Window(id, screenRect, func, text);
    }
}
