// Stand-in for UIManager (MyUnityFrameWork, the game's customised fork): creates, opens and hides the windows under one UI root that survives scene changes.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The windows. Each window class has at most one window: the prefab named after the class
/// (ResourceManager.Load, a blank placeholder carrying the class when there is no prefab file),
/// instantiated under the UI root on first use and then kept. A window is open while its object is
/// active. Exceptions thrown by a window's OnInit/OnOpen/OnHide are logged (Debug.LogException, through
/// the engine loop's exception report) and the manager carries on (an open window stays open).
/// </summary>
public static class UIManager
{
    private static GameObject s_uiRoot;
    private static Camera s_uiCamera;

    /// <summary>
    /// The created windows by class.
    /// </summary>
    private static readonly Dictionary<Type, UIWindowBase> s_windows = new Dictionary<Type, UIWindowBase>();

    /// <summary>
    /// The open windows in opening order (the last one opened is on top).
    /// </summary>
    private static readonly List<UIWindowBase> s_openWindows = new List<UIWindowBase>();

    /// <summary>
    /// Windows whose OnHide is running, so a HideUI(this) inside OnHide does not hide them twice.
    /// </summary>
    private static readonly HashSet<UIWindowBase> s_hiding = new HashSet<UIWindowBase>();

    static UIManager()
    {
        EngineLoop.ResetHooks += Forget;
    }

    public static T OpenUIWindow<T>() where T : UIWindowBase
    {
        return OpenUIWindow<T>(null);
    }

    /// <summary>
    /// Shows the window of T (created first if needed) with the data: uiData, OnOpen, then EnterAnim as a
    /// coroutine. A window that is already open is hidden first (OnHide) and shown again on top, so its
    /// OnOpen/OnHide calls stay paired.
    /// </summary>
    public static T OpenUIWindow<T>(UIDataBase data) where T : UIWindowBase
    {
        T window = FindWindow<T>();
        if (window == null)
        {
            window = CreateWindow<T>();
        }
        else if (IsOpen(window))
        {
            s_openWindows.Remove(window);
            Call(window.OnHide);
        }

        window.uiData = data;
        s_openWindows.Remove(window);
        s_openWindows.Add(window);
        window.transform.SetAsLastSibling();
        window.gameObject.SetActive(true);
        Call(window.OnOpen);

        if (window.isActiveAndEnabled)
        {
            try
            {
                window.StartCoroutine(window.EnterAnim(OnAnimComplete, null));
            }
            catch (Exception e)
            {
                EngineLoop.ReportException(e);
            }
        }
        return window;
    }

    /// <summary>
    /// Creates the window of T hidden (OnInit runs once), or gives the one already created.
    /// </summary>
    public static T CreateUIWindow<T>() where T : UIWindowBase
    {
        T window = FindWindow<T>();
        if (window == null)
        {
            window = CreateWindow<T>();
            window.gameObject.SetActive(false);
        }
        return window;
    }

    /// <summary>
    /// The open window of T, or null.
    /// </summary>
    public static T GetUI<T>() where T : UIWindowBase
    {
        T window = FindWindow<T>();
        return IsOpen(window) ? window : null;
    }

    /// <summary>
    /// The created but hidden window of T, or null.
    /// </summary>
    public static T GetHideUI<T>() where T : UIWindowBase
    {
        T window = FindWindow<T>();
        return window != null && !IsOpen(window) ? window : null;
    }

    /// <summary>
    /// Hides an open window: OnHide, ExitAnim, then its object is deactivated. A hidden window is left as is.
    /// </summary>
    public static void HideUI(UIWindowBase ui)
    {
        if (ui == null)
        {
            return;
        }
        s_openWindows.Remove(ui);
        if (!ui.gameObject.activeSelf || s_hiding.Contains(ui))
        {
            return;
        }

        s_hiding.Add(ui);
        try
        {
            Call(ui.OnHide);
            if (ui.isActiveAndEnabled)
            {
                try
                {
                    ui.StartCoroutine(ui.ExitAnim(OnAnimComplete, null));
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                }
            }
            if (ui != null)
            {
                ui.gameObject.SetActive(false);
            }
        }
        finally
        {
            s_hiding.Remove(ui);
        }
    }

