// Stand-in for UnityEngine.GUILayout, GUIStyle and TextAnchor (Unity engine): immediate-mode GUI calls draw nothing.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
            name = "";
        }

        public GUIStyle(GUIStyle other)
        {
            if (other != null)
            {
                name = other.name;
                fontSize = other.fontSize;
                richText = other.richText;
                alignment = other.alignment;
                fontStyle = other.fontStyle;
                wordWrap = other.wordWrap;
            }
        }

        public string name { get; set; }
        public int fontSize { get; set; }
        public bool richText { get; set; }
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }

        /// <summary>
        /// A style from the current skin by name.
        /// </summary>
        public static implicit operator GUIStyle(string str)
        {
            // Unity looks the name up in the current GUI skin and uses that style; this stub makes
            // a blank style that carries only the name.
            GUIStyle style = new GUIStyle();
            style.name = str;
            return style;
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    public class GUILayout
    {
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }
    }
}
