// Stand-in for ReportController (MyUnityFrameWork, the game's customised fork): hands each report to every analytics SDK class (LogInterface) the SDK manager has started.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first report starts the SDK manager (see FrameWork.SDKManager.SDKManager). An exception in
/// one analytics class is logged and the others still get the report.
/// </summary>
public static class ReportController
{
    public enum ADState
    {
        Play,
    }

    /// <summary>
    /// The account is active: each class gets it as a login report (LogLogin).
    /// </summary>
    public static void ReportActive(string accountID)
    {
        ForEachLogService(service => service.LogLogin(accountID, null));
    }

    public static void ReportEvent(string eventName)
    {
        ReportEvent(eventName, null);
    }

    public static void ReportEvent(string eventName, Dictionary<string, string> datas)
    {
        ForEachLogService(service => service.Log(eventName, datas));
    }

    /// <summary>
    /// Each class gets LogAD with the state's name as the name of the ad event.
    /// </summary>
    public static void ReportAD(string adId, bool result, string cause, ADState state)
    {
        ForEachLogService(service => service.LogAD(adId, state.ToString(), result, cause));
    }

    private static void ForEachLogService(Action<LogInterface> report)
    {
        foreach (LogInterface service in FrameWork.SDKManager.SDKManager.GetLogServices())
        {
            try
            {
                report(service);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
