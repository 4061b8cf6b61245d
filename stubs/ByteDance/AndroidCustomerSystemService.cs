// Stand-in for ByteDance.Union.AndroidCustomerSystemService (ByteDance LightGame SDK): customer service; it needs the SDK's server, so every request reports failure.
using UnityEngine;

namespace ByteDance.Union
{
    public class AndroidCustomerSystemService : ICustomerSystemService
    {
        /// <summary>
        /// Code of a request that could not reach the customer service server.
        /// </summary>
        private const int ErrorNoConnection = -1;
        private const string NoConnectionMessage = "cannot connect to the customer service server";

        private long pollingIntervalSecond;

        public void OpenCustomerSystem(IOpenCustomerSystemCallback callback)
        {
            LGMainThreadQueue.Post(() =>
            {
                Debug.Log("[LightGame] open customer service failed: " + NoConnectionMessage);
                if (callback != null)
                {
                    callback.OnFail(ErrorNoConnection, NoConnectionMessage);
                }
            });
        }

        public void FindUnReadMessageCount(IFindUnReadMessageCountCallback findUnReadMessageCountCallback)
        {
            ReportUnreadCountFailure(findUnReadMessageCountCallback);
        }

        /// <summary>
        /// The first poll fails, so polling stops there: one failure is reported.
        /// </summary>
        public void StartPollingUnreadMessageCount(IFindUnReadMessageCountCallback findUnReadMessageCountCallback)
        {
            Debug.Log("[LightGame] polling unread messages every " + pollingIntervalSecond + " s");
            ReportUnreadCountFailure(findUnReadMessageCountCallback);
        }

        public void StopPolling()
        {
            Debug.Log("[LightGame] polling unread messages stopped");
        }

        public void SetPollingUnreadMessageIntervalSecond(long intervalSecond)
        {
            pollingIntervalSecond = intervalSecond;
        }

        private static void ReportUnreadCountFailure(IFindUnReadMessageCountCallback callback)
        {
            LGMainThreadQueue.Post(() =>
            {
                if (callback != null)
                {
                    callback.OnFail(ErrorNoConnection, NoConnectionMessage);
                }
            });
        }
    }
}
