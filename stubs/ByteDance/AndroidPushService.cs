// Stand-in for ByteDance.Union.AndroidPushService (ByteDance LightGame SDK): push notifications; the app icon badge is only logged.
using UnityEngine;

namespace ByteDance.Union
{
    public class AndroidPushService : AbsPushService
    {
        public override void SetRedBadgeNumber(int badgeNumber)
        {
            Debug.Log("[LightGame] badge number: " + badgeNumber);
        }
    }
}
