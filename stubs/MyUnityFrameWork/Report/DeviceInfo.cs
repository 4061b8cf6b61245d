// Stand-in for SystemInfoManager and DeviceUniqueIdentifierHandle (MyUnityFrameWork, the game's customised fork): the device's unique id, as Unity's SystemInfo gives it.
using UnityEngine;

public static class SystemInfoManager
{
    public static string deviceUniqueIdentifier
    {
        get
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}

public static class DeviceUniqueIdentifierHandle
{
    public static string GetUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
