/*
 * Drives the in-match HUD for circle mode. On open it subscribes to events from the
 * CirclePlayModel and CirclePlayCtrl singletons, then calls the same handlers once with the
 * model's current values so the view starts in sync. On hide it removes those subscriptions and
 * releases the marble previews. Model events update the level title, the heart row and the marble
 * selection strip, while controller events drive turn banners, fly-in effects for won marbles and
 * rewards, and the drag indicator. Buttons send menu, quit, step-back and reselect requests back
 * to CirclePlayCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

//圆口模式游戏界面
public class CirclePlayWindow : UIWindowBase
{
    /// <summary>
    /// Heart images under tranHp in hierarchy order, including one on tranHp itself if present;
    /// their count is the most hearts the row can show.
    /// </summary>
    private Image[] ctrlHps;

    /// <summary>
    /// Select items for the local player, replaced in OnInit; marble indices from the model index
    /// into this list directly, so its order must match the player's marble list.
    /// </summary>
    public List<UIItemSelectMarble_Circle> selfMarbleSelectItems = new List<UIItemSelectMarble_Circle>();

    /// <summary>
    /// Whether the menu panel is open; kept in step with tranMenu, the menu button sprite and
    /// CirclePlayCtrl.SetIsCtrlMenu.
    /// </summary>
    private bool showMenu;

    public override void OnOpen()
    {
        // Raises a shared render use count that OnHide lowers by one, so each open must be
        // balanced by one hide.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        // Handlers are registered before InitView, so changes raised after the initial sync still
        // reach the view; InitView then pushes the current model values through the same handlers.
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
        UnregisteredEvent();
        // Each select item gives up its model use before the render count is lowered on the next
        // line.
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
            selfMarbleSelectItems[i].ClearModelUse("");
        }
    }

    private void InitUIField()
    {
        ctrlHps = GetGameObject("tranHp").GetComponentsInChildren<Image>();

        selfMarbleSelectItems = GetMarbleSelectItems(GetRectTransform("tranSelf"));

        // Buttons are bound once here; their handlers read the singletons at click time, so the
        // bindings stay valid across reopens.
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnShowMenu"), ShowOrHideMenu);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnQuit"), QuitGame);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBackRound"), BackRound);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnReSelect"), ReSelect);
    }

    private List<UIItemSelectMarble_Circle> GetMarbleSelectItems(RectTransform tran)
    {
        List<UIItemSelectMarble_Circle> list = new List<UIItemSelectMarble_Circle>();
        // Children lacking the component are skipped, so a list index counts only item-bearing
        // children in sibling order; a missing selectItemRoot makes the next line throw.
        Transform itemRoot = tran.Find("selectItemRoot");
        int count = itemRoot.childCount;
        for (int i = 0; i < count; i++)
        {
            UIItemSelectMarble_Circle item = itemRoot.GetChild(i).GetComponent<UIItemSelectMarble_Circle>();
            if (item != null)
            {
                list.Add(item);
            }
        }
        return list;
    }

    private void InitData()
    {
    }

    private void RegisteredEvent()
    {
        // Every += here has a matching -= in UnregisteredEvent; a new subscription must be added
        // to both, or the singleton keeps calling into a hidden window.
        SingletonInstance<CirclePlayModel>.GetInstance().onChangeCtrlHp += OnCtrlHpChange;
        SingletonInstance<CirclePlayModel>.GetInstance().onChangeLevelIndex += OnLevelIndexChange;
        // Attached to the SelfPlayer instance current at open time and removed from whichever
        // SelfPlayer is current at hide time.
        SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.onMarbleRoundDoneChange += MarbleStateChange;
        SingletonInstance<CirclePlayModel>.GetInstance().onSetCurrPlayerMarbleIndex += OnCtrlMarbleIndexChange;

        SingletonInstance<CirclePlayCtrl>.GetInstance().onPlayerCtrl += OnRoundChange;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onSelfMarbleOut += ShowGetMarbleEffect;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onGetLevelRewardUnit += ShowRewardEffect;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onInput_MouseDown_Left += ShowDrag;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onInput_MouseAxis += UpdateDragCurr;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onInput_MouseUp_Left += HideDrag;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onContinueLevel += OnContinueLevel;
        SingletonInstance<CirclePlayModel>.GetInstance().onChangeGameState += OnChangeGameState;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onEndReSelectMarble += OnEndReSelectMarble;
    }

    private void UnregisteredEvent()
    {
        SingletonInstance<CirclePlayModel>.GetInstance().onChangeCtrlHp -= OnCtrlHpChange;
        SingletonInstance<CirclePlayModel>.GetInstance().onChangeLevelIndex -= OnLevelIndexChange;
        SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.onMarbleRoundDoneChange -= MarbleStateChange;
        SingletonInstance<CirclePlayModel>.GetInstance().onSetCurrPlayerMarbleIndex -= OnCtrlMarbleIndexChange;

        SingletonInstance<CirclePlayCtrl>.GetInstance().onPlayerCtrl -= OnRoundChange;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onSelfMarbleOut -= ShowGetMarbleEffect;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onGetLevelRewardUnit -= ShowRewardEffect;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onInput_MouseDown_Left -= ShowDrag;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onInput_MouseAxis -= UpdateDragCurr;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onInput_MouseUp_Left -= HideDrag;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onContinueLevel -= OnContinueLevel;
        SingletonInstance<CirclePlayModel>.GetInstance().onChangeGameState -= OnChangeGameState;
        SingletonInstance<CirclePlayCtrl>.GetInstance().onEndReSelectMarble -= OnEndReSelectMarble;
    }

    private void InitView()
    {
        OnLevelIndexChange(SingletonInstance<CirclePlayModel>.GetInstance().CurrLevelIndex);
        // Passes delValue 0 so the heart row is set without spawning a floating message.
        OnCtrlHpChange(SingletonInstance<CirclePlayModel>.GetInstance().CurrCtrlHP, 0);
        InitMarbleSelect(selfMarbleSelectItems, SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.TotalMarbles, SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex);
        // The menu always starts closed on open, whatever its state when the window was hidden.
        showMenu = false;
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranMenu"), showMenu);
        SetBtnMenuImg();
        HideRewardEffect();
        // HideDrag also runs OnPlayerEndDrag, which sets the back and reselect buttons from
        // CirclePlayCtrl.
        HideDrag();
        OnChangeGameState(SingletonInstance<CirclePlayModel>.GetInstance().CurrGameState);
        // Removes floating texts or fly-in effects still parented under tranGameEffect from an
        // earlier session.
        ComponentAssertion.ClearChild(GetRectTransform("tranGameEffect"));
    }

    private void OnLevelIndexChange(int index)
    {
        // In level play the title comes from the CFG_RegionLevels row keyed by index; otherwise
        // the index is formatted into a numbered label.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            ComponentAssertion.SetText(GetText("txtLevelIndex"), SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(index).name);
        }
        else
        {
            ComponentAssertion.SetText(GetText("txtLevelIndex"), string.Format("第{0}关", index));
        }
    }

    private void OnCtrlHpChange(int currValue, int delValue)
    {
        // Shows the first currValue hearts and hides the rest. With 5 images and currValue 3,
        // images 0 to 2 stay on; a currValue above the image count shows them all.
        for (int i = 0; i < ctrlHps.Length; i++)
        {
            ComponentAssertion.SetGameObjectActive(ctrlHps[i], i < currValue);
        }
        // A zero delta means a plain resync, as from InitView or OnContinueLevel, so no floating
        // message is spawned.
        if (delValue == 0)
        {
            return;
        }
        UIItemGetPoint item = GameObject.Instantiate(ResourceManager.Load<UIItemGetPoint>("GetPointItem"));
        ComponentAssertion.ResetTransform(item.transform, GetGameObject("tranGameEffect").transform);
        string msg = "";
        // The sign of delValue picks the gain or the loss message; the amount itself is not shown.
        if (delValue > 0)
        {
            msg = "<color=#00FA9A>多杀恢复1颗心~</color>";
        }
        else
        {
            msg = "<color=#FF4500>空操作减掉1颗心!</color>";
        }
        // With one heart left this warning replaces either message; it is checked after the sign,
        // so it always wins.
        if (currValue == 1)
        {
            msg = "<color=#FF4500>只剩1颗心咯!</color>";
        }

        msg = "<size=40>" + msg + "</size>";
        item.SetInfo(msg);
        // The message rises 200 units over 1.5 seconds and destroys itself when the tween
        // completes.
        item.transform.DOLocalMoveY(200, 1.5f).onComplete = delegate ()
        {
            GameObject.Destroy(item.gameObject);
        };
    }

    private void OnRoundChange(int curr)
    {
        // A curr of 1 shows the first-turn marker, and any other value shows the regular turn
        // marker.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranSelfFirst"),curr==1);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranSelfTurn"), curr!=1);
        // StartCoroutine cannot run on an inactive object, so the banner flash is skipped while
        // the window is inactive.
        if (isActiveAndEnabled)
        {
            StartCoroutine(RoundEffect(curr));
        }
    }

    /// <summary>
    /// Flashes tranRound for 0.8 seconds; a second call within that time is ended early by the
    /// first call's hide.
    /// </summary>
    private IEnumerator RoundEffect(int roundIndex)
    {
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranRound"), true);
        yield return new WaitForSeconds(0.8f);
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranRound"), false);
    }

    private void OnContinueLevel()
    {
        // Rebuilds the strip and heart row from the model for the continued level, with delValue 0
        // so no message appears.
        InitMarbleSelect(selfMarbleSelectItems, SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.TotalMarbles, SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex);
        OnCtrlHpChange(SingletonInstance<CirclePlayModel>.GetInstance().CurrCtrlHP, 0);
        SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.onMarbleRoundDoneChange += MarbleStateChange;
    }

    private void MarbleStateChange(int id, bool value)
    {
        // Maps the marble id to its position in the player's list, which matches the select item
        // order; true marks the marble Done for the round, false returns it to Prepared.
        int index = SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.GetMarbleIndexById(id);
        MarbleState state = value ? MarbleState.Done : MarbleState.Prepared;
        selfMarbleSelectItems[index].SetMarbleState(state);
    }

    private void OnCtrlMarbleIndexChange(int index)
    {
        // Marks the item at index as the marble now in play, deselected and Out; index must lie
        // within selfMarbleSelectItems.
        selfMarbleSelectItems[index].SetSelected(false);
        selfMarbleSelectItems[index].SetMarbleState(MarbleState.Out);
    }

    private void InitMarbleSelect(List<UIItemSelectMarble_Circle> items, List<MarbleInfo> marbles, int selectedIndex)
    {
        // Items past the marble count are hidden. With 6 items and 4 marbles, items 4 and 5 go
        // inactive.
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(i < marbles.Count);
            if (i < marbles.Count)
            {
                items[i].SetIcon(marbles[i].marbleDetail.staticId);
                // Done or Prepared comes from the round flag, but a marble already Out stays Out
                // whatever the flag says.
                MarbleState state = marbles[i].isCurrRoundDone ? MarbleState.Done : MarbleState.Prepared;
                if (marbles[i].currState == MarbleState.Out)
                {
                    state = MarbleState.Out;
                }
                items[i].SetMarbleState(state, marbles[i].isCurrRoundDone);
                items[i].SetSelected(selectedIndex == i);
            }
        }
        SetMarbleItemPos(items, marbles.Count);
        // The selected marble then goes through OnCtrlMarbleIndexChange, which leaves it
        // deselected and Out, overriding the SetSelected(true) applied in the loop.
        OnCtrlMarbleIndexChange(selectedIndex);
    }

    private void SetMarbleItemPos(List<UIItemSelectMarble_Circle> items, int count)
    {
        Vector3 originPos = new Vector3(0, -5, 0);
        float dis = 140;
        // Centres count items 140 units apart around x = 0. For 3 items, posX = -(2 * 140 * 0.5) =
        // -140, giving -140, 0 and 140; 1 item sits at 0, and 0 items lay out nothing.
        float posX = 0 - (count - 1) * dis * 0.5f;
        for (int i = 0; i < count; i++)
        {
            originPos.x = posX + i * dis;
            items[i].transform.localPosition = originPos;
        }
    }

    private void ShowGetMarbleEffect(PlayerMarbleCtrl marble)
    {
        // The start point is converted into tranGameEffect's local space, while the target stays a
        // world position, matching the localPosition and DOMove used in GetMarbleEffect.
        Vector3 originPos = UITools.GetUIPosByWorldPos(marble.tranThis.position, GetRectTransform("tranGameEffect"));
        // The lookup uses the marble's own owner, and the result indexes selfMarbleSelectItems.
        int index = marble.unitInfo.ownerPlayer.GetMarbleIndexById(marble.unitInfo.uniqueId);
        Vector3 targetPos = selfMarbleSelectItems[index].transform.position;
        if (isActiveAndEnabled)
        {
            StartCoroutine(GetMarbleEffect(marble.unitInfo.staticId, originPos, targetPos));
        }
    }

    private IEnumerator GetMarbleEffect(int marbleId, Vector3 originPos, Vector3 targetPos)
    {
        // Waits one second before spawning and then flies for one second, so the copy lands about
        // two seconds after the event.
        yield return new WaitForSeconds(1);
        UIItemGetMarble item = GameObject.Instantiate(ResourceManager.Load<UIItemGetMarble>("GetMarbleItem"));
        if (item == null)
        {
            yield break;
        }
        item.transform.SetParent(GetRectTransform("tranGameEffect"));
        item.transform.localScale = Vector3.one;
        item.transform.localEulerAngles = Vector3.zero;
        item.transform.localPosition = originPos;
        item.SetMarble(marbleId);
        // On arrival the item releases its model before it is destroyed.
        item.transform.DOMove(targetPos, 1).onComplete = delegate ()
        {
            item.ClearModelUse();
            if (item.gameObject!=null)
            {
                GameObject.Destroy(item.gameObject);
            }
        };
    }

    private void ShowRewardEffect(CFG_RewardUnit unit, Vector3 pos, int marbleId)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardMsg"), true);
        // The message panel hides itself 2 seconds after each reward, through a call scheduled by
        // method name.
        Invoke("HideRewardEffect", 2);
        // rewardType is cast to LevelRewardUnitType; a value with no case still shows the panel
        // but leaves txtRewardMsg unchanged.
        LevelRewardUnitType unitType = (LevelRewardUnitType)unit.rewardType;
        switch (unitType)
        {
            case LevelRewardUnitType.FixedCoin:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), string.Format("硬币+{0}", unit.rewardPara));
                Vector3 coinGetUIPos = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 coinBarUIPos = GetGameObject("tranHp").transform.position;
                UIItemCurrencyGetEffect currencyGetEffectItem = GameObject.Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                currencyGetEffectItem.transform.SetParent(GetRectTransform("tranGameEffect"));
                currencyGetEffectItem.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                currencyGetEffectItem.transform.localEulerAngles = Vector3.zero;
                currencyGetEffectItem.transform.localPosition = coinGetUIPos;
                // The coin effect starts at the local-space point of pos and heads for the world
                // position of tranHp, with rewardPara truncated to int as the amount.
                currencyGetEffectItem.Init("D_common_currency_coin_01",coinGetUIPos, coinBarUIPos, (int)unit.rewardPara);
                break;
            case LevelRewardUnitType.CoinAdd:
                // rewardPara is a fraction shown as a truncated percent: 0.25 and 0.259 both show
                // 25.
                ComponentAssertion.SetText(GetText("txtRewardMsg"), string.Format("硬币奖励+{0}%", (int)(unit.rewardPara * 100)));
                break;
            case LevelRewardUnitType.Energy:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), string.Format("体力+{0}", unit.rewardPara));
                Vector3 energyGetUIPos = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 energyBarUIPos = GetGameObject("tranHp").transform.position;
                UIItemCurrencyGetEffect energyGetEffectItem = GameObject.Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                energyGetEffectItem.transform.SetParent(GetRectTransform("tranGameEffect"));
                energyGetEffectItem.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                energyGetEffectItem.transform.localEulerAngles = Vector3.zero;
                energyGetEffectItem.transform.localPosition = energyGetUIPos;
                energyGetEffectItem.Init("D_common_currency_energy_01",energyGetUIPos, energyBarUIPos, (int)unit.rewardPara);
                break;

            case LevelRewardUnitType.MarbleMul:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), "赢球加倍");
                Vector3 mulMarbleGetUIPos = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 mulMarbleBarUIPos = GetGameObject("tranHp").transform.position;
                UIItemMarbleGetEffect mulMarbleGetEffectItem = GameObject.Instantiate(ResourceManager.Load<UIItemMarbleGetEffect>("UIItemMarbleGetEffect"));
                mulMarbleGetEffectItem.transform.SetParent(GetRectTransform("tranGameEffect"));
                mulMarbleGetEffectItem.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                mulMarbleGetEffectItem.transform.localEulerAngles = Vector3.zero;
                mulMarbleGetEffectItem.transform.localPosition = mulMarbleGetUIPos;
                // The doubled-marble effect gets rewardPara + 1 copies, so rewardPara 1 gives 2;
                // MarbleKill below always passes 1.
                mulMarbleGetEffectItem.Init(marbleId,mulMarbleGetUIPos, mulMarbleBarUIPos, (int)unit.rewardPara+1);
                break;
            case LevelRewardUnitType.MarbleKill:
                ComponentAssertion.SetText(GetText("txtRewardMsg"), "赢得弹珠");
                Vector3 killMarbleGetUIPos = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 killMarbleBarUIPos = GetGameObject("tranHp").transform.position;
                UIItemMarbleGetEffect killMarbleGetEffectItem = GameObject.Instantiate(ResourceManager.Load<UIItemMarbleGetEffect>("UIItemMarbleGetEffect"));
                killMarbleGetEffectItem.transform.SetParent(GetRectTransform("tranGameEffect"));
                killMarbleGetEffectItem.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                killMarbleGetEffectItem.transform.localEulerAngles = Vector3.zero;
                killMarbleGetEffectItem.transform.localPosition = killMarbleGetUIPos;
                killMarbleGetEffectItem.Init(marbleId,killMarbleGetUIPos, killMarbleBarUIPos, 1);
                break;
        }
    }

    private void HideRewardEffect()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardMsg"), false);
    }

    private void SetBtnMenuImg()
    {
        // The closed menu uses the _00 sprite and the open menu the _01 sprite.
        string spriteName = "D_BTN_Options_00";
        if (showMenu)
        {
            spriteName= "D_BTN_Options_01";
        }
        ComponentAssertion.SetImg(GetButton("btnShowMenu").image, spriteName);
    }

    private void ShowOrHideMenu()
    {
        // The flag is flipped first, so the controller, the button sprite and the panel all read
        // the same new value.
        showMenu = !showMenu;
        SingletonInstance<CirclePlayCtrl>.GetInstance().SetIsCtrlMenu(showMenu);
        SetBtnMenuImg();
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranMenu"), showMenu);
    }

    private void QuitGame()
    {
        // The callback runs only when the player confirms. It toggles the menu through
        // ShowOrHideMenu, which also updates the controller's menu flag, then asks CirclePlayCtrl
        // to quit.
        UIData_WarnPage data = new UIData_WarnPage("确定", "是否退出战斗？", null, delegate()
        {
            ShowOrHideMenu();
            SingletonInstance<CirclePlayCtrl>.GetInstance().QuitGame();
        }, "取消", "退出");

        SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(data);
    }

    private void BackRound()
    {
        // No dialog opens when CirclePlayCtrl does not allow stepping back.
        if (!SingletonInstance<CirclePlayCtrl>.GetInstance().CanBackRound())
        {
            return;
        }
        // Confirming requests an ad of type BackRound with the BackRound parameter; the step back
        // itself is not performed here.
        UIData_WarnPage data = new UIData_WarnPage("提示", "是否退回到上一步？", null, delegate ()
        {
            C2SWatchAd.C2SWatchAd_Para para = new C2SWatchAd.C2SWatchAd_Para();
            para.intParas.Add((int)WatchAdPara.BackRound);
            SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.BackRound, para);
        }, "取消", "确认");

        SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(data);
    }

    private void ReSelect()
    {
        // Only starts reselection; the strip is rebuilt when CirclePlayCtrl raises
        // onEndReSelectMarble.
        SingletonInstance<CirclePlayCtrl>.GetInstance().BeginReselectMarble();
    }

    private void OnEndReSelectMarble()
    {
        InitMarbleSelect(selfMarbleSelectItems, SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.TotalMarbles, SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex);
    }

    private void OnChangeGameState(CirclePlayModel.CirclePlayGameState state)
    {
        // Visibility of both buttons comes from CirclePlayCtrl's CanBackRound and
        // CanReSelectMarble, not from the state value passed in.
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnBackRound"), SingletonInstance<CirclePlayCtrl>.GetInstance().CanBackRound());
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnReSelect"), SingletonInstance<CirclePlayCtrl>.GetInstance().CanReSelectMarble());
    }

    private void OnPlayerBeginDrag()
    {
        // Both buttons stay hidden for the length of a drag; OnPlayerEndDrag restores them from
        // the controller's current answers.
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnBackRound"), false);
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnReSelect"), false);
    }

    private void OnPlayerEndDrag()
    {
        OnChangeGameState(SingletonInstance<CirclePlayModel>.GetInstance().CurrGameState);
    }

    #region StraightThrow

    /// <summary>
    /// Screen position where the press began; UpdateDragCurr measures screen distance from it.
    /// </summary>
    private Vector2 drag_originScreenPos;

    /// <summary>
    /// UI length that the clamped UI distance is divided by to get the indicator's Y scale.
    /// </summary>
    private float drag_imgLength = 151;
    private Vector3 drag_originUIPos;

    private Vector3 drag_currUIPos;
    private Vector3 drag_currSreenPos;

    private float drag_uiDis;
    private float drag_screenDis;

    private float drag_scale;

    private void ShowDrag(Vector2 pos)
    {
        // Origin values are set before UpdateDragCurr because it measures from them; calling it
        // here gives the indicator its starting size and angle.
        drag_originScreenPos = pos;

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranDrag"), true);

        drag_originUIPos = UITools.GetUIPosByScreen(pos,GetRectTransform("tranDrag"));
        GetRectTransform("imgDragOrigin").anchoredPosition = drag_originUIPos;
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
        float addPert = 0;
        // Shrinks the UI distance once the screen drag exceeds maxDragDis. With maxDragDis 200 and
        // a 300-pixel drag, tempDis = 100 and addPert = 1/3, so the UI distance is multiplied by
        // 2/3, leaving the indicator at the length of a 200-pixel drag.
        float tempDis = drag_screenDis - SingletonInstance<AppCenter>.GetInstance().config.maxDragDis;
        // At or below maxDragDis, addPert stays 0 and the length is not scaled.
        if (tempDis > 0)
        {
            addPert = tempDis / drag_screenDis;
        }
        drag_uiDis = drag_uiDis * (1 - addPert);
        // A UI distance of 302 gives a scale of 2, twice the image length.
        drag_scale = drag_uiDis / drag_imgLength;
        GetGameObject("imgDragCurr").transform.localScale = new Vector3(1, drag_scale, 1);
        GetGameObject("imgDragCurr").transform.localEulerAngles = new Vector3(0, 0, GetMouseAngle(drag_currUIPos - drag_originUIPos));
    }

    private float GetMouseAngle(Vector3 dir)
    {
        // Converts atan2 to degrees and adds 90: a direction of (1, 0) gives 90, (0, 1) gives 180
        // and (0, -1) gives 0, so zero rotation matches a drag straight down.
        return 180 / Mathf.PI * Mathf.Atan2(dir.y, dir.x) + 90;
    }

    #endregion
}
