// Stand-in for ApplicationInfoCollecter and ApplicationInfoData (MyUnityFrameWork, the game's customised fork): labelled facts about the running app, by kind.
using System.Collections.Generic;

public class ApplicationInfoData
{
    public string value;
}

public static class ApplicationInfoCollecter
{
    private const string NetworkStateType = "NetworkState";

    private static readonly Dictionary<string, Dictionary<string, ApplicationInfoData>> s_infos = new Dictionary<string, Dictionary<string, ApplicationInfoData>>();

    /// <summary>
    /// Null when nothing was recorded under that kind and label.
    /// </summary>
    public static ApplicationInfoData GetInfoData(string typeName, string label)
    {
        Dictionary<string, ApplicationInfoData> infos;
        ApplicationInfoData data;
        if (s_infos.TryGetValue(typeName, out infos) && infos.TryGetValue(label, out data))
        {
            return data;
        }
        return null;
    }

    public static void AddNetworkStateInfoValue(string label, string value)
    {
        Dictionary<string, ApplicationInfoData> infos;
        if (!s_infos.TryGetValue(NetworkStateType, out infos))
        {
            infos = new Dictionary<string, ApplicationInfoData>();
            s_infos.Add(NetworkStateType, infos);
        }
        infos[label] = new ApplicationInfoData { value = value };
    }
}
