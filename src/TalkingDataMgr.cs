/*
 * Starts the analytics SDK with AppCenter's channel, registers the account as anonymous on login,
 * and sends events only after that login has happened.
 */
using System.Collections.Generic;
using UnityEngine;

public class TalkingDataMgr : SingletonInstance<TalkingDataMgr>
{
    float loginTimeMark;
    bool isLogin;
    public override void OnInstance()
    {
        base.OnInstance();
    }


    public void InitSDK()
    {
        CustomDebug.LogWarning("Init TalkingData...");
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", SingletonInstance<AppCenter>.GetInstance().ChannelID);
    }

    public void AddLoginCheck()
    {
        ApplicationManager.s_OnApplicationFocus += FocusLogin;
    }

    /// <summary>
    /// The mark moves to now on every focus gain, even when Login skipped the account call, so the
    /// 120-second window counts from the latest focus gain.
    /// </summary>
    void FocusLogin(bool isFoucus)
    {
        if (isFoucus)
        {
            Login();
            loginTimeMark = Time.realtimeSinceStartup;
        }
    }

    public void Login()
    {
        // Example: login at 100 s; a direct call at 200 s is skipped (100 < 120), and one at 230 s
        // registers the account again.
        if (!isLogin || ((Time.realtimeSinceStartup - loginTimeMark) >= 2 * 60))
        {
            isLogin = true;
            loginTimeMark = Time.realtimeSinceStartup;

            CustomDebug.LogWarning("Login TalkingData...");
            TDGAAccount.SetAccount(SingletonInstance<AppCenter>.GetInstance().AccountID)
            .SetAccountType(AccountType.ANONYMOUS);
        }
    }

    public void Event(string actionId, Dictionary<string, object> parameters)
    {
        if (!isLogin)
        {
            return;
        }

        CustomDebug.LogYellow("TalkingData Event..." + actionId);
        TalkingDataGA.OnEvent(actionId, parameters);
    }
}
