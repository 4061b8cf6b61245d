// Stand-in for UnityEngine.Renderer, SpriteRenderer and MeshRenderer (Unity engine): drawing values held, nothing drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        internal int m_SortingOrder;
        [SerializeField]
        internal string m_SortingLayerName = "Default";
        [SerializeField]
        internal Material m_SharedMaterial;
        private Material m_Material;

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
            // Setting stores only this renderer's instance and leaves m_SharedMaterial as it was;
            // in Unity, assigning material also replaces the renderer's shared material.
            set { m_Material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        internal Sprite m_Sprite;
        [SerializeField]
        internal Color m_Color = Color.white;
        [SerializeField]
        internal Vector2 m_Size = Vector2.one;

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

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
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
