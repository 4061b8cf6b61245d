/*
 * Records the current system time as the app's start time and logs it.
 */
using System;
using UnityEngine;

public class AppTimeCtrl : SingletonInstance<AppTimeCtrl>
{
    public void UpdateAppTimeMark()
    {

        DateTime date = DateTime.Now;
        AppTimeModel.GetInstance().SetBeginTime(date);

        CustomDebug.LogGreen(date);
    }

}
