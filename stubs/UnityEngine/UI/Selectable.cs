// Stand-in for UnityEngine.UI.Selectable (Unity engine): interactable flag and target graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        internal bool m_Interactable = true;
        [SerializeField]
        internal Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>
        /// Like an authored control, a placeholder has an Image on its object as target graphic.
        /// </summary>
        internal override void OnBlankCreated(string blankName)
        {
            if (m_TargetGraphic == null)
            {
                Image found = m_GameObject.GetComponent<Image>();
                if (found == null)
                {
                    found = m_GameObject.AddComponent<Image>();
                    if (found != null)
                    {
                        found.OnBlankCreated(blankName);
                    }
                }
                m_TargetGraphic = found;
            }
        }
    }
}
