// Stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn; each call records its text
// for Host.Texts, a button returns true on the pass after Host.Click named its label, and the text
// field drawn right after the label that Host.Type named returns the typed text on the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter
    }

    public class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            normal.textColor = other.normal.textColor;
            normal.background = other.normal.background;
        }

        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();

        // Half the font size a character wide, 1.2 times it a line high.
        public Vector2 CalcSize(GUIContent content)
        {
            // This stub estimates size from text length. Unity measures it with the font.
            return new Vector2(content.text.Length * fontSize * 0.5f, fontSize * 1.2f);
        }
    }

    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle box { get; } = new GUIStyle();
    }

    public class GUILayoutOption
    {
    }

    public static class GUI
    {
        internal static List<string> drawn = new List<string>();
        internal static string pendingClick;
        internal static string typedLabel;
        internal static string typedText;

        public static GUISkin skin { get; } = new GUISkin();

        public static int depth { get; set; }

        internal static string Draw(string text)
        {
            drawn.Add(text);
            return text;
        }

        internal static bool Pressed(string text)
        {
            Draw(text);
            if (text != pendingClick)
            {
                return false;
            }
            pendingClick = null;
            return true;
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            Draw(content.text);
        }

        public static void Label(Rect position, string text)
        {
            Draw(text);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Draw(text);
        }

        public static bool Button(Rect position, string text)
        {
            return Pressed(text);
        }
    }

    public static class GUILayout
    {
        public static void Space(float pixels)
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Pressed(text);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            if (GUI.drawn.Count > 0 && GUI.drawn[GUI.drawn.Count - 1].Trim() == GUI.typedLabel)
            {
                text = GUI.typedText;
                GUI.typedLabel = null;
            }
            return GUI.Draw(text);
        }

        public static string TextArea(string text, int maxLength)
        {
            // maxLength is ignored here. Unity cuts input longer than it.
            return GUI.Draw(text);
        }

        public static void Box(string text, GUIStyle style)
        {
            GUI.Draw(text);
        }

        /// <summary>
        /// These options carry no width here. Unity's layout applies them.
        /// </summary>
        public static GUILayoutOption MinWidth(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption MaxWidth(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption MaxHeight(float height)
        {
            return new GUILayoutOption();
        }
    }
}
