// Stand-in for ByteDance.Union.AbsMediationAdService and AndroidMediationAdService (ByteDance LightGame SDK): a rewarded video loads at once.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public abstract class AbsMediationAdService
    {
        public static Action<int, string> Mediation_RewardVideoAd_OnError;

        public static Action<AbsMediationRewardVideoAd> Mediation_RewardVideoAd_OnRewardVideoAdLoad;

        public static Action<AbsMediationRewardVideoAd> Mediation_RewardVideoAd_OnRewardVideoAdCached;

        public abstract void LoadRewardVideoAd(LGMediationRewardVideoAdDTO dto);
    }

    public class AndroidMediationAdService : AbsMediationAdService
    {
        /// <summary>
        /// Error code reported when the request names no ad unit.
        /// </summary>
        private const int ErrorNoAdUnit = -1;

        /// <summary>
        /// On the next frame: the ad is reported loaded, then cached. A request without an ad unit id
        /// is reported through Mediation_RewardVideoAd_OnError instead.
        /// </summary>
        public override void LoadRewardVideoAd(LGMediationRewardVideoAdDTO dto)
        {
            if (dto == null || string.IsNullOrEmpty(dto.android_AdId))
            {
                LGMainThreadQueue.Post(() =>
                {
                    Debug.Log("[LightGame] reward video load failed: no ad unit id");
                    if (Mediation_RewardVideoAd_OnError != null)
                    {
                        Mediation_RewardVideoAd_OnError(ErrorNoAdUnit, "no ad unit id");
                    }
                });
                return;
            }
            LGMainThreadQueue.Post(() =>
            {
                AbsMediationRewardVideoAd ad = new MediationRewardVideoAd(dto);
                Debug.Log("[LightGame] reward video loaded: " + dto.android_AdId);
                if (Mediation_RewardVideoAd_OnRewardVideoAdLoad != null)
                {
                    Mediation_RewardVideoAd_OnRewardVideoAdLoad(ad);
                }
                if (Mediation_RewardVideoAd_OnRewardVideoAdCached != null)
                {
                    Mediation_RewardVideoAd_OnRewardVideoAdCached(ad);
                }
            });
        }
    }
}
