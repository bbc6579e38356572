// Stand-in for Unity's engine (UnityEngine), which cannot run here: headless immediate-mode GUI. Nothing is drawn;
// each call writes down a line of what the frame shows. The host clicks a button or types into the text area.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static int depth;
        public static Color color = Color.white;
        public static List<string> lines = new List<string>();
        public static string clicked, typed;   // by the host, for the next frame

        internal static void Reset() { depth = 0; color = Color.white; lines.Clear(); clicked = typed = null; }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            lines.Add("window " + text);
            func(id);
            return clientRect;
        }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            lines.Add(string.Format("texture {0}x{1} {2} at {3} {4} depth {5}", image.width, image.height, image.filterMode, position, color, depth));
        }

        internal static bool Button(string text)
        {
            lines.Add("button " + text);
            // Both sides are trimmed before comparing, so the host clicks a padded label by its
            // bare text; Unity answers a mouse click instead.
            return clicked != null && clicked.Trim() == text.Trim();
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.lines.Add("label " + text); }
        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            if (GUI.typed != null) text = GUI.typed;
            GUI.lines.Add("text area " + text);
            return text;
        }
        /// <summary>
        /// These layout calls do nothing here, and scroll views never scroll, unlike in Unity.
        /// </summary>
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
    }
}
