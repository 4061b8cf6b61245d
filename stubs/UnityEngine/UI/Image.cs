// Stand-in for UnityEngine.UI.Image (Unity engine): sprite, fill amount and type held; SetNativeSize takes the sprite's size.
namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField]
        internal Sprite m_Sprite;
        [SerializeField]
        internal float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// Clamped to [0, 1].
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override void SetNativeSize()
        {
            RectTransform rect = rectTransform;
            if (m_Sprite != null && rect != null)
            {
                // The sprite's pixel rect is used as is; Unity divides it by the pixels-per-unit
                // ratio of sprite and canvas.
                rect.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
            }
        }

        internal override void OnBlankCreated(string blankName)
        {
            if (m_Sprite == null)
            {
                m_Sprite = Sprite.CreateBlank(blankName);
            }
        }
    }
}
