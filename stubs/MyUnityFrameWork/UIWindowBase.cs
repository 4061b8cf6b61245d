// Stand-in for UIWindowBase (MyUnityFrameWork, the game's customised fork): the base of the game's windows, opened and hidden by UIManager.
using System.Collections;
using UnityEngine;

/// <summary>
/// A window. UIManager creates it once from the prefab named after its class (OnInit), then shows it
/// (uiData set, OnOpen, EnterAnim) and hides it (OnHide, ExitAnim) as often as the game asks.
/// </summary>
public class UIWindowBase : UIBase
{
    /// <summary>
    /// The data given to UIManager.OpenUIWindow; null when the window was opened without data.
    /// </summary>
    public UIDataBase uiData;

    /// <summary>
    /// The window's content root, set in the prefab.
    /// </summary>
    public GameObject m_uiRoot;

    /// <summary>
    /// Called each time the window is shown, after uiData is set.
    /// </summary>
    public virtual void OnOpen()
    {
    }

    /// <summary>
    /// Called each time the window is hidden.
    /// </summary>
    public virtual void OnHide()
    {
    }

    public virtual void OnRefresh()
    {
    }

    /// <summary>
    /// The opening animation, run as a coroutine after OnOpen. The base has none: it reports the
    /// animation complete at once (animComplete(this, callBack, objs)) and gives an empty coroutine.
    /// </summary>
    public virtual IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        if (animComplete != null)
        {
            animComplete(this, callBack, objs);
        }
        return NoAnim();
    }

    /// <summary>
    /// The closing animation, run as a coroutine after OnHide. The base has none, like EnterAnim.
    /// </summary>
    public virtual IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        if (animComplete != null)
        {
            animComplete(this, callBack, objs);
        }
        return NoAnim();
    }

    private static IEnumerator NoAnim()
    {
        yield break;
    }
}
