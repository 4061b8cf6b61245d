// Stand-in for UnityEngine.UI.Button (Unity engine): onClick, raised by a click when active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        internal ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// A click: ignored unless the button is active, enabled and interactable, as in Unity.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            Press();
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }
}
