/*
 * Drives the in-game HUD for the wall play mode by listening to events from the WallPlayModel and
 * WallPlayCtrl singletons and reflecting them in labels, marble slots, reward pop-ups, a menu and
 * an aiming arrow. OnOpen bumps the shared render-use count, subscribes to the events and then
 * pulls the current model state into the view; OnHide undoes those steps in reverse. Point gains
 * are counted in a local tempPoint, so the score label catches up only when each flying effect
 * lands. The back-round and reselect buttons are re-evaluated whenever the game state changes, and
 * they are hidden while an aim drag is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WallPlayWindow : UIWindowBase
{
    /// <summary>
    /// Marble slot widgets under tranSelf, rebuilt by InitUIField; indices line up with
    /// SelfPlayer.TotalMarbles only because empty children are skipped when collecting.
    /// </summary>
    public List<UIItemSelectMarble_Circle> selfMarbleSelectItems = new List<UIItemSelectMarble_Circle>();

    /// <summary>
    /// Running score shown on txtGoal_2, seeded from the model's CurrPoint on open and increased
    /// per OnGetPoint, either at once or when the fly animation completes.
    /// </summary>
    private int tempPoint;

    /// <summary>
    /// Menu open flag; ShowOrHideMenu keeps it in step with the tranMenu visibility, the button
    /// sprite and WallPlayCtrl.SetIsCtrlMenu.
    /// </summary>
    private bool showMenu;

    #region 拖拽
    private Vector3 drag_originUIPos;
    private Vector2 drag_originScreenPos;
    private Vector3 drag_currUIPos;
    private Vector3 drag_currSreenPos;
    private float drag_uiDis;
    private float drag_screenDis;
    private float drag_scale;
    /// <summary>
    /// Length of the drag arrow image in UI units at scale 1; UpdateDragCurr divides the UI drag
    /// distance by it to get the arrow's Y scale.
    /// </summary>
    private float drag_imgLength = 151;
    #endregion

    public override void OnOpen()
    {
        // Paired with the -1 in OnHide, so each open/hide cycle leaves the shared render count
        // unchanged.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        // Events are subscribed before InitView so that changes raised during view setup are not
        // missed.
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
        // Removes exactly the same eleven handlers that RegisteredEvent added; any handler added
        // to one method must also be added to the other, or the singletons keep a reference to
        // this window.
        UnregisteredEvent();
        ClearAllModelUse();
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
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

    private void ClearAllModelUse()
    {
        for (int i = 0; i < selfMarbleSelectItems.Count; i++)
        {
            selfMarbleSelectItems[i].ClearModelUse();
        }
    }

    // 整个页面有可能呗复用，所以这里需要再某个时机重新绑定UI
    private void InitUIField()
    {
        // Re-fetches the slot list and rebinds the four buttons, so a reused window does not keep
        // handlers or slots from a previous binding.
        selfMarbleSelectItems = GetMarbleSelectItems(GetRectTransform("tranSelf"));
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnShowMenu"), ShowOrHideMenu);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnQuit"), QuitGame);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBackRound"), BackRound);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnReSelect"), ReSelect);
    }
    private List<UIItemSelectMarble_Circle> GetMarbleSelectItems(RectTransform tran)
    {
        List<UIItemSelectMarble_Circle> items = new List<UIItemSelectMarble_Circle>();

        // Expects a child named selectItemRoot under the given transform; children without a
        // UIItemSelectMarble_Circle are skipped rather than added as nulls.
        Transform tranRoot = tran.Find("selectItemRoot");
        int count = tranRoot.childCount;
        for (int i = 0; i < count; i++)
        {
            var item = tranRoot.GetChild(i).GetComponent<UIItemSelectMarble_Circle>();
            if (item != null)
            {
                items.Add(item);
            }
        }

        return items;
    }

    private void InitData()
    {
        
    }

    private void RegisteredEvent()
    {
        SingletonInstance<WallPlayModel>.GetInstance().onChangeLevelIndex += OnLevelIndexChange;
        SingletonInstance<WallPlayCtrl>.GetInstance().onGetPoint += OnGetPoint;
        SingletonInstance<WallPlayModel>.GetInstance().onSetCurrPlayerMarbleIndex += OnCtrlMarbleIndexChange;
        SingletonInstance<WallPlayCtrl>.GetInstance().onPlayerCtrl += OnRoundChange;
        SingletonInstance<WallPlayCtrl>.GetInstance().onGetLevelRewardUnit += ShowRewardEffect;
        SingletonInstance<WallPlayCtrl>.GetInstance().onInput_MouseDown_Left += ShowDrag;
        SingletonInstance<WallPlayCtrl>.GetInstance().onInput_MouseAxis += UpdateDragCurr;
        SingletonInstance<WallPlayCtrl>.GetInstance().onInput_MouseUp_Left += HideDrag;
        SingletonInstance<WallPlayCtrl>.GetInstance().onContinueLevel += OnContinueLevel;
        SingletonInstance<WallPlayModel>.GetInstance().onChangeGameState += OnChangeGameState;
        SingletonInstance<WallPlayCtrl>.GetInstance().onEndReSelectMarble += OnEndReSelectMarble;
    }

    private void UnregisteredEvent()
    {
        SingletonInstance<WallPlayModel>.GetInstance().onChangeLevelIndex -= OnLevelIndexChange;
        SingletonInstance<WallPlayCtrl>.GetInstance().onGetPoint -= OnGetPoint;
        SingletonInstance<WallPlayModel>.GetInstance().onSetCurrPlayerMarbleIndex -= OnCtrlMarbleIndexChange;
        SingletonInstance<WallPlayCtrl>.GetInstance().onPlayerCtrl -= OnRoundChange;
        SingletonInstance<WallPlayCtrl>.GetInstance().onGetLevelRewardUnit -= ShowRewardEffect;
        SingletonInstance<WallPlayCtrl>.GetInstance().onInput_MouseDown_Left -= ShowDrag;
        SingletonInstance<WallPlayCtrl>.GetInstance().onInput_MouseAxis -= UpdateDragCurr;
        SingletonInstance<WallPlayCtrl>.GetInstance().onInput_MouseUp_Left -= HideDrag;
        SingletonInstance<WallPlayCtrl>.GetInstance().onContinueLevel -= OnContinueLevel;
        SingletonInstance<WallPlayModel>.GetInstance().onChangeGameState -= OnChangeGameState;
        SingletonInstance<WallPlayCtrl>.GetInstance().onEndReSelectMarble -= OnEndReSelectMarble;
    }

    private void InitView()
    {
        // tempPoint must be seeded before any OnGetPoint arrives, because later gains are added to
        // it instead of being read back from the model.
        tempPoint = SingletonInstance<WallPlayModel>.GetInstance().CurrPoint;
        OnPointChange(SingletonInstance<WallPlayModel>.GetInstance().CurrPoint);
        OnLevelIndexChange(SingletonInstance<WallPlayModel>.GetInstance().CurrLevelIndex);
        InitMarbleSelect(selfMarbleSelectItems, SingletonInstance<WallPlayModel>.GetInstance().SelfPlayer.TotalMarbles, SingletonInstance<WallPlayModel>.GetInstance().CurrPlayerMarbleIndex);
        showMenu = false;
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranMenu"), showMenu);
        SetBtnMenuImg();
        HideRewardEffect();
        // HideDrag also calls OnPlayerEndDrag, which refreshes the button visibility; the explicit
        // OnChangeGameState below repeats that refresh.
        HideDrag();
        OnChangeGameState(SingletonInstance<WallPlayModel>.GetInstance().CurrGameState);

        // Destroys leftover point and reward effect instances from an earlier opening of the
        // window.
        ComponentAssertion.ClearChild(GetRectTransform("tranGameEffect"));
    }

    private void OnPointChange(int point)
    {
        // Shows the label, the current total and the target of the region level in the form
        // label:point/target, for example 30/100 when 30 points have been scored against a target
        // of 100.
        ComponentAssertion.SetText(GetText("txtGoal_2"), string.Format("{0}:{1}/{2}", "累计积分", point, SingletonInstance<GamePlayCenter>.GetInstance().WallRegionLevel.target));
    }
    private void OnLevelIndexChange(int index)
    {
        // Levels played through GamePlayCenter show the configured level name; otherwise the raw
        // index is formatted into the level label.
        if(SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            ComponentAssertion.SetText(GetText("txtLevelIndex"), SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(index).name);
        }
        else
        {
            ComponentAssertion.SetText(GetText("txtLevelIndex"), string.Format("第{0}关", index));
        }
    }

    private void OnGetPoint(Vector3 pos, int point)
    {
        // A zero gain changes neither the score nor the display, so it is dropped before an effect
        // is spawned.
        if(point==0)
        {
            return;
        }
        // StartCoroutine needs an active and enabled behaviour, and a pos equal to Vector3.back
        // skips the effect; in both cases the gain is applied to the label immediately.
        if(isActiveAndEnabled && pos != Vector3.back)
        {
            StartCoroutine(GetPointEffect(pos, point));
        }
        else
        {
            tempPoint += point;
            OnPointChange(tempPoint);
        }
    }
    private IEnumerator GetPointEffect(Vector3 pos,int point)
    {
        // Spawns a floating +N or -N label at the world hit position. It rises 100 UI units over 1
        // s, pauses until 1.3 s, flies to the score label in 0.6 s, then adds the points and is
        // destroyed.
        var item = Instantiate(ResourceManager.Load<UIItemGetPoint>("GetPointItem"));
        ComponentAssertion.ResetTransform(item.transform, GetGameObject("tranGameEffect").transform);
        if (point > 0)
        {
            item.SetInfo("<color=#00FA9A>+" + point.ToString() + "</color>"); //绿色
        }
        else
        {
             // For a negative point such as -5, 0 - point gives 5, so the text reads -5 in red and
             // never shows a double minus.
             item.SetInfo("<color=#FF4500>-" + (0 - point).ToString() + "</color>");//红色
        }
        var localPos = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
        item.transform.localPosition = localPos;
        Vector3 itemMidPos = localPos + new Vector3(0, 100f, 0);
        item.transform.DOLocalMoveY(itemMidPos.y, 1f);
        yield return new WaitForSeconds(1.3f);
        // The target is read after the wait, so the flight ends where the score label is at that
        // moment.
        Vector3 targetPos = GetGameObject("txtGoal_2").transform.position;
        item.transform.DOMove(targetPos, 0.6f).onComplete = () =>
        {
            Destroy(item.gameObject);
            // The gain is committed only when the tween completes, so the label lags the model by
            // about 1.9 s per effect.
            tempPoint += point;
            OnPointChange(tempPoint);
        };
    }
    private void OnRoundChange(int curr)
    {
        // A value of 1 shows the self-first marker and any other value shows the self-turn marker;
        // the two are never active together.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranSelfFirst"),curr==1);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranSelfTurn"),curr!=1);

        if (isActiveAndEnabled)
        {
            // The round banner is shown for 0.8 s, and only when the window can run coroutines.
            StartCoroutine(RoundEffect(curr));
        }
    }
    private IEnumerator RoundEffect(int roundIndex)
    {
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranRound"),true);
        yield return new WaitForSeconds(0.8f);
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranRound"), false);
    }
    private void OnContinueLevel()
    {
        // Rebuilds the marble slots from the model, as at open, when a level continues.
        InitMarbleSelect(selfMarbleSelectItems, SingletonInstance<WallPlayModel>.GetInstance().SelfPlayer.TotalMarbles, SingletonInstance<WallPlayModel>.GetInstance().CurrPlayerMarbleIndex);
    }
    private void OnCtrlMarbleIndexChange(int index)
    {
        PlayComponent_PlayerInfo info = SingletonInstance<WallPlayModel>.GetInstance().SelfPlayer;
        // Slots up to and including index are deselected and marked Out, and later slots are set
        // to Normal. For example, with 4 marbles and index 1, slots 0 and 1 are Out and slots 2
        // and 3 are Normal.
        for (int i = 0; i < info.TotalMarbles.Count; i++)
        {
            if(i <= index)
            {
                selfMarbleSelectItems[i].SetSelected(false);
                selfMarbleSelectItems[i].SetMarbleState(MarbleState.Out);
            }
            else
            {
                selfMarbleSelectItems[i].SetMarbleState(MarbleState.Normal);
            }
        }
    }
    private void InitMarbleSelect(List<UIItemSelectMarble_Circle> items, List<MarbleInfo> marbles, int selectedIndex)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Slots beyond the marble count are hidden, and only visible slots receive an icon, a
            // state and a selection flag.
            items[i].gameObject.SetActive(i < marbles.Count);
            if (i < marbles.Count)
            {
                items[i].SetIcon(marbles[i].marbleDetail.staticId);
                items[i].SetMarbleState(marbles[i].currState, marbles[i].isCurrRoundDone);
                items[i].SetSelected(selectedIndex == i);
            }
        }

        SetMarbleItemPos(items,marbles.Count);
        // Runs after the per-slot setup, so for slots at or below selectedIndex its Out state and
        // deselection replace the values set in the loop.
        OnCtrlMarbleIndexChange(selectedIndex);
    }

    /// <summary>
    /// Centres count slots 140 units apart on y = -5. For count 3, minPos_X = -(2 × 140 × 0.5) =
    /// -140, giving x = -140, 0, 140.
    /// </summary>
    private void SetMarbleItemPos(List<UIItemSelectMarble_Circle> items, int count)
    {
        Vector3 tempPos = new Vector3(0, -5, 0);
        float marbleItemWidth = 140;
        float minPos_X = 0 - (count - 1) * marbleItemWidth * 0.5f;
        for (int i = 0; i < count; i++)
        {
            tempPos.x = minPos_X + i * marbleItemWidth;
            items[i].transform.localPosition = tempPos;
        }
    }

    private void ShowRewardEffect(CFG_RewardUnit unit,Vector3 pos,int marbleId)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardMsg"), true);
        // Invoke looks the method up by name, so renaming HideRewardEffect breaks this delayed
        // hide; each reward schedules its own hide after 2 s.
        Invoke("HideRewardEffect", 2f);

        LevelRewardUnitType type = (LevelRewardUnitType)unit.rewardType;
        switch (type)
        {
            case LevelRewardUnitType.FixedCoin:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), string.Format("硬币+{0}", unit.rewardPara));
                // The currency effect flies from the hit position, converted into tranGameEffect's
                // local space, toward the score label's world position and carries rewardPara as
                // its amount.
                var pos_3 = GetGameObject("txtGoal_2").transform.position;
                var uiPos_3 = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                var item = Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                item.transform.SetParent(GetRectTransform("tranGameEffect"));
                item.transform.localScale = Vector3.one * 0.25f;
                item.transform.localEulerAngles = Vector3.zero;
                item.transform.localPosition = uiPos_3;
                item.Init("D_common_currency_coin_01", uiPos_3, pos_3, (int)unit.rewardPara);
                break;
            case LevelRewardUnitType.CoinAdd:
                // rewardPara is a fraction here and is shown as a truncated percent, so 0.25
                // displays as 25%.
                ComponentAssertion.SetText(GetText("txtRewardMsg"), string.Format("硬币奖励+{0}%", (int)(unit.rewardPara * 100)));
                break;
            case LevelRewardUnitType.Energy:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), string.Format("体力+{0}", unit.rewardPara));
                var pos_33 = GetGameObject("txtGoal_2").transform.position;
                var uiPos_33 = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                var item_2 = Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                item_2.transform.SetParent(GetRectTransform("tranGameEffect"));
                item_2.transform.localScale = Vector3.one * 0.3f;
                item_2.transform.localEulerAngles = Vector3.zero;
                item_2.transform.localPosition = uiPos_33;
                item_2.Init("D_common_currency_energy_01", uiPos_33, pos_33, (int)unit.rewardPara);
                break;

            case LevelRewardUnitType.MarbleMul:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), "赢球加倍");
                var pos_2 = GetGameObject("txtGoal_2").transform.position;
                var uiPos_2 = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                var item2 = Instantiate(ResourceManager.Load<UIItemMarbleGetEffect>("UIItemMarbleGetEffect"));
                item2.transform.SetParent(GetRectTransform("tranGameEffect"));
                item2.transform.localScale = Vector3.one*0.5f;
                item2.transform.localEulerAngles = Vector3.zero;
                item2.transform.localPosition = uiPos_2;
                // The multiplied reward sends rewardPara + 1 marbles, so a rewardPara of 2 shows
                // 3, while MarbleKill below always sends 1.
                item2.Init(marbleId, uiPos_2, pos_2, (int)unit.rewardPara + 1);
                break;
            case LevelRewardUnitType.MarbleKill:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), "赢得弹珠");
                var pos_1 = GetGameObject("txtGoal_2").transform.position;
                var uiPos_1 = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                var item1 = Instantiate(ResourceManager.Load<UIItemMarbleGetEffect>("UIItemMarbleGetEffect"));
                item1.transform.SetParent(GetRectTransform("tranGameEffect"));
                item1.transform.localScale = Vector3.one*0.5f;
                item1.transform.localEulerAngles = Vector3.zero;
                item1.transform.localPosition = uiPos_1;
                item1.Init(marbleId, uiPos_1, pos_1, 1);
                break;
        }
    }
    private void HideRewardEffect()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardMsg"), false);
    }
    #region 菜单部分
    private void SetBtnMenuImg()
    {
        string img = "D_BTN_Options_00";
        if (showMenu)
        {
            img = "D_BTN_Options_01";
        }
        ComponentAssertion.SetImg(GetButton("btnShowMenu").image, img);
    }
    private void ShowOrHideMenu()
    {
        showMenu = !showMenu;
        // Tells the controller that the menu state has changed, keeping it in step with the button
        // sprite and the panel visibility set next.
        SingletonInstance<WallPlayCtrl>.GetInstance().SetIsCtrlMenu(showMenu);
        SetBtnMenuImg();
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranMenu"), showMenu);
    }
    private void QuitGame()
    {
        UIData_WarnPage uiData = new UIData_WarnPage("确定", "是否退出战斗？", null,
            () => 
            {
                // Toggles the menu state, closing it when it is open, before the controller quits
                // the game.
                ShowOrHideMenu();
                SingletonInstance<WallPlayCtrl>.GetInstance().QuitGame();
            }, "取消", "退出");
        SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(uiData);
    }
    private void BackRound()
    {
        // Does nothing unless the controller allows stepping back, so no dialog is shown when a
        // back round is not possible.
        if (!SingletonInstance<WallPlayCtrl>.GetInstance().CanBackRound())
        {
            return;
        }
        UIData_WarnPage uiData = new UIData_WarnPage("提示", "是否退回到上一步？", null,
            () => 
            {
                // The step-back request goes through the ad controller with WatchAdType.BackRound
                // and a single int parameter, rather than calling WallPlayCtrl directly.
                C2SWatchAd.C2SWatchAd_Para info = new C2SWatchAd.C2SWatchAd_Para();
                info.intParas.Add(6);
                SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.BackRound,info);
            }, "取消", "确认");
        SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(uiData);
    }
    private void ReSelect()
    {
        SingletonInstance<WallPlayCtrl>.GetInstance().BeginReselectMarble();
    }
    private void OnChangeGameState(WallPlayModel.WallPlayGameState state)
    {
        // The state argument is not read; visibility is recomputed from the controller's
        // CanBackRound and CanReSelectMarble each time.
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnBackRound"),SingletonInstance<WallPlayCtrl>.GetInstance().CanBackRound());
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnReSelect"), SingletonInstance<WallPlayCtrl>.GetInstance().CanReSelectMarble());
    }
    private void OnPlayerBeginDrag()
    {
        // Both buttons stay hidden for the whole drag, and HideDrag restores them through
        // OnPlayerEndDrag.
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnBackRound"), false);
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnReSelect"), false);
    }
    private void OnPlayerEndDrag()
    {
        OnChangeGameState(SingletonInstance<WallPlayModel>.GetInstance().CurrGameState);
    }
    private void OnEndReSelectMarble()
    {
        InitMarbleSelect(selfMarbleSelectItems, SingletonInstance<WallPlayModel>.GetInstance().SelfPlayer.TotalMarbles, SingletonInstance<WallPlayModel>.GetInstance().CurrPlayerMarbleIndex);
    }
    #endregion

    #region 瞄准
    private void ShowDrag(Vector2 pos)
    {
        drag_originScreenPos = pos;
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranDrag"), true);
        drag_originUIPos = UITools.GetUIPosByScreen(pos, GetRectTransform("tranDrag"));

        GetRectTransform("imgDragOrigin").anchoredPosition = drag_originUIPos;

        // Calling UpdateDragCurr with the origin point gives a zero distance and scale 0, so no
        // arrow is left over from a previous drag.
        UpdateDragCurr(pos);
        
        OnPlayerBeginDrag();
    }
    private void HideDrag()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranDrag"), false);
        OnPlayerEndDrag();
    }
    private void UpdateDragCurr(Vector2 pos)
    {
        drag_currSreenPos = pos;
        drag_currUIPos = UITools.GetUIPosByScreen(pos, GetRectTransform("tranDrag"));
        drag_uiDis = MathTool.GetDistanceIgnoreZ(drag_originUIPos, drag_currUIPos);
        drag_screenDis = Vector2.Distance(drag_originScreenPos, drag_currSreenPos);
        
        float reduction = 0;//反弹力
        // Screen distance beyond config.maxDragDis is damped. For a 300 px drag with a maximum of
        // 200, overDis is 100 and reduction is 1/3, so the UI length becomes 2/3 of its raw value,
        // which is the same as scaling by maxDragDis / screenDis.
        float overDis = drag_screenDis - SingletonInstance<AppCenter>.GetInstance().config.maxDragDis;
        if(overDis>0)
        {
            reduction = overDis / drag_screenDis;
        }
        drag_uiDis *= 1 - reduction; //反弹部分

        // The arrow grows only along its local Y axis. For example, a damped UI length of 302
        // gives a scale of 2.
        drag_scale = drag_uiDis / drag_imgLength;

        GetGameObject("imgDragCurr").transform.localScale = new Vector3(1, drag_scale, 1);
        GetGameObject("imgDragCurr").transform.localEulerAngles = new Vector3(0, 0, GetMouseAngle(drag_currUIPos - drag_originUIPos));
    }
    private float GetMouseAngle(Vector3 dir)
    {
        // Converts atan2 radians to degrees and adds 90. A direction of (1, 0) gives 90 and (0, 1)
        // gives 180.
        return 360 / (2 * Mathf.PI) * Mathf.Atan2(dir.y, dir.x) + 90;
    }
    #endregion
}
