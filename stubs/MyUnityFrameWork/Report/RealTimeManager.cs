// Stand-in for RealTimeManager and RealTimeHttpLogServerParser (MyUnityFrameWork, the game's customised fork): the real UTC time asked from time servers over HTTP; requests fail here, so the device clock is used.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A time server reached by a GET on its URL; the reply text is the UTC time, as Unix seconds or
/// milliseconds or as a date text.
/// </summary>
public class RealTimeHttpLogServerParser
{
    internal readonly string url;

    public RealTimeHttpLogServerParser(string url)
    {
        this.url = url;
    }

    internal bool TryParse(string text, out DateTime utcTime)
    {
        long number;
        if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
        {
            utcTime = number > 100000000000L
                ? DateTimeOffset.FromUnixTimeMilliseconds(number).UtcDateTime
                : DateTimeOffset.FromUnixTimeSeconds(number).UtcDateTime;
            return true;
        }
        return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out utcTime);
    }
}

/// <summary>
/// Asks its servers when created, and again (when no server has answered) on a TryGetRealUTCTime
/// call at least `interval` seconds after the last try.
/// </summary>
public class RealTimeManager
{
    private readonly float interval;
    private readonly RealTimeHttpLogServerParser[] parsers;
    private float lastRequestTime;
    private bool hasServerTime;
    private DateTime serverUtcTime;
    private float serverTimeReceivedAt;

    private RealTimeManager(float interval, RealTimeHttpLogServerParser[] parsers)
    {
        this.interval = interval;
        this.parsers = parsers;
    }

    public static RealTimeManager Create(float interval, params object[] parsers)
    {
        RealTimeManager manager = new RealTimeManager(interval, Array.ConvertAll(parsers, p => p as RealTimeHttpLogServerParser));
        manager.RequestTime();
        return manager;
    }

    /// <summary>
    /// True with a server's time when one has answered; otherwise false with the device's UTC clock.
    /// </summary>
    public bool TryGetRealUTCTime(out DateTime time)
    {
        if (hasServerTime)
        {
            time = serverUtcTime.AddSeconds(Time.realtimeSinceStartup - serverTimeReceivedAt);
            return true;
        }
        if (Time.realtimeSinceStartup - lastRequestTime >= interval)
        {
            RequestTime();
        }
        time = DateTime.UtcNow;
        return false;
    }

    private void RequestTime()
    {
        lastRequestTime = Time.realtimeSinceStartup;
        foreach (RealTimeHttpLogServerParser parser in parsers)
        {
            if (parser == null)
            {
                continue;
            }
            UnityWebRequest request = UnityWebRequest.Get(parser.url);
            request.SendWebRequest().completed += operation =>
            {
                DateTime utcTime;
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log("[RealTime] " + parser.url + ": " + request.error);
                }
                else if (!hasServerTime && parser.TryParse(request.downloadHandler.text, out utcTime))
                {
                    hasServerTime = true;
                    serverUtcTime = utcTime;
                    serverTimeReceivedAt = Time.realtimeSinceStartup;
                }
                request.Dispose();
            };
        }
    }
}
