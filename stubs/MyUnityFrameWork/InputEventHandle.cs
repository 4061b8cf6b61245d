// Stand-in for InputEventHandle<T> (MyUnityFrameWork, the game's customised fork): the handler type of UI input events.
/// <summary>
/// Handles one UI input event, e.g. a button click from UIBase.AddOnClickListener.
/// </summary>
public delegate void InputEventHandle<T>(T e);
