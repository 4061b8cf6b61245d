// Stand-in for GlobalEvent and EventHandle<T> (MyUnityFrameWork, the game's customised fork): events keyed by the type of their argument.
using System;
using System.Collections.Generic;

public delegate void EventHandle<T>(T e, params object[] args);

public class GlobalEvent
{
    private class Listener
    {
        public Delegate handle;
        public bool isUseOnce;
    }

    private static readonly Dictionary<Type, List<Listener>> s_typeListeners = new Dictionary<Type, List<Listener>>();

    /// <summary>
    /// A once-only handler is removed after the first event it hears.
    /// </summary>
    public static void AddTypeEvent<T>(EventHandle<T> handle, bool isUseOnce = false)
    {
        List<Listener> listeners;
        if (!s_typeListeners.TryGetValue(typeof(T), out listeners))
        {
            listeners = new List<Listener>();
            s_typeListeners.Add(typeof(T), listeners);
        }
        listeners.Add(new Listener { handle = handle, isUseOnce = isUseOnce });
    }

    /// <summary>
    /// Calls the handlers added for T, in the order they were added.
    /// </summary>
    public static void DispatchTypeEvent<T>(T e, params object[] args)
    {
        List<Listener> listeners;
        if (!s_typeListeners.TryGetValue(typeof(T), out listeners))
        {
            return;
        }
        foreach (Listener listener in listeners.ToArray())
        {
            if (listener.isUseOnce)
            {
                listeners.Remove(listener);
            }
            ((EventHandle<T>)listener.handle)(e, args);
        }
    }

    /// <summary>
    /// Events by key: no game code listens by key, so such an event reaches no one.
    /// </summary>
    public static void DispatchEvent(string eventKey, params object[] args)
    {
    }
}
