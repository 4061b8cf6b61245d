/*
 * Logs in as a guest, using the device's unique identifier as the account id and always reporting
 * success. The tag argument is ignored.
 */
using UnityEngine;
using LitJson;
using FrameWork.SDKManager;

//游客登录(根据设备号登录注册)
public class TouristLoginSDKClass : LoginInterface
{
    public override LoginPlatform GetLoginPlatform()
    {
        return LoginPlatform.Tourist;
    }
    public override void Init()
    {
        base.Init();
    }
    public override void Login(string tage)
    {
        OnLoginInfo info = new OnLoginInfo();
        info.accountId = SystemInfoManager.deviceUniqueIdentifier;
        info.isSuccess = true;

        this.LoginCallBack(info);
    }
}
