// Stand-in for TMPro.TMP_Text (TextMesh Pro): the text held, not drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        internal string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public void SetText(string text)
        {
            this.text = text;
        }
    }
}
