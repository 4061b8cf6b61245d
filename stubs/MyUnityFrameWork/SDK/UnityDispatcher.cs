// Stand-in for UnityDispatcher (MyUnityFrameWork, the game's customised fork): runs tasks posted from SDK callbacks on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityDispatcher
{
    private static readonly List<Action> s_tasks = new List<Action>();
    private static UnityDispatcherRunner s_runner;

    static UnityDispatcher()
    {
        EngineLoop.ResetHooks += () => s_tasks.Clear();
    }

    /// <summary>
    /// Tasks run on the next frame, in the order they were posted. EngineLoop.Reset drops tasks not yet run.
    /// </summary>
    public static void PostTask(Action task)
    {
        if (task == null)
        {
            return;
        }
        s_tasks.Add(task);
        if (s_runner == null)
        {
            GameObject go = new GameObject("UnityDispatcher");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_runner = go.AddComponent<UnityDispatcherRunner>();
        }
    }

    internal static void RunTasks()
    {
        if (s_tasks.Count == 0)
        {
            return;
        }
        Action[] tasks = s_tasks.ToArray();
        s_tasks.Clear();
        foreach (Action task in tasks)
        {
            try
            {
                task();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

internal class UnityDispatcherRunner : MonoBehaviour
{
    private void Update()
    {
        UnityDispatcher.RunTasks();
    }
}
