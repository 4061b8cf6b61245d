// Stand-in for UnityEngine.UI.Text and Font (Unity engine): the string and its style held, not drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        internal string m_Text = "";
        [SerializeField]
        internal int m_FontSize = 14;
        [SerializeField]
        internal TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField]
        internal FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField]
        internal bool m_RichText = true;
        [SerializeField]
        internal Font m_Font;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set { m_RichText = value; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }
}

namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
