// Stand-in for LoginInterface (MyUnityFrameWork, the game's customised fork): the base of a sign-in SDK class; its result goes to the SDK manager's login callback.
using FrameWork.SDKManager;
using UnityEngine;

public abstract class LoginInterface : SDKInterfaceBase
{
    public virtual LoginPlatform GetLoginPlatform()
    {
        return LoginPlatform.None;
    }

    /// <summary>
    /// A class that does not sign in by itself reports a failed login.
    /// </summary>
    public virtual void Login(string tag)
    {
        LoginCallBack(new OnLoginInfo { isSuccess = false });
    }

    protected void LoginCallBack(OnLoginInfo info)
    {
        Debug.Log("[SDK] " + GetLoginPlatform() + " login " + (info.isSuccess ? "succeeded: " + info.accountId : "failed"));
        if (SDKManager.OnLoginCallBack != null)
        {
            SDKManager.OnLoginCallBack(info);
        }
    }
}
