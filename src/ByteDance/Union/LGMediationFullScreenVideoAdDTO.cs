/*
 * Full-screen video ad configuration that starts with an expected image size of 1080 by 1920.
 */
namespace ByteDance.Union
{
    public class LGMediationFullScreenVideoAdDTO : LGMediationBaseConfigAdDTO
    {
        public LGMediationFullScreenVideoAdDTO()
        {
            expectedImageSize = new LGMediationBaseConfigAdDTO.ExpectedImageSize(1080, 1920);
        }
    }
}
