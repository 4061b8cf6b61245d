// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): content, scroll position and onValueChanged; no dragging physics.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        internal RectTransform m_Content;
        [SerializeField]
        internal ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        /// <summary>
        /// Nothing in this stub raises onValueChanged; Unity raises it whenever the content's
        /// scroll position moves.
        /// </summary>
        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// Empty here; Unity's ScrollRect sets the scroll velocity to zero.
        /// </summary>
        public virtual void StopMovement()
        {
        }

        /// <summary>
        /// A placeholder scroll view has a "Content" child to fill.
        /// </summary>
        internal override void OnBlankCreated(string blankName)
        {
            if (m_Content == null)
            {
                GameObject child = new GameObject("Content", m_GameObject.m_Scene, true);
                child.m_Layer = m_GameObject.m_Layer;
                child.m_Transform.m_Parent = transform;
                transform.m_Children.Add(child.m_Transform);
                m_Content = (RectTransform)child.m_Transform;
            }
        }
    }
}
