/*
 * Reports activity, events and ad results to ReportController behind an IsLogin gate. InitSDK
 * reports the device activation and a login event once, and LogEvent and LogAd drop their calls
 * until then. LogoutSDK, hooked to application destroy, reports logout and closes the gate.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneThinkMgr : SingletonInstance<OneThinkMgr>
{
    public override void OnInstance()
    {
        base.OnInstance();
        IsLogin = false;
        // Subscribed when the singleton is created, so logout is reported on destroy even if
        // nothing calls LogoutSDK directly.
        ApplicationManager.s_OnDestroy += LogoutSDK;
    }

    public bool IsLogin
    {
        get;private set;
    }

    public void InitSDK()
    {
        if (IsLogin)
        {
            return;
        }

        CustomDebug.LogBlue("调用活跃接口: ReportActive 设备id : "+ SingletonInstance<AppCenter>.GetInstance().AccountID);

        ReportController.ReportActive(SingletonInstance<AppCenter>.GetInstance().AccountID);

        ReportController.ReportEvent("Player Login");
        IsLogin = true;
    }

    public void LogEvent(string eventId,  Dictionary<string, string> data)
    {
        if (!IsLogin)
        {
            return;
        }
        ReportController.ReportEvent(eventId, data);
        CustomDebug.LogYellow("OneThink LogEvent..." + eventId);
    }

    public void LogAd(bool result, WatchAdType cause)
    {
        if (!IsLogin)
        {
            return;
        }

        // The ad id comes from OhayooMgr.GetAdId, and the enum name of cause is sent as text.
        ReportController.ReportAD(SingletonInstance<OhayooMgr>.GetInstance().GetAdId, result, cause.ToString(), ReportController.ADState.Play);
        CustomDebug.LogYellow("OneThink LogAd..." + cause.ToString()+"__"+result.ToString());
    }
    public void LogoutSDK()
    {
        if (!IsLogin)
        {
            return;
        }
        ReportController.ReportEvent("Player Logout");
        IsLogin = false;
    }

    void ReActive()
    {

    }
}
