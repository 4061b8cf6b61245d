// Stand-in for UnityEngine.Video.VideoPlayer and VideoClip (Unity engine): a frame counter that runs while playing, no picture.
namespace UnityEngine.Video
{
    /// <summary>
    /// A blank clip: 30 frames per second, 5 seconds.
    /// </summary>
    public sealed class VideoClip : Object
    {
        private VideoClip()
        {
        }

        public double frameRate
        {
            get { return 30.0; }
        }

        public ulong frameCount
        {
            get { return 150; }
        }
    }

    /// <summary>
    /// frame is -1 before Play, 0 right after, then counts the clip's frames in real time.
    /// </summary>
    public sealed class VideoPlayer : Behaviour
    {
        [SerializeField]
        internal VideoClip m_Clip;
        [SerializeField]
        internal bool m_IsLooping;
        private bool m_Playing;
        private double m_StartedAt;
        private long m_PausedFrame = -1;

        public VideoClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public RenderTexture targetTexture { get; set; }

        public long frame
        {
            get
            {
                if (!m_Playing)
                {
                    return m_PausedFrame;
                }
                double rate = m_Clip == null ? 30.0 : m_Clip.frameRate;
                long total = m_Clip == null ? long.MaxValue : (long)m_Clip.frameCount;
                long f = (long)((Time.s_UnscaledTime - m_StartedAt) * rate);
                if (f >= total)
                {
                    f = m_IsLooping && total > 0 ? f % total : total - 1;
                }
                return f;
            }
            set { m_PausedFrame = value; }
        }

        public void Play()
        {
            if (!m_Playing)
            {
                m_Playing = true;
                m_StartedAt = Time.s_UnscaledTime;
            }
        }
    }
}
