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
        internal RectTransform m_Viewport;
        [SerializeField]
        internal bool m_Horizontal = true;
        [SerializeField]
        internal bool m_Vertical = true;
        [SerializeField]
        internal bool m_Inertia = true;
        [SerializeField]
        internal ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField]
        internal Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>
        /// (0, 1) is the top left; setting a new position raises onValueChanged.
        /// </summary>
        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetNormalized(new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y))); }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalized(new Vector2(Mathf.Clamp01(value), m_NormalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalized(new Vector2(m_NormalizedPosition.x, Mathf.Clamp01(value))); }
        }

        private void SetNormalized(Vector2 position)
        {
            if (position == m_NormalizedPosition)
            {
                return;
            }
            m_NormalizedPosition = position;
            m_OnValueChanged.Invoke(position);
        }

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public virtual void OnScroll(PointerEventData data)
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
