/*
 * Logs in with an account and password taken from an "account|password" tag and always reports
 * success through LoginCallBack.
 */
using System;
using UnityEngine;
using LitJson;
using FrameWork.SDKManager;

//账号登录
public class AccountLoginSDKClass : LoginInterface
{
    public override LoginPlatform GetLoginPlatform()
    {
        return LoginPlatform.AccountLogin;
    }
    public override void Login(string tag)
    {
        // A tag with no '|' makes p[1] throw IndexOutOfRangeException before the callback runs.
        string[] p = tag.Split('|');
        OnLoginInfo info = new OnLoginInfo();
        info.accountId = p[0];
        info.password = p[1];
        info.isSuccess = true;

        this.LoginCallBack( info);
    }
}
