// Stand-in for ByteDance.Union.LGMediationBaseConfigAdDTO (ByteDance LightGame SDK): the ad request settings that the project's ad DTOs derive from.
namespace ByteDance.Union
{
    public class LGMediationBaseConfigAdDTO
    {
        /// <summary>
        /// The ad unit id used on Android; the stand-in runs as the Android SDK, so this is the one it loads.
        /// </summary>
        public string android_AdId;
        public string ios_AdId;
        public int videoPlayOrientation;
        public bool isExpressAd;
        public ExpectedImageSize expectedImageSize;

        public class ExpectedImageSize
        {
            public int width;
            public int height;

            public ExpectedImageSize(int width, int height)
            {
                this.width = width;
                this.height = height;
            }
        }
    }
}
