/*
 * Offers WeiXin login on Android and the Windows editor. Login logs the tag and delegates to
 * SDKManagerNew.Login, with no LoginCallBack call here.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using FrameWork.SDKManager;

//微信登录
public class WXLoginSDKClass : LoginInterface
{
    public override LoginPlatform GetLoginPlatform()
    {
        return LoginPlatform.WeiXin;
    }
    public override List<RuntimePlatform> GetPlatform()
    {
       
        return new List<RuntimePlatform>() { RuntimePlatform.Android, RuntimePlatform.WindowsEditor };
    }
    public override void Login(string tage)
    {
        Debug.LogWarning(tage);
        SDKManagerNew.Login("WeiXin","");
    }
}
