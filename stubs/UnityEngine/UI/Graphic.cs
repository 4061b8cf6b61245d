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

        public virtual Color color
        {
            get { return m_Color; }
            // Setting color here only stores it; Unity's Graphic also marks its vertices dirty so
            // it is redrawn.
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
