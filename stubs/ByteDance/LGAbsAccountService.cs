// Stand-in for ByteDance.Union.LGAbsAccountService and LG_Android_AccountService (ByteDance LightGame SDK): the account service; sign-in needs the SDK's server, so it reports failure.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public abstract class LGAbsAccountService
    {
        public static Action<LGUser, LGApiLoginType> Login_Success_Callback;

        public static Action<LGSDKBaseResult, LGApiLoginType> Login_Fail_Callback;

        public abstract void InitListener();
    }

    public class LG_Android_AccountService : LGAbsAccountService
    {
        /// <summary>
        /// Errno of a sign-in that could not reach the account server.
        /// </summary>
        internal const int ErrorNoConnection = -1;

        public override void InitListener()
        {
            Debug.Log("[LightGame] account listener ready");
        }

        /// <summary>
        /// Reports, on the next frame, that the sign-in of the given kind failed: nothing reaches the
        /// account server here.
        /// </summary>
        internal static void ReportLoginFailure(LGApiLoginType loginType)
        {
            LGMainThreadQueue.Post(() =>
            {
                Debug.Log("[LightGame] " + loginType + " failed: cannot connect to the account server");
                if (Login_Fail_Callback != null)
                {
                    Login_Fail_Callback(new LGSDKBaseResult
                    {
                        Errno = ErrorNoConnection,
                        ErrMsg = "cannot connect to the account server"
                    }, loginType);
                }
            });
        }
    }
}
