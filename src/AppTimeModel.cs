/*
 * Pairs a start time with Unity's real-time counter at that moment, and CurrTime derives the
 * present time from the two.
 */
using System;
using UnityEngine;
using ClienPlayerData;

public class AppTimeModel : SingletonInstance<AppTimeModel>
{
    public DateTime BeginTime
    {
        get;
        private set;
    }
    public float BeginRunTimeMark
    {
        get;
        private set;
    }
    public DateTime CurrTime
    {
        get
        {
            // Passes TimeTool the seconds elapsed since SetBeginTime, so the result follows app
            // run time rather than rereading the device clock.
            return TimeTool.GetTimeByDelSec(BeginTime, Time.realtimeSinceStartup - BeginRunTimeMark);
        }
    }

    public void SetBeginTime(DateTime time)
    {
        BeginTime = time;
        BeginRunTimeMark = Time.realtimeSinceStartup;
    }

}
