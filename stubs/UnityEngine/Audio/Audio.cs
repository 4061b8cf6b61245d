// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener (Unity engine): playback state only, no sound.
namespace UnityEngine
{
    /// <summary>
    /// A blank clip lasts one second.
    /// </summary>
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Unity takes a clip's length from its audio data, but here every clip reports this one
        /// second unless the field is changed.
        /// </summary>
        internal float m_Length = 1f;

        private AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>
    /// Play starts the clip; it plays for clip.length / pitch seconds of real time (for ever when
    /// looping) until Stop or Pause.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        internal AudioClip m_Clip;
        [SerializeField]
        internal float m_Volume = 1f;
        /// <summary>
        /// Unity's AudioSource has a public pitch property, but this stub exposes none, so pitch
        /// stays at its serialized value.
        /// </summary>
        [SerializeField]
        internal float m_Pitch = 1f;
        [SerializeField]
        internal bool m_Loop;
        private bool m_Playing;
        private bool m_Paused;
        private double m_StartedAt;
        private double m_PlayedBeforePause;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        private double Played
        {
            get { return m_PlayedBeforePause + (m_Playing && !m_Paused ? Time.s_UnscaledTime - m_StartedAt : 0.0); }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || m_Clip == null)
                {
                    return false;
                }
                if (!m_Loop && Played * System.Math.Abs(m_Pitch) >= m_Clip.length)
                {
                    m_Playing = false;
                    return false;
                }
                return true;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_PlayedBeforePause = 0.0;
            m_StartedAt = Time.s_UnscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_PlayedBeforePause = 0.0;
        }

        public void Pause()
        {
            if (m_Playing && !m_Paused)
            {
                m_PlayedBeforePause = Played;
                m_Paused = true;
            }
        }
    }
}
