// Stand-in for the Unity engine (not the engine): immediate-mode GUI that records what each frame
// shows and answers the host's clicks and slider values. Nothing is drawn.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// SetPixel and Apply do nothing in this stub, so the texture holds no pixels; in Unity
        /// SetPixel writes one pixel and Apply uploads the changes to the GPU.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { }
        public void Apply() { }
    }

    public class RectOffset { public int left; }
    public class GUIStyleState { public Texture2D background; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public RectOffset padding = new RectOffset();
        public GUIStyleState focused = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), toggle = new GUIStyle(),
            window = new GUIStyle(), horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle(),
            horizontalScrollbar = new GUIStyle(), verticalScrollbar = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[20];
        public GUISkin() { for (int i = 0; i < customStyles.Length; i++) customStyles[i] = new GUIStyle(); }
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        /// <summary>One thing a frame showed: its kind, text, rect where given, and GUI.color.a.</summary>
        public class Entry
        {
            public string kind, text;
            public Rect? rect;
            public float alpha;
            public override string ToString()
            {
                string r = rect.HasValue ? string.Format(CultureInfo.InvariantCulture, " @({0},{1},{2},{3})", rect.Value.x, rect.Value.y, rect.Value.width, rect.Value.height) : "";
                return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\"{2} a={3:0.##}", kind, text, r, alpha);
            }
        }

        internal static List<Entry> current = new List<Entry>(), lastFrame = new List<Entry>();
        internal static (string caption, int n)? click;
        internal static Dictionary<int, float> sliderValues = new Dictionary<int, float>();
        static Dictionary<string, int> seen = new Dictionary<string, int>();
        static int sliders;

        public static Color color = Color.white;
        public static GUISkin skin;

        internal static void BeginFrame()
        {
            current = new List<Entry>(); seen.Clear(); sliders = 0; color = Color.white; skin = null;
        }
        internal static void EndFrame() { lastFrame = current; click = null; sliderValues.Clear(); }

        internal static void Record(string kind, string text, Rect? rect = null)
        {
            if (!string.IsNullOrEmpty(text)) current.Add(new Entry { kind = kind, text = text, rect = rect, alpha = color.a });
        }

        internal static bool Clicked(string caption)
        {
            if (click == null || click.Value.caption != caption) return false;
            seen[caption] = seen.TryGetValue(caption, out var n) ? n + 1 : 1;
            if (seen[caption] != click.Value.n) return false;
            click = null;
            return true;
        }

        internal static bool Control(string kind, string text, Rect? rect = null)
        {
            Record(kind, text, rect);
            return Clicked(text);
        }

        internal static int Choose(int selected, string[] texts)
        {
            int result = selected;
            for (int i = 0; i < texts.Length; i++)
                if (Control(i == selected ? "Option*" : "Option", texts[i])) result = i;
            return result;
        }

        internal static float Slider(float value, float min, float max, Rect? rect = null)
        {
            int n = ++sliders;
            if (sliderValues.TryGetValue(n, out var v)) value = v;
            value = Mathf.Clamp(value, min, max);
            Record("Slider", "#" + n + " " + value.ToString(CultureInfo.InvariantCulture), rect);
            return value;
        }

        public static void Box(Rect r, string text, GUIStyle style) { Record("Box", text, r); }
        public static void Label(Rect r, string text, GUIStyle style) { Record("Label", text, r); }
        /// <summary>
        /// In Unity a button returns true when the user clicks it. In this stub it returns true
        /// only when the host's pending click names this same text and this is the nth control with
        /// that text in the frame. That click is then used up, so no later control sees it.
        /// </summary>
        public static bool Button(Rect r, string text, GUIStyle style) { return Control("Button", text, r); }
        public static void DrawTexture(Rect r, Texture2D t) { if (t != null) Record("Image", t.name, r); }
        public static void DrawTexture(Rect r, Texture2D t, ScaleMode m) { DrawTexture(r, t); }
        public static void DrawTexture(Rect r, Texture2D t, ScaleMode m, bool alpha) { DrawTexture(r, t); }
        public static void DrawTexture(Rect r, Texture2D t, ScaleMode m, bool alpha, float aspect) { DrawTexture(r, t); }
        /// <summary>
        /// Groups do nothing in this stub, so a rect inside a group is recorded just as it is
        /// passed. Unity makes rects inside a group relative to the group and clips them to it.
        /// </summary>
        public static void BeginGroup(Rect r) { }
        public static void BeginGroup(Rect r, GUIStyle style) { }
        public static void EndGroup() { }
        /// <summary>
        /// This stub gives back the position it was passed. Unity returns the scroll position after
        /// the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Rect r, Vector2 pos, Rect view, bool h, bool v) { return pos; }
        public static void EndScrollView() { }
        public static float HorizontalSlider(Rect r, float value, float min, float max, GUIStyle s, GUIStyle t) { return Slider(value, min, max, r); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption MinHeight(float v) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float v) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float v) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float v) { return new GUILayoutOption(); }
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static Vector2 BeginScrollView(Vector2 pos, bool h, bool v, params GUILayoutOption[] o) { return pos; }
        public static Vector2 BeginScrollView(Vector2 pos, bool h, bool v, GUIStyle hs, GUIStyle vs, params GUILayoutOption[] o) { return pos; }
        public static void EndScrollView() { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Record("Label", text); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Record("Box", text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.Control("Button", text); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] o)
        {
            return GUI.Control(value ? "Toggle[x]" : "Toggle[ ]", text) ? !value : value;
        }
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style) { return GUI.Choose(selected, texts); }
        public static int Toolbar(int selected, string[] texts, GUIStyle style) { return GUI.Choose(selected, texts); }
        public static float HorizontalSlider(float value, float min, float max, GUIStyle s, GUIStyle t) { return GUI.Slider(value, min, max); }
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { GUI.Record("Icon", name + " " + center); }
    }
}
