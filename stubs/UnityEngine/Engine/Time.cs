// Stand-in for UnityEngine.Time (Unity engine): game time advanced by EngineLoop frames, never the wall clock.
namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static double s_Realtime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;

        /// <summary>
        /// Scaled game time in seconds; inside FixedUpdate it is the fixed time, as in Unity.
        /// </summary>
        public static float time
        {
            get { return (float)CurrentTime; }
        }

        internal static double CurrentTime
        {
            get { return s_InFixedStep ? s_FixedTime : s_Time; }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                // Only negative values are refused here. Unity also refuses values above 100, as
                // the message itself states.
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_Realtime; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void BeginFrame(float frameTime)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = frameTime;
            s_DeltaTime = frameTime * s_TimeScale;
            s_UnscaledTime += frameTime;
            // Real time moves only with the frame times passed in, so it tracks simulated frames;
            // Unity's realtimeSinceStartup follows the wall clock.
            s_Realtime += frameTime;
            s_Time += s_DeltaTime;
        }

        internal static void ResetTime()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_FixedTime = 0;
            s_Realtime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
        }
    }
}
