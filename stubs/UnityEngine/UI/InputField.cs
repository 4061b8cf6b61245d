// Stand-in for UnityEngine.UI.InputField (Unity engine): text whose changes raise onValueChanged; onEndEdit for the host to raise.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        internal string m_Text = "";
        [SerializeField]
        internal int m_CharacterLimit;
        [SerializeField]
        internal Text m_TextComponent;
        [SerializeField]
        internal OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField]
        internal SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>
        /// Nothing in this stub raises onEndEdit; Unity's InputField raises it when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        /// <summary>
        /// A changed value (cut to characterLimit when set) raises onValueChanged.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set { Set(value, true); }
        }

        /// <summary>
        /// Only null and the character limit are handled here; Unity's InputField also validates
        /// characters and strips line breaks from single-line fields.
        /// </summary>
        private void Set(string input, bool sendCallback)
        {
            string value = input ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            if (m_TextComponent != null)
            {
                m_TextComponent.text = value;
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
