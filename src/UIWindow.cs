/// <summary>
/// Declares the window callback delegates, the lifecycle event names, and the Init/Dispose
/// interface. An animation callback receives the window, the UICallBack to run next, and any extra
/// arguments.
/// </summary>
public delegate void UIAnimCallBack(UIWindowBase UIbase, UICallBack callBack, params object[] objs);

public delegate void UICallBack(UIWindowBase UI, params object[] objs);

public enum UIEvent
{
    OnOpen,
    OnOpened,
    OnClose,
    OnClosed,
    OnHide,
    OnShow,
    OnInit,
    OnDestroy,
    OnRefresh,
    OnStartEnterAnim,
    OnCompleteEnterAnim,
    OnStartExitAnim,
    OnCompleteExitAnim
}

public interface UILifeCycleInterface
{
    /// <summary>
    /// id defaults to 0 when only the event key is given.
    /// </summary>
    void Init(string UIEventKey, int id = 0);
    void Dispose();
}
