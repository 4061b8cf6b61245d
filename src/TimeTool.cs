/*
 * Date-time arithmetic for elapsed minutes, seconds and calendar days, plus a daily reset at a
 * fixed minute of the day.
 */
using System;

public class TimeTool
{
    public static double TimeDelMin(DateTime time01, DateTime time02)
    {
        return (time02 - time01).TotalMinutes;
    }

    public static double TimeDelSec(DateTime time01, DateTime time02)
    {
        return (time02 - time01).TotalSeconds;
    }

    public static int GetDelDayIndex(DateTime time01, DateTime time02)
    {
        // Counts calendar days inclusively and ignores time of day: the same day gives 1, and
        // 23:59 to 00:01 the next day gives 2.
        return (int)(time02.Date - time01.Date).TotalDays + 1;
    }

    public static DateTime GetTimeByDelSec(DateTime time, float delSec)
    {
        return time.AddSeconds(delSec);
    }

    public static bool IsSameDay(DateTime time1, DateTime time2)
    {
        return time1.Date == time2.Date;
    }

    public static bool IsDayToFresh(DateTime time1, DateTime time2, int delMin)
    {
        return time2 >= GetTimeToDayFresh(time1, delMin);
    }

    public static DateTime GetTimeToDayFresh(DateTime time, int delMin)
    {
        DateTime newTime = time;

        // The reset falls at delMin minutes past midnight. With 300 (05:00), 06:30 gives the next
        // day's 05:00 and 04:00 gives the same day's. delMin outside 0..1439 makes the DateTime
        // constructor throw.
        if ((time.Hour * 60 + time.Minute) >= delMin)
        {
            newTime = newTime.AddDays(1);
        }

        return new DateTime(newTime.Year, newTime.Month, newTime.Day, delMin / 60, delMin % 60, 0);
    }

    public static DateTime GetTimeByMin(DateTime time, int Min)
    {
        return new DateTime(time.Year, time.Month, time.Day, Min / 60, Min % 60, 0);
    }
}
