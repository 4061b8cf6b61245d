// Stand-in for UnityEngine.UI.RawImage (Unity engine): texture and UV rectangle held.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        internal Texture m_Texture;
        [SerializeField]
        internal Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }

        /// <summary>
        /// Size of the shown part of the texture (texture size times the UV rectangle).
        /// </summary>
        public override void SetNativeSize()
        {
            RectTransform rect = rectTransform;
            if (m_Texture != null && rect != null)
            {
                rect.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
            }
        }
    }
}
