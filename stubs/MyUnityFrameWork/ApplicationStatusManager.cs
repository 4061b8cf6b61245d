// Stand-in for ApplicationStatusManager (MyUnityFrameWork, the game's customised fork): switches between the game's statuses (AppInitStatus, MainMenuStatus ...).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current status of the application. Each status class (a global-namespace subclass of
/// IApplicationStatus in the game's assembly) gets one object, created on its first entry (OnCreate)
/// and kept. Entering a status exits the current one (OnExitStatus), sets s_currentAppStatusName and
/// then calls OnEnterStatus; entering the current status again does the same.
/// </summary>
public static class ApplicationStatusManager
{
    /// <summary>
    /// The class name of the current status ("" before the first one).
    /// </summary>
    public static string s_currentAppStatusName = "";

    private static IApplicationStatus s_currentAppStatus;
    private static readonly Dictionary<string, IApplicationStatus> s_statuses = new Dictionary<string, IApplicationStatus>();

    static ApplicationStatusManager()
    {
        EngineLoop.ResetHooks += Init;
    }

    /// <summary>
    /// isFade names a screen fade between the statuses; there is none here.
    /// </summary>
    public static void EnterStatus<T>(bool isFade = true) where T : IApplicationStatus
    {
        Enter(typeof(T));
    }

    /// <summary>
    /// Enters the status whose class is named statusName (logged as an error when there is no such status class).
    /// </summary>
    public static void EnterStatus(string statusName, bool isFade = true)
    {
        Type type = string.IsNullOrEmpty(statusName) ? null : typeof(IApplicationStatus).Assembly.GetType(statusName);
        if (type == null || type.IsAbstract || !typeof(IApplicationStatus).IsAssignableFrom(type))
        {
            Debug.LogError("ApplicationStatusManager: no status named " + statusName);
            return;
        }
        Enter(type);
    }

    /// <summary>
    /// A new application launch (ApplicationManager.AppLaunch, or EngineLoop.Reset): no status yet, none created.
    /// </summary>
    internal static void Init()
    {
        s_statuses.Clear();
        s_currentAppStatus = null;
        s_currentAppStatusName = "";
    }

    /// <summary>
    /// Called every frame by ApplicationManager.
    /// </summary>
    internal static void OnUpdate()
    {
        if (s_currentAppStatus != null)
        {
            s_currentAppStatus.OnUpdate();
        }
    }

    private static void Enter(Type type)
    {
        if (s_currentAppStatus != null)
        {
            s_currentAppStatus.OnExitStatus();
        }

        IApplicationStatus status;
        if (!s_statuses.TryGetValue(type.Name, out status))
        {
            status = (IApplicationStatus)Activator.CreateInstance(type);
            s_statuses.Add(type.Name, status);
            status.OnCreate();
        }

        s_currentAppStatus = status;
        s_currentAppStatusName = type.Name;
        status.OnEnterStatus();
    }
}
