// Stand-in for ApplicationManager (MyUnityFrameWork, the game's customised fork): the scene object that launches the application and raises its frame events.
using UnityEngine;

/// <summary>
/// Put in the AppInit scene with its first status in m_Status. Awake keeps the object across scene
/// loads and enters that status. Every frame it raises the static events the game subscribes to and
/// updates the current status. A second ApplicationManager (the AppInit scene loaded again) removes itself.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    public static ApplicationManager Instance;

    /// <summary>
    /// The class name of the first status.
    /// </summary>
    public string m_Status = "AppInitStatus";

    public AppMode m_AppMode;

    public static ApplicationCallback s_OnApplicationUpdate;
    public static ApplicationCallback s_OnApplicationFixedUpdate;
    public static ApplicationCallback s_OnDestroy;
    public static ApplicationBoolCallback s_OnApplicationFocus;

    /// <summary>
    /// The application's version (Application.version).
    /// </summary>
    public static string Version
    {
        get
        {
            return Application.version;
        }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        AppLaunch();
    }

    /// <summary>
    /// Starts the application: the status table starts empty and the first status is entered.
    /// </summary>
    void AppLaunch()
    {
        ApplicationStatusManager.Init();
        ApplicationStatusManager.EnterStatus(m_Status);
    }

    void Update()
    {
        if (!ReferenceEquals(Instance, this))
        {
            return;
        }
        if (s_OnApplicationUpdate != null)
        {
            s_OnApplicationUpdate();
        }
        ApplicationStatusManager.OnUpdate();
    }

    void FixedUpdate()
    {
        if (ReferenceEquals(Instance, this) && s_OnApplicationFixedUpdate != null)
        {
            s_OnApplicationFixedUpdate();
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (ReferenceEquals(Instance, this) && s_OnApplicationFocus != null)
        {
            s_OnApplicationFocus(focusStatus);
        }
    }

    void OnDestroy()
    {
        if (!ReferenceEquals(Instance, this))
        {
            return;
        }
        if (s_OnDestroy != null)
        {
            s_OnDestroy();
        }
    }
}
