// Stand-in for SDKManagerNew (MyUnityFrameWork, the game's customised fork): sign-in through a native login SDK; no native SDK is present, so the login fails.
using FrameWork.SDKManager;
using UnityEngine;

public static class SDKManagerNew
{
    public static void Login(string SDKName, string tag)
    {
        Debug.Log("[SDK] " + SDKName + " login failed: the " + SDKName + " SDK is not present");
        if (SDKManager.OnLoginCallBack != null)
        {
            SDKManager.OnLoginCallBack(new OnLoginInfo { isSuccess = false });
        }
    }
}
