// Stand-in for UnityEngine.RectTransform and RectTransformUtility (Unity engine): a Transform with size and anchors as plain values.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        private RectTransform()
        {
        }

        internal static RectTransform CreateRectInternal()
        {
            return new RectTransform();
        }

        /// <summary>
        /// Plain: the anchored position is the local position's x and y.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>
        /// The rectangle in local space: sizeDelta wide and high, placed around the pivot.
        /// </summary>
        public Rect rect
        {
            get
            {
                return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
            }
        }
    }

    public sealed class RectTransformUtility
    {
        private RectTransformUtility()
        {
        }

        /// <summary>
        /// Screen point to the rect's local plane: through the camera when there is one, else the
        /// screen point is taken as the world point (an overlay canvas).
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null)
            {
                return false;
            }
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null)
            {
                return false;
            }
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            Vector3 onCamera = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            worldPoint = new Vector3(onCamera.x, onCamera.y, rect.position.z);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 screen = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screen.x, screen.y);
        }
    }
}
