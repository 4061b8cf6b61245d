// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity engine): colour and raycast flag of a UI element; nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ICanvasElement
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField]
        internal Color m_Color = Color.white;
        [SerializeField]
        internal bool m_RaycastTarget = true;
        [SerializeField]
        internal Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }

        public virtual void SetAllDirty()
        {
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = m_Color;
            c.a = alpha;
            m_Color = c;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField]
        internal bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
