// Stand-in for UnityEngine.Camera (Unity engine): orthographic screen <-> world mapping through the camera's transform.
using System.Collections.Generic;

namespace UnityEngine
{

    /// <summary>
    /// Always orthographic: the view is 2 * orthographicSize units high (default 9.6, so one unit
    /// is 100 pixels on the 1920-pixel screen) and centred on the camera's position.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        [SerializeField]
        internal float m_OrthographicSize = 9.6f;
        [SerializeField]
        internal bool m_Orthographic = true;

        internal override void OnAddedInternal()
        {
            s_Cameras.Add(this);
        }

        internal override void OnRemovedInternal()
        {
            s_Cameras.Remove(this);
        }

        internal static void ResetCameras()
        {
            s_Cameras.Clear();
        }

        private bool IsUsable
        {
            get { return IsAlive && m_Enabled && m_GameObject.IsLiveActive; }
        }

        /// <summary>
        /// The first enabled camera tagged "MainCamera"; null when no such camera is live, as in Unity
        /// (an untagged camera, such as the UI camera, is never the main one).
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in s_Cameras)
                {
                    if (camera.IsUsable && camera.m_GameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        private float UnitsPerPixel
        {
            get { return 2f * m_OrthographicSize / Screen.height; }
        }

        /// <summary>
        /// Screen pixels to world; z is the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = UnitsPerPixel;
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * unit, (position.y - Screen.height * 0.5f) * unit, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float unit = UnitsPerPixel;
            return new Vector3(local.x / unit + Screen.width * 0.5f, local.y / unit + Screen.height * 0.5f, local.z);
        }
    }
}
