// Stand-in for UnityEngine.Sprite, Texture, Texture2D and RenderTexture (Unity engine): sizes only, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        /// <summary>
        /// Every texture reports a fixed 100 x 100 size unless these fields are set, whereas a
        /// Unity texture reports the size of its image.
        /// </summary>
        internal int m_Width = 100;
        internal int m_Height = 100;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() : this(256, 256, 24)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
    }

    /// <summary>
    /// A blank sprite is 100 x 100 pixels at 100 pixels per unit, pivot in the centre.
    /// </summary>
    public sealed class Sprite : Object
    {
        private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        private Vector2 m_Pivot = new Vector2(50f, 50f);
        private float m_PixelsPerUnit = 100f;

        private Sprite()
        {
        }

        /// <summary>
        /// The texture argument is ignored: nothing is stored and the rect is not checked against
        /// it, whereas Unity's Sprite.Create rejects a rect that lies outside the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.m_Rect = rect;
            sprite.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.m_PixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        internal static Sprite CreateBlank(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        /// <summary>
        /// In local units around the pivot.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                Vector3 center = new Vector3((m_Rect.width / 2f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height / 2f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