    /// <summary>
    /// Hides the window whose class is named uiName, if it is open.
    /// </summary>
    public static void HideUI(string uiName)
    {
        foreach (UIWindowBase window in new List<UIWindowBase>(s_windows.Values))
        {
            if (window != null && window.GetType().Name == uiName)
            {
                HideUI(window);
            }
        }
    }

    /// <summary>
    /// Hides every open window except the one whose class is named exceptName.
    /// </summary>
    public static void HideAllUI(string exceptName)
    {
        foreach (UIWindowBase window in GetOpenWindows())
        {
            if (window.GetType().Name != exceptName)
            {
                HideUI(window);
            }
        }
    }

    /// <summary>
    /// The UI camera: an orthographic Camera on the UI root, one unit per screen pixel, the root's origin at
    /// the centre of the screen.
    /// </summary>
    public static Camera GetCamera()
    {
        GetRoot();
        return s_uiCamera;
    }

    /// <summary>
    /// Host hook: the open (active) windows in opening order, the top one last.
    /// </summary>
    public static List<UIWindowBase> GetOpenWindows()
    {
        List<UIWindowBase> open = new List<UIWindowBase>();
        foreach (UIWindowBase window in s_openWindows)
        {
            if (IsOpen(window))
            {
                open.Add(window);
            }
        }
        return open;
    }

    private static bool IsOpen(UIWindowBase window)
    {
        return window != null && window.gameObject.activeSelf;
    }

    private static T FindWindow<T>() where T : UIWindowBase
    {
        GetRoot();
        UIWindowBase window;
        if (s_windows.TryGetValue(typeof(T), out window))
        {
            if (window != null)
            {
                return (T)window;
            }
            s_windows.Remove(typeof(T));
        }
        return null;
    }

    private static T CreateWindow<T>() where T : UIWindowBase
    {
        Transform root = GetRoot().transform;
        string name = typeof(T).Name;
        T prefab = ResourceManager.Load<T>(name);
        T window;
        if (prefab != null)
        {
            window = UnityEngine.Object.Instantiate(prefab, root);
        }
        else
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(root, false);
            window = go.AddComponent<T>();
        }
        if (!(window.transform is RectTransform))
        {
            window.gameObject.AddComponent<RectTransform>();
        }
        window.name = name;
        // A window is a UI object: on the UI layer, as a window prefab is in the Unity project (also one made blank).
        window.gameObject.SetLayer(LayerMask.NameToLayer("UI"));
        s_windows[typeof(T)] = window;
        Call(window.OnInit);
        return window;
    }

    /// <summary>
    /// The UI root, made on first use (and again after the old one was destroyed, which also forgets its windows).
    /// </summary>
    private static GameObject GetRoot()
    {
        if (s_uiRoot == null)
        {
            Forget();
            s_uiRoot = new GameObject("UIRoot", typeof(RectTransform));
            UnityEngine.Object.DontDestroyOnLoad(s_uiRoot);
            s_uiCamera = s_uiRoot.AddComponent<Camera>();
            s_uiCamera.orthographic = true;
            s_uiCamera.orthographicSize = Screen.height / 2f;
        }
        return s_uiRoot;
    }

    /// <summary>
    /// Forgets the root and the windows (EngineLoop.Reset destroys them).
    /// </summary>
    private static void Forget()
    {
        s_uiRoot = null;
        s_uiCamera = null;
        s_windows.Clear();
        s_openWindows.Clear();
        s_hiding.Clear();
    }

    private static void OnAnimComplete(UIWindowBase ui, UICallBack callBack, params object[] objs)
    {
        if (callBack != null)
        {
            callBack(ui, objs);
        }
    }

    private static void Call(Action step)
    {
        try
        {
            step();
        }
        catch (Exception e)
        {
            EngineLoop.ReportException(e);
        }
    }
}
