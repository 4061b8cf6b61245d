/*
 * Routes string commands from a function menu to the light game SDK's login operations and offers
 * a sample that polls customer-service unread counts. FunctionDispatch maps each known id to one
 * SDK call; unknown ids do nothing. The polling sample sets a 180-second interval before starting,
 * and results arrive in a private callback that only logs them.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public class LoginFunctionScript:Singeton<LoginFunctionScript>,IFunctionDispatcher
    {
        public void FunctionDispatch(string itemNameId)
        {
            switch (itemNameId)
            {
                case "login":
                    LightGameSdkHelper.LightGameSDK.NormalLogin();
                    break;
                case "switch_account":
                    LightGameSdkHelper.LightGameSDK.SwitchAccount();
                    break;
                case "guest_account_binding":
                    LightGameSdkHelper.LightGameSDK.VisitorBindAccount();
                    break;
                case "check_if_visitors":
                    // The visitor check result is only logged, not returned to the caller.
                    bool isVisitor = LightGameSdkHelper.LightGameSDK.IsVisitor();
                    Debug.Log("isVisitor:" + isVisitor.ToString());
                    break;
                case "clear_account_token":
                    LightGameSdkHelper.LightGameSDK.ClearToken();
                    break;
            }
        }

        private sealed class FindUnReadMessageCountCallback : IFindUnReadMessageCountCallback
        {
            public  void OnUnreadMessageResult(int unReadMessageCount)
            {
                Debug.Log("polling unReadMessageCount success: " + unReadMessageCount);
            }

            public void OnFail(int code, string msg)
            {
                Debug.Log("polling unReadMessageCount fail code=" + code + ",msg=" + msg);
            }
        
        }

        public static void pollingCustomerSystemRedNumberSample()
        {
            // The interval is set before polling starts so the first polling run already uses it;
            // each call fetches the service from the SDK separately.
            LightGameSdkHelper.LightGameSDK.GetCustomerSystemService().SetPollingUnreadMessageIntervalSecond(180);
            LightGameSdkHelper.LightGameSDK.GetCustomerSystemService()
                .StartPollingUnreadMessageCount(new FindUnReadMessageCountCallback());
        }
    }
}
