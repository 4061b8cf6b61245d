// Stand-in for ByteDance.Union.AbsMediationRewardVideoAd (ByteDance LightGame SDK): a loaded rewarded video that, when shown, plays to the end.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>
    /// The interaction callbacks are static: one set of handlers serves every ad.
    /// </summary>
    public abstract class AbsMediationRewardVideoAd
    {
        public static Action MediationRewardAd_OnRewardedAdShow_Interaction;

        public static Action MediationRewardAd_OnRewardedAdClosed_Interaction;

        public static Action MediationRewardAd_OnVideoError_Interaction;

        public static Action<bool, float, string> MediationRewardAd_OnRewardVerify_Interaction;

        public static Action Android_MediationRewardAd_onSkippedVideo_Interaction;

        public static Action MediationRewardAd_OnRewardClick_Interaction;

        public static Action Android_MediationRewardAd_OnVideoComplete_Interaction;

        public abstract void showRewardVideoAd();
    }

    /// <summary>
    /// The ad that AndroidMediationAdService hands out. It can be shown once.
    /// </summary>
    internal sealed class MediationRewardVideoAd : AbsMediationRewardVideoAd
    {
        private readonly LGMediationRewardVideoAdDTO dto;
        private bool isShown;

        public MediationRewardVideoAd(LGMediationRewardVideoAdDTO dto)
        {
            this.dto = dto;
        }

        /// <summary>
        /// On the next frame the video is shown and plays to the end: shown, video complete, reward
        /// verified (with the reward name and amount of the request), closed, in that order. Showing
        /// the same ad again reports a video error.
        /// </summary>
        public override void showRewardVideoAd()
        {
            if (isShown)
            {
                LGMainThreadQueue.Post(() =>
                {
                    Debug.Log("[LightGame] reward video error: this ad was already shown");
                    Raise(MediationRewardAd_OnVideoError_Interaction);
                });
                return;
            }
            isShown = true;
            LGMainThreadQueue.Post(() =>
            {
                Debug.Log("[LightGame] reward video shown: " + dto.android_AdId);
                Raise(MediationRewardAd_OnRewardedAdShow_Interaction);
                Debug.Log("[LightGame] reward video played to the end");
                Raise(Android_MediationRewardAd_OnVideoComplete_Interaction);
                if (MediationRewardAd_OnRewardVerify_Interaction != null)
                {
                    MediationRewardAd_OnRewardVerify_Interaction(true, dto.rewardAmount, dto.rewardName);
                }
                Debug.Log("[LightGame] reward video closed");
                Raise(MediationRewardAd_OnRewardedAdClosed_Interaction);
            });
        }

        private static void Raise(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
