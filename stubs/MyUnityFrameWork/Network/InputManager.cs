// Stand-in for InputManager, IInputEventBase, the network input events and InputNetworkEventProxy (MyUnityFrameWork, the game's customised fork): network events go to the input system when its network dispatchers are loaded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IInputEventBase
{
}

public class InputNetworkConnectStatusEvent : IInputEventBase
{
}

public class InputNetworkMessageEvent : IInputEventBase
{
}

public class InputManager
{
    private static readonly HashSet<Type> s_loadedDispatchers = new HashSet<Type>();

    public static void LoadDispatcher<T>() where T : IInputEventBase
    {
        s_loadedDispatchers.Add(typeof(T));
    }

    public static void UnLoadDispatcher<T>() where T : IInputEventBase
    {
        s_loadedDispatchers.Remove(typeof(T));
    }

    internal static bool IsDispatcherLoaded(Type eventType)
    {
        return s_loadedDispatchers.Contains(eventType);
    }
}

/// <summary>
/// No game code listens to network input events, so a dispatched event is only logged, and only
/// while its dispatcher is loaded.
/// </summary>
public class InputNetworkEventProxy
{
    public static void DispatchStatusEvent(NetworkState status)
    {
        if (InputManager.IsDispatcherLoaded(typeof(InputNetworkConnectStatusEvent)))
        {
            Debug.Log("[Input] network status: " + status);
        }
    }

    public static void DispatchMessageEvent(string massageType, Dictionary<string, object> data)
    {
        if (InputManager.IsDispatcherLoaded(typeof(InputNetworkMessageEvent)))
        {
            Debug.Log("[Input] network message: " + massageType);
        }
    }
}
