// Stand-in for UnityEngine.Renderer, SpriteRenderer and MeshRenderer (Unity engine): drawing values held, nothing drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        internal bool m_RendererEnabled = true;
        [SerializeField]
        internal int m_SortingOrder;
        [SerializeField]
        internal string m_SortingLayerName = "Default";
        [SerializeField]
        internal Material m_SharedMaterial;
        private Material m_Material;

        public bool enabled
        {
            get { return m_RendererEnabled; }
            set { m_RendererEnabled = value; }
        }

        /// <summary>
        /// Visible when enabled on an active object.
        /// </summary>
        public bool isVisible
        {
            get { return m_RendererEnabled && IsAlive && m_GameObject.IsLiveActive; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value ?? "Default"; }
        }

        public int sortingLayerID { get; set; }

        /// <summary>
        /// This renderer's own copy of the shared material, made on first use as in Unity.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                    m_Material.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)";
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material ?? m_SharedMaterial; }
            set { m_SharedMaterial = value; m_Material = null; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        internal Sprite m_Sprite;
        [SerializeField]
        internal Color m_Color = Color.white;
        [SerializeField]
        internal bool m_FlipX;
        [SerializeField]
        internal bool m_FlipY;
        [SerializeField]
        internal Vector2 m_Size = Vector2.one;
        [SerializeField]
        internal SpriteDrawMode m_DrawMode;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }

        public SpriteDrawMode drawMode
        {
            get { return m_DrawMode; }
            set { m_DrawMode = value; }
        }

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
        /// The sprite's bounds placed by the transform (axis-aligned around its corners).
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = m_Sprite.bounds;
                Vector3 min = local.min;
                Vector3 max = local.max;
                Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                world.Encapsulate(transform.TransformPoint(new Vector3(min.x, max.y, 0f)));
                world.Encapsulate(transform.TransformPoint(new Vector3(max.x, min.y, 0f)));
                world.Encapsulate(transform.TransformPoint(max));
                return world;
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

    public class MeshRenderer : Renderer
    {
    }
}
