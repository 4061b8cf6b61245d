// Stand-in for IPGeolocationManager and IPGeolocationDetail (MyUnityFrameWork, the game's customised fork): the device's public IP comes from a web lookup; nothing connects here, so the lookup fails and the callback is not called.
using System;
using UnityEngine;

public class IPGeolocationDetail
{
    public string ipv4 { get; set; }
}

public static class IPGeolocationManager
{
    public static void GetIPGeolocation(Action<IPGeolocationDetail> OnIPGeolocationCallBack)
    {
        Debug.Log("[IPGeolocation] lookup failed: cannot connect to destination host");
    }
}
