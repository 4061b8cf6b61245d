/*
 * Wraps Unity's Debug logging behind two static switches. LogInfoEnable gates Log and its coloured
 * variants, LogWarnEnable gates LogWarning, and LogError always logs.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CustomDebug
{
    public static bool LogInfoEnable = true;
    public static bool LogWarnEnable = true;    // LogError 不可关闭

    /// <summary>
    /// The coloured variants wrap the text in a color tag and go through Log, so they are silenced
    /// along with it.
    /// </summary>
    public static void LogGreen(object message)
    {
        Log(GetColorStr(message.ToString(), "#00FF7F"));
    }

    public static void LogBlue(object message)
    {
        Log(GetColorStr(message.ToString(), "#00BFFF"));
    }

    public static void LogYellow(object message)
    {
        Log(GetColorStr(message.ToString(), "#FFFF00"));
    }
    public static void Log(object message)
    {
        if (!LogInfoEnable)
        {
            return;
        }
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        if (!LogWarnEnable)
        {
            return;
        }
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// Produces &lt;color=code&gt;content&lt;/color&gt;, which the Unity console renders as
    /// coloured text.
    /// </summary>
    public static string GetColorStr(string content, string colorCode)
    {
        return string.Format("<color={0}>{1}</color>", colorCode, content);
    }
}
