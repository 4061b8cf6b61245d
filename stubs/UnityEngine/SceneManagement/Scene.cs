// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle on a loaded scene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>
    /// Engine-side scene record; Scene is a handle on it.
    /// </summary>
    internal sealed class SceneData
    {
        private static int s_NextHandle;

        internal readonly string Name;
        internal readonly int Handle;
        internal bool IsLoaded;
        internal bool Unloading;

        internal SceneData(string name)
        {
            Name = name;
            Handle = ++s_NextHandle;
        }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name
        {
            get { return m_Data == null ? null : m_Data.Name; }
        }

        public int handle
        {
            get { return m_Data == null ? 0 : m_Data.Handle; }
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Data == m_Data;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }
}
