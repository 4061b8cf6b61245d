// Stand-in for ApplicationCallback (MyUnityFrameWork, the game's customised fork): the type of ApplicationManager's frame and destroy events.
/// <summary>
/// A subscriber of ApplicationManager.s_OnApplicationUpdate, s_OnApplicationFixedUpdate or s_OnDestroy.
/// </summary>
public delegate void ApplicationCallback();
