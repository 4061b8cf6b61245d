// Stand-in for TMPro.TextMeshPro (TextMesh Pro): world-space text with a sorting order, not drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
        [SerializeField]
        internal int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
