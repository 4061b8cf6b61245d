// Stand-in for ApplicationBoolCallback (MyUnityFrameWork, the game's customised fork): the type of ApplicationManager's focus event.
/// <summary>
/// A subscriber of ApplicationManager.s_OnApplicationFocus; the argument is true when the application gains focus.
/// </summary>
public delegate void ApplicationBoolCallback(bool value);
