// Stand-in for UnityEngine.Screen (Unity engine): a 1080 x 1920 portrait screen.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed at 1080 x 1920 here; Unity reports the real display or window size.
        /// </summary>
        private const int DefaultWidth = 1080;
        private const int DefaultHeight = 1920;

        private static int s_Width = DefaultWidth;
        private static int s_Height = DefaultHeight;

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static bool fullScreen { get; set; } = true;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        internal static void ResetScreen()
        {
            s_Width = DefaultWidth;
            s_Height = DefaultHeight;
            fullScreen = true;
            orientation = ScreenOrientation.Portrait;
        }
    }
}
