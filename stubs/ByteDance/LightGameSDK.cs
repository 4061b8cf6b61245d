// Stand-in for ByteDance.Union.LightGameSDK (ByteDance LightGame SDK): starts at once and reports success; sign-in needs the SDK's server and reports failure.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    /// <summary>
    /// The services (push, account, ads...) come from PlatformFunctionDispatcher. Init takes the
    /// config; init callbacks hear OnInitSuccess on the frame after both Init and their registration
    /// have happened. Anti-addiction, real-name and privacy callbacks are kept: the events that would
    /// raise them (play-time limits, real-name checks, the privacy dialog) come from the SDK's server
    /// and its own screens, which are not here.
    /// </summary>
    public class LightGameSDK : PlatformFunctionDispatcher
    {
        private static LightGameConfig s_config;
        private static readonly List<ILGSdkInitCallback> s_waitingInitCallbacks = new List<ILGSdkInitCallback>();

        private ILGAntiAddictionGlobalCallback antiAddictionCallback;
        private Action<bool, bool> realNameAuthSuccess;
        private Action<int, string> realNameAuthFail;
        private ILGPrivacyPolicyCallback privacyPolicyCallback;

        public static void Init(LightGameConfig config)
        {
            s_config = config;
            Debug.Log("[LightGame] init: app id " + config.appId + ", app " + config.appName + ", channel " + config.channel);
            foreach (ILGSdkInitCallback callback in s_waitingInitCallbacks)
            {
                ReportInitSuccess(callback);
            }
            s_waitingInitCallbacks.Clear();
        }

        public void AddSdkInitCallback(ILGSdkInitCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            if (s_config == null)
            {
                s_waitingInitCallbacks.Add(callback);
                return;
            }
            ReportInitSuccess(callback);
        }

        public void SetAntiAddictionGlobalCallback(ILGAntiAddictionGlobalCallback callback)
        {
            antiAddictionCallback = callback;
        }

        public void SetGlobalRealNameAuthCallback(Action<bool, bool> onSuccess, Action<int, string> onFail)
        {
            realNameAuthSuccess = onSuccess;
            realNameAuthFail = onFail;
        }

        public void SetPrivacyPolicyCallback(ILGPrivacyPolicyCallback callback)
        {
            privacyPolicyCallback = callback;
        }

        /// <summary>
        /// No one is signed in, so the current user is not a visitor account.
        /// </summary>
        public bool IsVisitor()
        {
            return false;
        }

        public void ClearToken()
        {
            Debug.Log("[LightGame] account token cleared");
        }

        public void NormalLogin()
        {
            LG_Android_AccountService.ReportLoginFailure(LGApiLoginType.Login);
        }

        public void SwitchAccount()
        {
            LG_Android_AccountService.ReportLoginFailure(LGApiLoginType.SwitchAccount);
        }

        public void VisitorBindAccount()
        {
            LG_Android_AccountService.ReportLoginFailure(LGApiLoginType.AccountBind);
        }

        private static void ReportInitSuccess(ILGSdkInitCallback callback)
        {
            LGMainThreadQueue.Post(() =>
            {
                Debug.Log("[LightGame] init success");
                callback.OnInitSuccess();
            });
        }
    }
}
