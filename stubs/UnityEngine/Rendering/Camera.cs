// Stand-in for UnityEngine.Camera (Unity engine): orthographic screen <-> world mapping through the camera's transform.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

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
        [SerializeField]
        internal float m_Depth;
        [SerializeField]
        internal int m_CullingMask = -1;
        [SerializeField]
        internal Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField]
        internal float m_NearClipPlane = 0.3f;
        [SerializeField]
        internal float m_FarClipPlane = 1000f;
        [SerializeField]
        internal CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        internal float m_Aspect = -1f;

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

        public static Camera[] allCameras
        {
            get { return s_Cameras.FindAll(c => c.IsUsable).ToArray(); }
        }

        public static int allCamerasCount
        {
            get { return allCameras.Length; }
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

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
            set { m_Aspect = value; }
        }

        public void ResetAspect()
        {
            m_Aspect = -1f;
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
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

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(ViewportToScreenPoint(position));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            return ScreenToViewportPoint(WorldToScreenPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }
}
