// Stand-in for ByteDance.Union.AndroidRedemptionService (ByteDance LightGame SDK): redeem codes; they are checked by the SDK's server, so every request reports failure.
using UnityEngine;

namespace ByteDance.Union
{
    public class AndroidRedemptionService : AbsRedemptonService
    {
        /// <summary>
        /// Code of a request that could not reach the redemption server.
        /// </summary>
        private const int ErrorNoConnection = -1;
        private const string NoConnectionMessage = "cannot connect to the redemption server";

        public override void InquireRedeemCode(string code)
        {
            LGMainThreadQueue.Post(() =>
            {
                Debug.Log("[LightGame] inquire redeem code " + code + " failed: " + NoConnectionMessage);
                if (Redemption_Inquire_OnError != null)
                {
                    Redemption_Inquire_OnError(ErrorNoConnection, NoConnectionMessage);
                }
            });
        }

        public override void ConfirmRedeemCode(string code)
        {
            LGMainThreadQueue.Post(() =>
            {
                Debug.Log("[LightGame] confirm redeem code " + code + " failed: " + NoConnectionMessage);
                if (Redemption_Confirm_OnError != null)
                {
                    Redemption_Confirm_OnError(ErrorNoConnection, NoConnectionMessage);
                }
            });
        }
    }
}
