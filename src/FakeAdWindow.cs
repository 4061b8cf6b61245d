/*
 * Pauses game time and counts down the adTime given in its UI data, using unscaled time. When the
 * countdown ends it swaps the timer text for a close button. Closing reports a successful ad
 * result to AdCtrl, hides the window and sets the time scale back to 1. Missing data logs an error
 * and hides the window at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FakeAdWindow : UIWindowBase
{
    private UIData_FakeAd myUIData;

    public override void OnOpen()
    {
        InitData();
        InitView();
    }

    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    #region UI

    private void InitUIField()
    {
        GetButton("btnClose").ResetBtnEventAndSound(Close);
    }

    #endregion

    #region 数据管理

    /// <summary>
    /// myUIData ends up null when no data was passed or when the data is not a UIData_FakeAd;
    /// InitView then closes the window.
    /// </summary>
    private void InitData()
    {
        if (uiData == null)
        {
            myUIData = null;
            return;
        }
        myUIData = uiData as UIData_FakeAd;
    }

    #endregion

    private void InitView()
    {
        if (myUIData == null)
        {
            CustomDebug.LogError("FakeAdWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }

        // Setting timeScale to 0 freezes scaled time. The countdown uses unscaledDeltaTime, so it
        // keeps running, and Close sets the scale back to 1.
        Time.timeScale = 0;
        GetGameObject("txtTime").SetGameObjectActive(true);
        GetGameObject("btnClose").SetGameObjectActive(false);

        StartCoroutine(ShowAd(myUIData.adTime));
    }

    private IEnumerator ShowAd(float time)
    {
        // Shows whole seconds by truncation: a 5 s ad shows "5" on the first frame, then "4" once
        // any time has passed, and "0" during its last second.
        for (float currTime = time; currTime > 0; currTime -= Time.unscaledDeltaTime)
        {
            if (currTime < 0)
            {
                currTime = 0;
            }
            GetText("txtTime").SetText(((int)currTime).ToString());
            yield return 0;
        }
        GetGameObject("txtTime").SetGameObjectActive(false);
        GetGameObject("btnClose").SetGameObjectActive(true);
    }

    /// <summary>
    /// The successful result is reported before the window hides, and the time scale is restored
    /// afterwards.
    /// </summary>
    private void Close()
    {
        SingletonInstance<AdCtrl>.GetInstance().WatchAdResult(true);
        UIManager.HideUI(this);
        Time.timeScale = 1;
    }
}
