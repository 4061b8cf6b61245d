/*
 * Shows a watch-ad prompt in one of two layouts, chosen by the WatchAdType in UIData_AD: a
 * continue-level panel that lists the player's marbles, or a common panel with text and an NPC for
 * the energy-shortage case. OnInit binds the buttons and caches the marble slots. Each OnOpen
 * subscribes to AdCtrl's ad result, reads the window data and builds the view, and OnHide
 * unsubscribes. The close buttons appear 1.5 seconds after the view is built. Watching runs the
 * caller's onWatch and asks AdCtrl to play the ad with the data's int parameters, and a successful
 * result hides the window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using SuperConfig;

/// <summary>
///  Script_UIADWindow界面
/// </summary>
public class ADWindow : UIWindowBase
{
    #region 系统函数

    /// <summary>
    /// Set on each open from uiData. It is null when there is no data or the data is not a
    /// UIData_AD, and Close clears it after running onClose.
    /// </summary>
    private UIData_AD myUIData;
    /// <summary>
    /// Slots found under tranContinueLevel_marbleItems in OnInit; slot i shows the player's i-th
    /// marble.
    /// </summary>
    private UIItemSelectMarble_Circle[] marbleItems;

    /// <summary>
    /// InitView reads myUIData, so InitData must run before it.
    /// </summary>
    public override void OnOpen()
    {
        RegisteredEvent();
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
        // Pairs with the subscription in OnOpen, so a hidden window no longer reacts to ad
        // results.
        UnregisteredEvent();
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

    #endregion

    #region PrivateMethod

    private void InitUIField()//初始化UI控件引用
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnWatchAd_common"), WatchAD);
        ComponentAssertion.ResetBtnEvent(GetButton("btnClose_common"), Close);

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnWatchAd_continueLevel"), WatchAD);
        ComponentAssertion.ResetBtnEvent(GetButton("btnClose_continueLevel"), Close);

        marbleItems = GetGameObject("tranContinueLevel_marbleItems").GetComponentsInChildren<UIItemSelectMarble_Circle>();
    }

    private void InitData()//初始化参数
    {
        // The as cast below yields null for data of another type, which InitView treats the same
        // as missing data.
        if (uiData == null)
        {
            myUIData = null;
        }
        else
        {
            myUIData = uiData as UIData_AD;
        }
    }

    private void RegisteredEvent()//注册事件监听
    {
        AdCtrl.GetInstance().onWatchAdResult += OnAdResult;
    }

    private void UnregisteredEvent()//注销事件监听
    {
        AdCtrl.GetInstance().onWatchAdResult -= OnAdResult;
    }

    private void InitView()//初始化
    {
        // Without data no layout can be chosen, so the error is logged and the window hides
        // itself.
        if (myUIData == null)
        {
            CustomDebug.LogError(string.Format("{0} : myUIData is null!", GetType()));
            UIManager.HideUI(this);
            return;
        }

        // At most one panel is active; a type other than these two leaves both hidden and the
        // switch does nothing.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranAd_continueLevel"), myUIData.type == WatchAdType.ContinueLevel);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranAd_common"), myUIData.type == WatchAdType.EnergyNotEnough);

        switch (myUIData.type)
        {
            case WatchAdType.ContinueLevel:
                ShowContinueLevelAd();
                break;
            case WatchAdType.EnergyNotEnough:
                ShowCommonAd();
                break;
        }

        // Each Show method hides its close button first; ShowCloseBtn reveals them after 1.5
        // seconds.
        Invoke("ShowCloseBtn", 1.5f);
    }

    private void ShowCommonAd()
    {
        ComponentAssertion.SetText(GetText("txtContent_common"), myUIData.content);
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnClose_common"), false);
        if (ConfigDataBase<CFG_NPC>.Contains(myUIData.npc))
        {
            ComponentAssertion.SetText(GetText("txtNPCName"), ConfigDataBase<CFG_NPC>.Get(myUIData.npc).name);
            ComponentAssertion.SetImg(GetImage("imgNPC"), ConfigDataBase<CFG_NPC>.Get(myUIData.npc).bodyImg, true);
        }
    }

    private void ShowContinueLevelAd()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnClose_continueLevel"), false);

        int marbleCount = GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.TotalMarbles.Count;
        for (int i = 0; i < marbleItems.Length; i++)
        {
            // Slots at or past the marble count are hidden; with 2 marbles, slots 0 and 1 show and
            // the rest hide.
            ComponentAssertion.SetGameObjectActive(marbleItems[i], i < marbleCount);
            if (i < marbleCount)
            {
                MarbleInfo marble = GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.TotalMarbles[i];
                marbleItems[i].SetIcon(marble.marbleDetail.staticId);
                marbleItems[i].SetMarbleState_Relive(marble.currState);
                // The killer check uses the slot index i, not the marble's id.
                marbleItems[i].SetIsKiller(GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.KillerMarbles.Contains(i), false); 
            }
        }
        // Moves the row 90 units left per marble after the first: 1 marble gives x = 0, and 3
        // marbles give x = -180. y stays 100.
        GetGameObject("tranContinueLevel_marbleItems").transform.localPosition = new Vector3((1 - marbleCount) * 90, 100, 0);
    }

    private void WatchAD()
    {
        // The caller's onWatch runs before the ad request is sent.
        if (myUIData.onWatch != null)
        {
            myUIData.onWatch();
        }

        C2SWatchAd.C2SWatchAd_Para para = new C2SWatchAd.C2SWatchAd_Para();
        para.intParas.AddRange(myUIData.intArrayPara);

        SingletonInstance<AdCtrl>.GetInstance().WatchAd(myUIData.type, para);
    }

    private void ShowCloseBtn()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnClose_common"), true);
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnClose_continueLevel"), true);
    }

    private void Close()
    {
        // The window hides before onClose runs, and myUIData is cleared last.
        UIManager.HideUI(this);

        if (myUIData.onClose != null)
        {
            myUIData.onClose();
        }
        myUIData = null;
    }

    private void OnAdResult(bool success)
    {
        // A failed result leaves the window open with its buttons.
        if (success)
        {
            UIManager.HideUI(this);
        }
    }

    #endregion

    #region PublicMethod

    #endregion
}
