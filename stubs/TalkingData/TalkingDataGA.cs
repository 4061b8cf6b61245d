// Stand-in for TalkingDataGA (TalkingData Game Analytics SDK): the session start and each event are written to the log.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TalkingDataGA
{
    public static void OnStart(string appID, string channelId)
    {
        Debug.Log("[TalkingData] start: app " + appID + ", channel " + channelId);
    }

    /// <summary>
    /// Logs the event id and its parameters as key=value pairs.
    /// </summary>
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        StringBuilder line = new StringBuilder("[TalkingData] event: ").Append(actionId);
        if (parameters != null)
        {
            foreach (KeyValuePair<string, object> item in parameters)
            {
                line.Append(' ').Append(item.Key).Append('=').Append(item.Value);
            }
        }
        Debug.Log(line.ToString());
    }
}
