// Stand-in for UnityEngine.UI.Image (Unity engine): sprite, fill amount and type held; SetNativeSize takes the sprite's size.
namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        [SerializeField]
        internal Sprite m_Sprite;
        [SerializeField]
        internal Type m_Type = Type.Simple;
        [SerializeField]
        internal FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField]
        internal float m_FillAmount = 1f;
        [SerializeField]
        internal bool m_FillClockwise = true;
        [SerializeField]
        internal int m_FillOrigin;
        [SerializeField]
        internal bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; }
        }

        /// <summary>
        /// Clamped to [0, 1].
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public override void SetNativeSize()
        {
            RectTransform rect = rectTransform;
            if (m_Sprite != null && rect != null)
            {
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
