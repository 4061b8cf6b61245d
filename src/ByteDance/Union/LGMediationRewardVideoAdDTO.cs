/*
 * Reward video ad configuration that adds user, reward name, reward amount and extra media fields,
 * and starts with an expected image size of 1080 by 1920.
 */
namespace ByteDance.Union
{
    public class LGMediationRewardVideoAdDTO : LGMediationBaseConfigAdDTO
    {
        public string userID;
        public string rewardName;
        public int rewardAmount;
        public string mediaExtra;

        public LGMediationRewardVideoAdDTO()
        {
            expectedImageSize = new LGMediationBaseConfigAdDTO.ExpectedImageSize(1080, 1920);
        }
    }
}
