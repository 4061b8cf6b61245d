/*
 * Draws the in-match HUD for the marble game and keeps it in step with the match: the local
 * player's marble selection row, both player heads with turn marker, countdown and chat bubble,
 * the chat and menu panels, round and goal banners, reward and marble gain or loss messages, the
 * result panel and the drag aiming arrow. OnInit caches widget references and binds buttons once,
 * and OnOpen then reads the selected marble, builds the view and subscribes to events on
 * GamePlayCenter's model and controller. From then on those events drive every update, while
 * OnHide removes the handlers, releases model use and lowers the render use count that OnOpen
 * raised. Shared state includes the tracked selection index, the current chat tab and its ids, the
 * countdown's last whole second, the running message coroutines and the drag positions.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PVPGamePlayWindow : UIWindowBase {

    /// <summary>
    /// Head widgets for the local player and the opponent. The head of whichever side is in control
    /// shows the round marker and countdown, and reward and marble effects fly toward these heads'
    /// positions.
    /// </summary>
    public UIItemPlayerHead selfPlayerHeadItem;
    private UIItemPlayerHead otherPlayerHeadItem;
    /// <summary>
    /// Images found under tranCancelShot; InitView hands them to the controller as the area where a
    /// shot can be cancelled.
    /// </summary>
    private Image[] rectCancelShot;
    /// <summary>
    /// Goal slots under tranGoalMarble. In Region mode only the first levelGoalPara of them are
    /// shown, and slot i mirrors the i-th marble recorded in the controller's goal details.
    /// </summary>
    private UIItemMarbleTeam[] goalMarbles;
    /// <summary>
    /// A single recycling list shared by both chat tabs; InitChatView reconfigures and
    /// re-initialises it on every tab switch.
    /// </summary>
    private UIWarpContent warpChat;

    /// <summary>
    /// InitData stores the selected index before InitView subscribes, so the first selection-change
    /// event knows which item to deselect. The +1 on the render use count here is balanced by the
    /// -1 in OnHide.
    /// </summary>
    public override void OnOpen() {

        RenderImageItem.GetInstance().ChangeRenderUseCount(1);

        InitData();

        InitView();

    }

    /// <summary>
    /// Fills the fields that OnOpen and every handler read, so it has to have run before the window
    /// is first opened.
    /// </summary>
    public override void OnInit() {
        base.OnInit();

        InitUIField();
    }

    /// <summary>
    /// Undoes OnOpen: handlers are removed so model events no longer touch hidden widgets, the
    /// selection and goal items release their model use, and the render use count drops back by
    /// one.
    /// </summary>
    public override void OnHide() {

        base.OnHide();

        UnregisteredEvent();

        ClearAllModelUse();

        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
    }

    public override void OnRefresh() {

    }

    /// <summary>
    /// Finishes at once without yielding a frame, so the window adds no entry or exit animation of
    /// its own.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.EnterAnim(animComplete, callBack, objs);

        yield break;
    }
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.ExitAnim(animComplete, callBack, objs);

        yield break;
    }


    /// <summary>
    /// Called from OnHide; walks every cached selection item and goal slot, whether or not they are
    /// currently shown.
    /// </summary>
    private void ClearAllModelUse() {
        for (int i = 0; i < selfMarbleSelectItems.Count; i++) {
            selfMarbleSelectItems[i].ClearModelUse();
        }


        for (int i = 0; i < goalMarbles.Length; i++) {
            goalMarbles[i].ClearModelUse();
        }


    }


    #region Init
    private void InitUIField() {

        // This overload of GetComponentsInChildren returns components only on active objects, so
        // goal slots that are inactive when OnInit runs are left out of the array.
        goalMarbles = GetGameObject("tranGoalMarble").GetComponentsInChildren<UIItemMarbleTeam>();

        // The list is built once; the index of an item in it is the index of the marble it stands
        // for in SelfPlayer.TotalMarbles.
        selfMarbleSelectItems = GetMarbleSelectItems(GetRectTransform("tranSelf"));

        selfPlayerHeadItem = GetRectTransform("playerHeadItem1").GetComponent<UIItemPlayerHead>();
        otherPlayerHeadItem = GetRectTransform("playerHeadItem2").GetComponent<UIItemPlayerHead>();

        rectCancelShot = GetRectTransform("tranCancelShot").GetComponentsInChildren<Image>();

        warpChat = GetRectTransform("warpChat").GetComponent<UIWarpContent>();



        // Buttons are bound once here; the handlers then read the current toggle state or chat tab
        // when they are pressed.
        GetButton("btnShowChat").ResetBtnEventAndSound(ShowOrHideChat);
        GetButton("btnShowMenu").ResetBtnEventAndSound(ShowOrHideMenu);

        GetButton("btnPeace").ResetBtnEventAndSound(WantPeaceGame);
        GetButton("btnQuit").ResetBtnEventAndSound(QuitGame);

        GetButton("btnRelive").ResetBtnEventAndSound(WantRelive);
        GetButton("btnGiveUpRelive").ResetBtnEventAndSound(GiveUpRelive);


        GetButton("btnText").ResetBtnEventAndSound(ShowChatText);
        GetButton("btnEmoji").ResetBtnEventAndSound(ShowChatEmoji);


    }

    /// <summary>
    /// Collects the direct children of "selectItemRoot" in sibling order and skips any child
    /// without the component. With children A (has it), B (lacks it) and C (has it), the result is
    /// [A, C], so C then stands for marble 1. The child must exist, because Find returns null and
    /// childCount would then throw.
    /// </summary>
    private List<UIItemSelectMarble_Circle> GetMarbleSelectItems(RectTransform tran) {
        List<UIItemSelectMarble_Circle> items = new List<UIItemSelectMarble_Circle>();

        Transform itemTran = tran.Find("selectItemRoot");
        int count = itemTran.childCount;

        for (int i = 0; i < count; i++) {
            UIItemSelectMarble_Circle item = itemTran.GetChild(i).GetComponent<UIItemSelectMarble_Circle>();
            if (item != null) {
                items.Add(item);
            }
        }

        return items;
    }

    /// <summary>
    /// The index may be -1, which the selection handler treats as "nothing selected".
    /// </summary>
    private void InitData() {
        selfSelectMarbleIndex = GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.CurrSelectMarbleIndex;
    }

    /// <summary>
    /// Every += here has a matching -= in UnregisteredEvent. Delegates are multicast, so
    /// subscribing twice without an unsubscribe in between would run each handler twice per event.
    /// Both reward events bind ShowRewardEffect, and C# picks the overload whose parameters match
    /// each event's delegate type.
    /// </summary>
    private void RegisteredEvent() {

        for (int i = 0; i < GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo.Count; i++) {
            GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo[i].onChangeMarbleSelected += OnChangeSelectedMarble;
            GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo[i].onChangeMarbleState += OnChangeMarbleState;
            GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo[i].onClearMarbleRoundDone += OnClearMarbleDone;
        }



        GamePlayCenter.GetInstance().GamePlayCtrl.onShowCtrlInfoItem += OnShowMouseCtrl;
        GamePlayCenter.GetInstance().GamePlayCtrl.onHideCtrlInfoItem += OnHideMouseCtrl;
        GamePlayCenter.GetInstance().GamePlayCtrl.onChangeCtrlInfoItem += OnChangeCurrMousePos;
        GamePlayCenter.GetInstance().GamePlayCtrl.onPlayerCtrl += OnChangeRound;
        GamePlayCenter.GetInstance().GamePlayCtrl.onShowPlayerCtrlTimeDown += OnShowPlayerCtrlTimeDown;
        GamePlayCenter.GetInstance().GamePlayCtrl.onPlayerCtrlTimeDown += OnPlayerCtrlTimeDown;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGetPlayerChat += OnGetPlayerChat;
        GamePlayCenter.GetInstance().GamePlayCtrl.onMarbleOut += OnMarbleOut;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGameResult += OnGameResult;

        GamePlayCenter.GetInstance().GamePlayCtrl.onChangeLevelGoalData += UpdateLevelGoal;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGetHoleRewardUnit += ShowRewardEffect;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGetLevelRewardUnit += ShowRewardEffect;


        // Mouse-down, mouse-move and mouse-up from the controller drive the drag arrow in the Drag
        // region below.
        GamePlayCenter.GetInstance().GamePlayCtrl.onInput_MouseDown_Left += ShowDrag;
        GamePlayCenter.GetInstance().GamePlayCtrl.onInput_MouseAxis += UpdateDragCurr;
        GamePlayCenter.GetInstance().GamePlayCtrl.onInput_MouseUp_Left += HideDrag;

    }

    /// <summary>
    /// Walks componentPlayerInfo as it stands at hide time, so it removes every handler only if the
    /// list holds the same components as when the window opened.
    /// </summary>
    private void UnregisteredEvent() {
        for (int i = 0; i < GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo.Count; i++) {
            GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo[i].onChangeMarbleSelected -= OnChangeSelectedMarble;
            GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo[i].onChangeMarbleState -= OnChangeMarbleState;
            GamePlayCenter.GetInstance().GamePlayModel.componentPlayerInfo[i].onClearMarbleRoundDone -= OnClearMarbleDone;
        }

        GamePlayCenter.GetInstance().GamePlayCtrl.onShowCtrlInfoItem -= OnShowMouseCtrl;
        GamePlayCenter.GetInstance().GamePlayCtrl.onHideCtrlInfoItem -= OnHideMouseCtrl;
        GamePlayCenter.GetInstance().GamePlayCtrl.onChangeCtrlInfoItem -= OnChangeCurrMousePos;
        GamePlayCenter.GetInstance().GamePlayCtrl.onPlayerCtrl -= OnChangeRound;
        GamePlayCenter.GetInstance().GamePlayCtrl.onShowPlayerCtrlTimeDown -= OnShowPlayerCtrlTimeDown;
        GamePlayCenter.GetInstance().GamePlayCtrl.onPlayerCtrlTimeDown -= OnPlayerCtrlTimeDown;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGetPlayerChat -= OnGetPlayerChat;
        GamePlayCenter.GetInstance().GamePlayCtrl.onMarbleOut -= OnMarbleOut;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGameResult -= OnGameResult;


        GamePlayCenter.GetInstance().GamePlayCtrl.onChangeLevelGoalData -= UpdateLevelGoal;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGetHoleRewardUnit -= ShowRewardEffect;
        GamePlayCenter.GetInstance().GamePlayCtrl.onGetLevelRewardUnit -= ShowRewardEffect;


        GamePlayCenter.GetInstance().GamePlayCtrl.onInput_MouseDown_Left -= ShowDrag;
        GamePlayCenter.GetInstance().GamePlayCtrl.onInput_MouseAxis -= UpdateDragCurr;
        GamePlayCenter.GetInstance().GamePlayCtrl.onInput_MouseUp_Left -= HideDrag;
    }

    /// <summary>
    /// Order matters: the selection row is built before events arrive, and the bottom options and
    /// player heads are reset before the hidden panels and the goal bar are set up.
    /// </summary>
    private void InitView() {

        InitMarbleSelect(selfMarbleSelectItems, GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.TotalMarbles,
                GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.CurrSelectMarbleIndex);

        RegisteredEvent();

        this.SetCancelArea();

        this.InitBottomOptions();

        this.InitPlayerInfo();


        // isShow false and needSound false: this hides the result panel silently. The win/lose
        // children are still toggled under that hidden parent.
        OnGameResult(false, true, false);

        GetRectTransform("tranLoseMarbleMsg").SetGameObjectActive(false);
        GetRectTransform("tranGetMarbleMsg").SetGameObjectActive(false);
        GetRectTransform("tranRewardMsg").SetGameObjectActive(false);



        GetGameObject("tranWarning").SetGameObjectActive(false);

        this.InitGameGoal();

        this.HideRewardEffect();

        this.HideDrag();

    }

    /// <summary>
    /// Filled by InitUIField; item i stands for SelfPlayer.TotalMarbles[i], and items past the
    /// marble count stay hidden.
    /// </summary>
    public List<UIItemSelectMarble_Circle> selfMarbleSelectItems = new List<UIItemSelectMarble_Circle>();
    /// <summary>
    /// Index of the item currently drawn as selected; -1 means none is, so no item is switched off
    /// on the next change.
    /// </summary>
    private int selfSelectMarbleIndex = -1;
    private Vector3 rotation = Vector3.zero;
    /// <summary>
    /// Shows one item per marble and hides the rest. Each shown item gets its icon, state, selected
    /// flag, killer flag and select handler. The killer flag comes from the level unit dictionary
    /// keyed by the marble's uniqueId, and the lookup must return a PlayerMarbleInfo: the `as` cast
    /// otherwise yields null and the next line throws.
    /// </summary>
    private void InitMarbleSelect(List<UIItemSelectMarble_Circle> items, List<MarbleInfo> marbles, int selectedIndex) {
        for (int i = 0; i < items.Count; i++) {

            items[i].gameObject.SetActive(i < marbles.Count);

            if (i < marbles.Count) {
                items[i].SetIcon(marbles[i].marbleDetail.staticId);

                items[i].SetMarbleState(marbles[i].currState, marbles[i].isCurrRoundDone);

                items[i].SetSelected(selectedIndex == i);

                PlayerMarbleInfo marbleInfo = GamePlayCenter.GetInstance().GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(marbles[i].uniqueId) as PlayerMarbleInfo;
                items[i].SetIsKiller(marbleInfo.componentMarbleState.IsKiller, marbles[i].isCurrRoundDone);

                // A fresh copy per iteration is needed because a C# for-loop variable is shared,
                // so lambdas capturing i directly would all see its final value.
                int index = i;
                items[i].btnSelect.ResetBtnEventAndSound(() => {
                    this.SelectMarble(index);
                });
            }
        }

        this.SetMarbleItemPos(items, marbles.Count);
    }
    /// <summary>
    /// Lays out count items as a row centred on x = 0, 140 units apart, at y = -5. For count = 3:
    /// beginX = -(2 * 140) / 2 = -140, which places the items at -140, 0 and 140. For count = 1 the
    /// item sits at 0, and for count = 0 nothing moves. items must hold at least count entries.
    /// </summary>
    private void SetMarbleItemPos(List<UIItemSelectMarble_Circle> items, int count) {

        Vector3 pos = new Vector3(0, -5, 0);
        float disX = 140;

        float beginX = 0 - ((count - 1) * disX) * 0.5f;

        for (int i = 0; i < count; i++) {
            pos.x = beginX + i * disX;

            items[i].transform.localPosition = pos;
        }

    }


    /// <summary>
    /// The click is dropped unless NeedSelectMarble allows it; the selected highlight changes only
    /// later, through onChangeMarbleSelected.
    /// </summary>
    private void SelectMarble(int index) {

        if (NeedSelectMarble()) {
            GamePlayCenter.GetInstance().GamePlayCtrl.SelectMarble(index);
        }
    }

    /// <summary>
    /// In Region mode, selection is allowed only during the SelfCtrl stage, and not when debug mode
    /// and selfAI are both on. In LevelEditor mode outside debug, it is allowed in every stage; in
    /// debug, it needs selfAI off and the SelfCtrl stage. Every other play type returns false.
    /// </summary>
    private bool NeedSelectMarble() {

        if (GamePlayCenter.GetInstance().CurrGamePlayType == GamePlayType.Region &&
            GamePlayCenter.GetInstance().GamePlayModel.componentLevelStage.CurrGamePlayStage == GamePlayStage.SelfCtrl) {
            if (!AppCenter.GetInstance().debugMod || !GameConfigCtrl.Instance.selfAI) {
                return true;
            }
        }


        if (GamePlayCenter.GetInstance().CurrGamePlayType == GamePlayType.LevelEditor) {
            if (AppCenter.GetInstance().debugMod) {
                if (!GameConfigCtrl.Instance.selfAI && GamePlayCenter.GetInstance().GamePlayModel.componentLevelStage.CurrGamePlayStage == GamePlayStage.SelfCtrl) {
                    return true;
                }
            }
            else {
                return true;
            }
        }


        return false;

    }


    /// <summary>
    /// Only events for the local player change the row. Going from 0 to 2 switches item 0 off and
    /// item 2 on, and -1 on either side skips that half. The incoming index must lie within
    /// selfMarbleSelectItems.
    /// </summary>
    private void OnChangeSelectedMarble(int playerId, int selectedIndex) {

        if (GamePlayCenter.GetInstance().GamePlayModel.IsSelfPlayerById(playerId)) {

            if (selfSelectMarbleIndex != -1) {
                selfMarbleSelectItems[selfSelectMarbleIndex].SetSelected(false);
            }

            selfSelectMarbleIndex = selectedIndex;

            if (selfSelectMarbleIndex != -1) {
                selfMarbleSelectItems[selfSelectMarbleIndex].SetSelected(true);
            }
        }
    }

    /// <summary>
    /// Refreshes one item from the player's marble list: its state first, then the killer flag
    /// looked up through the marble's uniqueId, which must resolve to a PlayerMarbleInfo.
    /// </summary>
    private void OnChangeMarbleState(int playerId, int marbleIndex) {

        if (GamePlayCenter.GetInstance().GamePlayModel.IsSelfPlayerById(playerId)) {

            MarbleInfo marble = GamePlayCenter.GetInstance().GamePlayModel.GetPlayerById(playerId).TotalMarbles[marbleIndex];
            selfMarbleSelectItems[marbleIndex].SetMarbleState(marble.currState, marble.isCurrRoundDone);



            PlayerMarbleInfo marbleInfo = GamePlayCenter.GetInstance().GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(marble.uniqueId) as PlayerMarbleInfo;

            selfMarbleSelectItems[marbleIndex].SetIsKiller(marbleInfo.componentMarbleState.IsKiller, marble.isCurrRoundDone);
        }
    }

    /// <summary>
    /// Refreshes the state of every item that has a marble behind it. Items past TotalMarbles.Count
    /// are left alone, and the killer flags are not touched here.
    /// </summary>
    public void OnClearMarbleDone(int playerId, int marbleIndex) {

        if (GamePlayCenter.GetInstance().GamePlayModel.IsSelfPlayerById(playerId)) {

            PlayComponent_PlayerInfo playerInfo = GamePlayCenter.GetInstance().GamePlayModel.GetPlayerById(playerId);

            for (int i = 0; i < selfMarbleSelectItems.Count; i++) {
                if (i < playerInfo.TotalMarbles.Count) {
                    selfMarbleSelectItems[i].SetMarbleState(playerInfo.TotalMarbles[i].currState, playerInfo.TotalMarbles[i].isCurrRoundDone);

                }
            }
        }
    }

    #endregion


    #region OldGamePlayWindow

    /// <summary>
    /// Runs on each onPlayerCtrl. The head markers, the selection row and the bottom options all
    /// follow IsSelfCtrl; the bottom options appear only on the opponent's turn and are reset to
    /// closed each time. r is the round index used both in the title and to choose between
    /// first-round and later banners.
    /// </summary>
    private void OnChangeRound() {

        int r = GamePlayCenter.GetInstance().GamePlayModel.componentLevelInfo.CurrPlayerRoundIndex;

        selfPlayerHeadItem.ShowMyRound(GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl);
        otherPlayerHeadItem.ShowMyRound(!GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl);

        GetRectTransform("tranSelf").SetGameObjectActive(GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl);
        this.ShowOrHideBottomOptions(!GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl);

        GetText("txtTitleRound").SetText(string.Format("回合: {0}/{1}", r, GamePlayCenter.GetInstance().GamePlayModel.MaxRound));

        // On the local turn, one of four banners is shown, chosen by round and NoNpc. For example,
        // r = 1 with an NPC shows tranSelfFirst, and r = 3 without one shows tranSelfTurn_single.
        if (GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl) {
            SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_yourTurn);
            ShakeMgr.GetInstance().Shake_RoundBegin();

            GetRectTransform("tranSelfFirst").SetGameObjectActive(r == 1 && !GamePlayCenter.GetInstance().NoNpc);
            GetRectTransform("tranSelfFirst_single").SetGameObjectActive(r == 1 && GamePlayCenter.GetInstance().NoNpc);
            GetRectTransform("tranSelfTurn").SetGameObjectActive(r > 1 && !GamePlayCenter.GetInstance().NoNpc);
            GetRectTransform("tranSelfTurn_single").SetGameObjectActive(r > 1 && GamePlayCenter.GetInstance().NoNpc);


            GetRectTransform("tranOtherTurn").SetGameObjectActive(false);
        }
        else {
            GetRectTransform("tranOtherTurn").SetGameObjectActive(true);

            GetRectTransform("tranSelfFirst").SetGameObjectActive(false);
            GetRectTransform("tranSelfFirst_single").SetGameObjectActive(false);
            GetRectTransform("tranSelfTurn").SetGameObjectActive(false);
            GetRectTransform("tranSelfTurn_single").SetGameObjectActive(false);

            // On the opponent's turn, round 1 and later rounds get different title texts.
            string title = "";
            if (r == 1) {
                title = "对方先手";
            }
            else {
                title = "对方弹射";
            }

            GetText("txtOtherTurn").SetText(title);
        }


        // StartCoroutine fails on an inactive object, so the banner sequence is skipped while the
        // window is hidden.
        if (isActiveAndEnabled) {
            StartCoroutine(RoundEffect(r));
        }
    }

    /// <summary>
    /// Budgets the pre-control time from BeforeCtrlWaitTime: it subtracts 2 for the extra-round
    /// message, 1.6 for the goal banner and a further 2 when the finger animation plays, then shows
    /// tranRound for what is left. With 6 seconds, round 1, AddCtrlRound &gt; 0 and an NPC, 6 - 2 -
    /// 1.6 - 2 = 0.4 s. A negative remainder becomes 0.1 s; exactly 0 is kept.
    /// </summary>
    private IEnumerator RoundEffect(int roundIndex) {
        float waitTime = GamePlayCenter.GetInstance().GamePlayCtrl.BeforeCtrlWaitTime;

        if (GamePlayCenter.GetInstance().AddCtrlRound > 0 && roundIndex == 1) {
            waitTime -= 2f;
            ShowRewardEffect(string.Format("回合数+{0}", GamePlayCenter.GetInstance().AddCtrlRound), 2);
            yield return new WaitForSeconds(2);
        }

        bool isFirstRound = roundIndex == 1;

        // The goal banner is shown only in round 1 and is switched off in later rounds.
        GetGameObject("tranLevelGoal").SetActive(isFirstRound);
        if (isFirstRound) {
            waitTime -= 1.6f;


            bool needFingerGuess = !GamePlayCenter.GetInstance().NoNpc;
            if (needFingerGuess) {
                this.ShowFingerGuess();
                this.PlayFingerGuess();
            }

            // The goal contents sit 300 units up when the finger animation shares the screen and
            // are centred otherwise. The scale is reset because a previous round shrank them to 0.
            GetRectTransform("tranLevelGoalThings").transform.localPosition = needFingerGuess ? new Vector3(0, 300, 0) : Vector3.zero;
            GetRectTransform("tranLevelGoalThings").localScale = Vector3.one;
            if (needFingerGuess) {
                waitTime -= 2;
                yield return new WaitForSeconds(3.1f);
            }
            else {
                yield return new WaitForSeconds(1.1f);
            }

            // Shrinks the contents to nothing while moving them onto the goal bar over 0.5 s,
            // matching the wait that follows.
            GetRectTransform("tranLevelGoalThings").DOScale(0, 0.5f);
            GetRectTransform("tranLevelGoalThings").DOMove(GetGameObject("tranGoalMarble").transform.position, 0.5f);

            yield return new WaitForSeconds(0.5f);

            GetGameObject("tranLevelGoal").SetActive(false);


        }
        GetRectTransform("tranRound").SetGameObjectActive(true);

        if (waitTime < 0) {
            waitTime = 0.1f;
        }

        yield return new WaitForSeconds(waitTime);

        GetRectTransform("tranRound").SetGameObjectActive(false);
    }


    /// <summary>
    /// The cancel-shot area appears only when the local player is the one aiming.
    /// </summary>
    private void OnShowMouseCtrl(Vector2 pos) {
        GetGameObject("tranMouseCtrl").SetActive(true);
        GetGameObject("tranCancelShot").SetActive(GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl);

    }

    private void OnChangeCurrMousePos(Vector2 pos, float disRate, float forceRate) {

    }

    /// <summary>
    /// Hides both the aim marker and the drag arrow. After a shot it attaches OnMarbleEndMove to
    /// the marble being controlled.
    /// </summary>
    private void OnHideMouseCtrl(bool isShot) {

        GetRectTransform("tranMouseCtrl").gameObject.SetActive(false);
        GetRectTransform("tranDrag").gameObject.SetActive(false);

        if (isShot) {
            GamePlayCenter.GetInstance().GamePlayModel.GetCurrCtrlMarble().SetOnEndMove(OnMarbleEndMove, true);
        }

    }

    /// <summary>
    /// Passes false with the same handler as the true call in OnHideMouseCtrl, so the attachment
    /// lasts for a single shot.
    /// </summary>
    private void OnMarbleEndMove() {
        GamePlayCenter.GetInstance().GamePlayModel.GetCurrCtrlMarble().SetOnEndMove(OnMarbleEndMove, false);

    }



    /// <summary>
    /// In Region mode the opponent head is hidden when there is no NPC, and the own head is hidden
    /// on reward levels. The own head always takes its picture and name from the config entry
    /// SELF_NPC_ID.
    /// </summary>
    private void InitPlayerInfo() {
        if (GamePlayCenter.GetInstance().CurrGamePlayType == GamePlayType.Region) {
            otherPlayerHeadItem.gameObject.SetGameObjectActive(!GamePlayCenter.GetInstance().NoNpc);
            selfPlayerHeadItem.gameObject.SetGameObjectActive(!GamePlayCenter.GetInstance().IsRewardLevel);
        }

        if (!GamePlayCenter.GetInstance().NoNpc) {
            otherPlayerHeadItem.SetHead(GamePlayCenter.GetInstance().NPC.bodyImg);
            otherPlayerHeadItem.SetName(GamePlayCenter.GetInstance().NPC.name);
            otherPlayerHeadItem.tranChat.SetGameObjectActive(false);
        }


        selfPlayerHeadItem.SetHead(SuperConfig.ConfigDataBase<CFG_NPC>.Get(ConstData.SELF_NPC_ID).bodyImg);
        selfPlayerHeadItem.SetName(SuperConfig.ConfigDataBase<CFG_NPC>.Get(ConstData.SELF_NPC_ID).name);
        selfPlayerHeadItem.tranChat.SetGameObjectActive(false);


    }

    /// <summary>
    /// Last whole second drawn on the countdown; -1 forces the next tick to redraw the text.
    /// </summary>
    private int lastIntTime;
    /// <summary>
    /// Shows the countdown only on the head of the side in control. The non-short-circuit &amp; on
    /// two bools gives the same result as &amp;&amp;.
    /// </summary>
    private void OnShowPlayerCtrlTimeDown(bool isShow) {

        lastIntTime = -1;

        selfPlayerHeadItem.tranCtrlTime.SetGameObjectActive(GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl & isShow);

        otherPlayerHeadItem.tranCtrlTime.SetGameObjectActive(!GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl & isShow);

    }

    /// <summary>
    /// Text, sound and shake change only when the whole-second value changes, while the fill
    /// updates every tick. (int) truncates, so curr 4.9 gives 4: the warning sound plays once, and
    /// on the local turn there is a shake and a warning flash. At 3.2 the value is 3, which shakes
    /// again without sound. max must be nonzero, or the float fill ratio becomes infinite or NaN.
    /// </summary>
    private void OnPlayerCtrlTimeDown(float curr, float max) {
        if (lastIntTime != (int)curr) {
            lastIntTime = (int)curr;

            if (lastIntTime == 4) {
                SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_timeWarning);
            }

            if (lastIntTime <= 4) {
                if (GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl) {
                    ShakeMgr.GetInstance().Shake_CtrlTimeLeft();
                    if (gameObject.activeSelf) {
                        StartCoroutine(WaringEffect());
                    }
                }
            }

            if (GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl) {
                selfPlayerHeadItem.SetCtrlTimeText(lastIntTime.ToString());
            }
            else {
                otherPlayerHeadItem.SetCtrlTimeText(lastIntTime.ToString());
            }
        }


        if (GamePlayCenter.GetInstance().GamePlayModel.IsSelfCtrl) {
            selfPlayerHeadItem.SetCtrlTimeImg(curr / max);
        }
        else {
            otherPlayerHeadItem.SetCtrlTimeImg(curr / max);
        }
    }


    /// <summary>
    /// Passes the images cached in InitUIField, so InitUIField must have run first.
    /// </summary>
    private void SetCancelArea() {
        GamePlayCenter.GetInstance().GamePlayCtrl.SetCancelArea(rectCancelShot);
    }



    /// <summary>
    /// Showing the options also resets them, so the opponent's turn always opens with chat and menu
    /// closed and the text tab selected.
    /// </summary>
    private void ShowOrHideBottomOptions(bool value) {

        GetRectTransform("tranOther").SetGameObjectActive(value);
        if (value) {
            InitBottomOptions();
        }


    }

    /// <summary>
    /// Open/closed flags of the chat and menu panels; each toggle flips its flag, then syncs the
    /// button image and the panel.
    /// </summary>
    private bool showChat = false;
    private bool showMenu = false;
    /// <summary>
    /// chatType is set to -1 before ShowChatText because that method returns early when the text
    /// tab is already current, and the list would then not be rebuilt.
    /// </summary>
    private void InitBottomOptions() {

        showChat = false;
        showMenu = false;

        GetRectTransform("tranChat").SetGameObjectActive(showChat);
        GetRectTransform("tranMenu").SetGameObjectActive(showMenu);

        SetBtnChatImg();
        SetBtnMenuImg();


        chatType = -1;
        ShowChatText();
    }

    /// <summary>
    /// Picks the "_01" image while the chat panel is open and "_00" while it is closed; the menu
    /// button below follows the same rule.
    /// </summary>
    private void SetBtnChatImg() {
        string btnImg = "D_BTN_Message_00";

        if (showChat) {
            btnImg = "D_BTN_Message_01";
        }

        GetButton("btnShowChat").image.SetImg(btnImg);
    }

    private void SetBtnMenuImg() {
        string btnImg = "D_BTN_Options_00";

        if (showMenu) {
            btnImg = "D_BTN_Options_01";
        }

        GetButton("btnShowMenu").image.SetImg(btnImg);
    }
    /// <summary>
    /// Also called by SendChat, where the toggle closes the panel that was open for the pick.
    /// </summary>
    private void ShowOrHideChat() {
        showChat = !showChat;
        SetBtnChatImg();
        GetRectTransform("tranChat").SetGameObjectActive(showChat);

    }
    private void ShowOrHideMenu() {
        showMenu = !showMenu;
        SetBtnMenuImg();
        GetRectTransform("tranMenu").SetGameObjectActive(showMenu);
    }

    private void WantPeaceGame() {

    }

    /// <summary>
    /// The lambda given to the warning page closes the menu before asking the controller to quit
    /// the level.
    /// </summary>
    private void QuitGame() {
        UIData_WarnPage warnPage = new UIData_WarnPage("确定", "是否退出关卡？", null, () => {
            ShowOrHideMenu();

            GamePlayCenter.GetInstance().GamePlayCtrl.QuitGame();
        }, "取消", "退出");

        WarnPageCtrl.GetInstance().BeginWarnPage(warnPage);
    }


    /// <summary>
    /// -1 means no tab is built yet, which makes both Show methods rebuild.
    /// </summary>
    private int chatType = -1;   // 0 : 聊天    1：表情
    /// <summary>
    /// Dialogue ids of the current tab, in config order; InitChatItem reads rows out of this list.
    /// </summary>
    private List<int> chatData = new List<int>();
    /// <summary>
    /// Emojis per list row; it sets both the row count and which ids each row shows.
    /// </summary>
    private int eachLineEmojiCount = 3;
    /// <summary>
    /// Returns early when the text tab is already showing, so repeated presses do not reset the
    /// scroll position.
    /// </summary>
    private void ShowChatText() {
        if (chatType == 0) {
            return;
        }
        chatType = 0;

        InitChatView();

        SetChatBtnImg();
    }

    private void ShowChatEmoji() {
        if (chatType == 1) {
            return;
        }

        chatType = 1;

        InitChatView();
        SetChatBtnImg();
    }

    private void SetChatBtnImg() {
        if (chatType == 0) {

            GetButton("btnText").image.SetImg("D_UI_Chat_language2");
            GetButton("btnEmoji").image.SetImg("D_UI_Chat_expression1");

        }
        else {

            GetButton("btnText").image.SetImg("D_UI_Chat_language1");
            GetButton("btnEmoji").image.SetImg("D_UI_Chat_expression2");

        }
    }

    /// <summary>
    /// The text tab takes ids 0–999 and the emoji tab 1000–1999, both inclusive. The scroll is
    /// stopped and reset to the top before Init. Text rows hold one id each, and emoji rows hold
    /// eachLineEmojiCount, rounded up: 7 emojis give 7 / 3 = 2 with remainder 1, so 3 rows.
    /// </summary>
    private void InitChatView() {

        if (chatType == 0) {
            chatData = GetChatData(0, 999);
        }
        else {
            chatData = GetChatData(1000, 1999);
        }

        warpChat.arrangement = UIWarpContent.Arrangement.Vertical;
        warpChat.scrollRect = GetScrollRect("scrollChat");
        warpChat.content = GetScrollRect("scrollChat").content;

        warpChat.cellHeight = 100f;
        warpChat.cellHeightSpace = 0f;

        warpChat.scrollRect.StopMovement();
        warpChat.content.anchoredPosition3D = Vector3.zero;

        warpChat.goItemPrefabName = "BattleChatItem";
        warpChat.onInitializeItem = InitChatItem;

        warpChat.viewCount = 10;

        int count = chatData.Count;
        if (chatType == 1) {
            count = chatData.Count / eachLineEmojiCount;
            if ((chatData.Count % eachLineEmojiCount > 0)) {
                count++;
            }
        }

        warpChat.Init(count);
    }

    /// <summary>
    /// Keeps ids within the inclusive range whose visible flag is exactly 1, in the order of the
    /// config table.
    /// </summary>
    private List<int> GetChatData(int beginNum, int endNum) {
        List<int> chatData = new List<int>();
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Dialogue>.All.Count; i++) {
            if (SuperConfig.ConfigDataBase<CFG_Dialogue>.All[i].visible == 1
                && SuperConfig.ConfigDataBase<CFG_Dialogue>.All[i].id >= beginNum
                && SuperConfig.ConfigDataBase<CFG_Dialogue>.All[i].id <= endNum) {
                chatData.Add(SuperConfig.ConfigDataBase<CFG_Dialogue>.All[i].id);

            }

        }

        return chatData;
    }


    #region Init Chat Item
    /// <summary>
    /// The list calls this with a row index. A text row shows chatData[row]. An emoji row shows ids
    /// from row * 3 to row * 3 + 2 that exist: with 7 ids, row 2 covers indices 6, 7 and 8, and
    /// only 6 is present, so it shows one emoji.
    /// </summary>
    private void InitChatItem(GameObject go, int dataIndex) {
        UIItemBattleChat item = go.GetComponent<UIItemBattleChat>();

        if (item != null) {
            if (chatType == 0) {
                CFG_Dialogue chatCfg = SuperConfig.ConfigDataBase<CFG_Dialogue>.Get(chatData[dataIndex]);

                item.ShowText(chatCfg.content, dataIndex);
                int chatId = chatCfg.id;
                item.btnText.ResetBtnEventAndSound(() => {
                    SendChat(chatId);
                });
            }
            else {
                List<int> emojiIds = new List<int>();
                for (int i = 0; i < eachLineEmojiCount; i++) {
                    int index = dataIndex * eachLineEmojiCount + i;
                    if (index < chatData.Count) {
                        // Declared inside the loop, so each button's lambda captures its own id.
                        int emojiId = chatData[index];
                        emojiIds.Add(emojiId);

                        item.btnEmojis[i].ResetBtnEventAndSound(() => {
                            SendChat(emojiId);
                        });
                    }

                }

                item.ShowEmoji(emojiIds);
            }
        }
    }

    #endregion


    /// <summary>
    /// The id is sent as coming from selfId; it comes back through onGetPlayerChat to draw the
    /// bubble.
    /// </summary>
    private void SendChat(int chatId) {
        ShowOrHideChat();
        GamePlayCenter.GetInstance().GamePlayCtrl.SendPlayerChat(GamePlayCenter.GetInstance().selfId, chatId);
    }

    /// <summary>
    /// Any player id other than selfId is drawn on the opponent head.
    /// </summary>
    private void OnGetPlayerChat(int playerId, int chatId) {

        if (playerId == GamePlayCenter.GetInstance().selfId) {
            selfPlayerHeadItem.ShowChat(chatId);
        }
        else {
            otherPlayerHeadItem.ShowChat(chatId);
        }

    }


    /// <summary>
    /// Durations of zero or less become 0.1 s. Invoke looks the method up by name, so
    /// HideRewardEffect must keep that name. Earlier scheduled hides are not cancelled and still
    /// fire at their own time.
    /// </summary>
    private void ShowRewardEffect(string content, float duration) {
        if (duration <= 0) {
            duration = 0.1f;
        }

        GetGameObject("tranRewardMsg").SetActive(true);
        Invoke("HideRewardEffect", duration);

        GetText("txtRewardMsg").SetText(content);
    }


    /// <summary>
    /// Shows the message for a fixed 2 s. Coin, energy and marble rewards also spawn an effect
    /// under tranGameEffect at the reward's world position, converted to UI space, which targets
    /// the own head. CoinAdd shows a percentage: rewardPara 0.5 gives 50%. MarbleMul passes
    /// rewardPara + 1, so 1 becomes 2.
    /// </summary>
    private void ShowRewardEffect(CFG_RewardUnit unit, Vector3 pos, int marbleId) {
        GetGameObject("tranRewardMsg").SetActive(true);
        Invoke("HideRewardEffect", 2);

        LevelRewardUnitType type = (LevelRewardUnitType)unit.rewardType;
        switch (type) {
            case LevelRewardUnitType.FixedCoin:
                GetText("txtRewardMsg").SetText(string.Format("硬币+{0}", unit.rewardPara));

                Vector3 tempPos = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 targetPos = selfPlayerHeadItem.transform.position;

                UIItemCurrencyGetEffect item = GameObject.Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                item.transform.SetParent(GetRectTransform("tranGameEffect"));
                item.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                item.transform.localEulerAngles = Vector3.zero;
                item.transform.localPosition = tempPos;

                item.Init("D_common_currency_coin_01", tempPos, targetPos, (int)unit.rewardPara);

                break;
            case LevelRewardUnitType.CoinAdd:
                GetText("txtRewardMsg").SetText(string.Format("硬币奖励+{0}%", (int)(unit.rewardPara * 100)));


                break;
            case LevelRewardUnitType.Energy:
                GetText("txtRewardMsg").SetText(string.Format("体力+{0}", unit.rewardPara));

                Vector3 tempPos2 = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 targetPos2 = selfPlayerHeadItem.transform.position;

                UIItemCurrencyGetEffect item2 = GameObject.Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                item2.transform.SetParent(GetRectTransform("tranGameEffect"));
                item2.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                item2.transform.localEulerAngles = Vector3.zero;
                item2.transform.localPosition = tempPos2;

                item2.Init("D_common_currency_energy_01", tempPos2, targetPos2, (int)unit.rewardPara);
                break;

            case LevelRewardUnitType.MarbleMul:
                GetText("txtRewardMsg").SetText("赢球加倍");

                Vector3 tempPos3 = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 targetPos3 = selfPlayerHeadItem.transform.position;

                UIItemMarbleGetEffect item3 = GameObject.Instantiate(ResourceManager.Load<UIItemMarbleGetEffect>("UIItemMarbleGetEffect"));
                item3.transform.SetParent(GetRectTransform("tranGameEffect"));
                item3.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                item3.transform.localEulerAngles = Vector3.zero;
                item3.transform.localPosition = tempPos3;

                item3.Init(marbleId, tempPos3, targetPos3, (int)unit.rewardPara + 1);
                break;

            case LevelRewardUnitType.MarbleKill:
                GetText("txtRewardMsg").SetText("赢得弹珠");

                Vector3 tempPos4 = UITools.GetUIPosByWorldPos(pos, GetRectTransform("tranGameEffect"));
                Vector3 targetPos4 = selfPlayerHeadItem.transform.position;

                UIItemMarbleGetEffect item4 = GameObject.Instantiate(ResourceManager.Load<UIItemMarbleGetEffect>("UIItemMarbleGetEffect"));
                item4.transform.SetParent(GetRectTransform("tranGameEffect"));
                item4.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                item4.transform.localEulerAngles = Vector3.zero;
                item4.transform.localPosition = tempPos4;

                item4.Init(marbleId, tempPos4, targetPos4);
                break;

        }


    }

    private void HideRewardEffect() {
        GetGameObject("tranRewardMsg").SetActive(false);
    }



    /// <summary>
    /// The kill sound plays for every marble that leaves, whoever owned it.
    /// </summary>
    private void OnMarbleOut(int playerId, PlayerMarbleCtrl marbleCtrl, bool isDead, Vector3 effectPos) {
        bool isSelf = GamePlayCenter.GetInstance().GamePlayModel.IsSelfPlayerById(playerId);


        SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_killMarble);

    }

    /// <summary>
    /// With isSelf the effect flies to the opponent head, and otherwise to the own head. The start
    /// point is the world position converted into tranGameEffect's space.
    /// </summary>
    private void ShowGetMarbleEffect(PlayerMarbleCtrl marbleCtrl, Vector3 effectPos, bool isSelf) {

        int marbleId = marbleCtrl.unitInfo.staticId;

        Vector3 originPos = UITools.GetUIPosByWorldPos(effectPos, GetRectTransform("tranGameEffect"));
        Vector3 targetPos = otherPlayerHeadItem.transform.position;
        if (!isSelf) {
            targetPos = selfPlayerHeadItem.transform.position;
        }

        if (gameObject.activeSelf) {
            StartCoroutine(GetMarbleEffect(marbleId, originPos, targetPos, isSelf));
        }
    }

    /// <summary>
    /// Spawns the marble after 1 s, moves it to the target over 1 s and destroys it on arrival.
    /// After 1.5 s more it plays the gain message when !isSelf and the loss message when isSelf. A
    /// message still running is stopped and its panel hidden first, so the new one starts from
    /// scratch.
    /// </summary>
    private IEnumerator GetMarbleEffect(int marbleId, Vector3 originPos, Vector3 targetPos, bool isSelf) {
        yield return new WaitForSeconds(1);
        UIItemGetMarble item = GameObject.Instantiate(ResourceManager.Load<UIItemGetMarble>("GetMarbleItem"));
        item.transform.SetParent(GetRectTransform("tranGameEffect"));

        if (item != null) {
            item.SetMarble(marbleId);
        }

        item.transform.localScale = Vector3.one;
        item.transform.localEulerAngles = Vector3.zero;
        item.transform.localPosition = originPos;

        item.transform.DOMove(targetPos, 1).onComplete = () => {
            item.ClearModelUse();

            if (item.gameObject != null) {
                GameObject.Destroy(item.gameObject);
            }

        };

        yield return new WaitForSeconds(1.5f);
        if (!isSelf) {
            if (gameObject.activeSelf && getGetMarbleMsgIE != null) {
                GetRectTransform("tranGetMarbleMsg").SetGameObjectActive(false);
                StopCoroutine(getGetMarbleMsgIE);
            }
            getGetMarbleMsgIE = GetMarbleMsg();
            StartCoroutine(getGetMarbleMsgIE);
        }
        else {
            if (gameObject.activeSelf && getLoseMarbleMsgIE != null) {
                GetRectTransform("tranLoseMarbleMsg").SetGameObjectActive(false);
                StopCoroutine(getLoseMarbleMsgIE);
            }
            getLoseMarbleMsgIE = LoseMarbleMsg();
            StartCoroutine(getLoseMarbleMsgIE);
        }
    }

    /// <summary>
    /// Handle of the running gain message, kept so a newer one can stop it. It is null when none is
    /// running and is cleared when the coroutine ends.
    /// </summary>
    private IEnumerator getGetMarbleMsgIE = null;
    /// <summary>
    /// The head image name is built from SelfGetMarbleCount. Over 0.3 s, alpha goes from 0.4 to 1
    /// and scale from 0.2 to 1: halfway, alpha is 0.7 and scale 0.6. The values then snap to final,
    /// the kill-count animation starts, they hold for 1.2 s and fade out over 0.1 s. deltaTime is
    /// added after each yield, so the first frame uses perc 0.
    /// </summary>
    private IEnumerator GetMarbleMsg() {
        SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_killMarble2);
        GetRectTransform("tranGetMarbleMsg").SetGameObjectActive(true);
        GetGameObject("tranKillCountAnimation").SetActive(false);

        GetImage("imgGetMarbleMsg_head").SetImg(string.Format("D_UI_number_{0}", GamePlayCenter.GetInstance().GamePlayCtrl.SelfGetMarbleCount));

        float originA = 0.4f;
        Color tempColor = new Color(1f, 1f, 1f, originA);
        GetImage("imgGetMarbleMsg_head").color = tempColor;
        GetImage("imgGetMarbleMsg_body").color = tempColor;

        float originScale = 0.2f;
        Vector3 tempScale = new Vector3(originScale, originScale, 1f);
        GetRectTransform("tranGetMarbleMsg").localScale = tempScale;


        float maxTime = 0.3f;
        float currTime = 0;
        while (currTime < maxTime) {
            float perc = currTime / maxTime;

            tempColor.a = originA + (1 - originA) * perc;
            GetImage("imgGetMarbleMsg_head").color = tempColor;
            GetImage("imgGetMarbleMsg_body").color = tempColor;

            tempScale.x = originScale + (1 - originScale) * perc;
            tempScale.y = tempScale.x;
            GetRectTransform("tranGetMarbleMsg").localScale = tempScale;

            yield return 0;
            currTime += Time.deltaTime;
        }


        tempColor.a = 1;
        GetImage("imgGetMarbleMsg_head").color = tempColor;
        GetImage("imgGetMarbleMsg_body").color = tempColor;

        tempScale = Vector3.one;
        GetRectTransform("tranGetMarbleMsg").localScale = tempScale;

        GetGameObject("tranKillCountAnimation").SetActive(true);

        yield return new WaitForSeconds(1.2f);

        maxTime = 0.1f;
        currTime = 0;
        while (currTime < maxTime) {
            float perc = currTime / maxTime;

            tempColor.a = 1f - 1f * perc;
            GetImage("imgGetMarbleMsg_head").color = tempColor;
            GetImage("imgGetMarbleMsg_body").color = tempColor;

            yield return 0;
            currTime += Time.deltaTime;
        }

        GetRectTransform("tranGetMarbleMsg").SetGameObjectActive(false);
        getGetMarbleMsgIE = null;
    }

    private IEnumerator getLoseMarbleMsgIE = null;
    /// <summary>
    /// Shows SelfLoseMarbleCount for 1.6 s; the handle is cleared at the end so the next start does
    /// not stop a finished coroutine.
    /// </summary>
    private IEnumerator LoseMarbleMsg() {
        GetRectTransform("tranLoseMarbleMsg").SetGameObjectActive(true);

        GetText("txtLoseMarbleMsg").SetText(string.Format("输掉{0}个弹珠", GamePlayCenter.GetInstance().GamePlayCtrl.SelfLoseMarbleCount));
        yield return new WaitForSeconds(1.6f);

        GetRectTransform("tranLoseMarbleMsg").SetGameObjectActive(false);
        getLoseMarbleMsgIE = null;
    }


    /// <summary>
    /// Flashes tranWarning for 0.3 s. Overlapping flashes each switch it off at their own time.
    /// </summary>
    private IEnumerator WaringEffect() {
        GetGameObject("tranWarning").SetActive(true);

        yield return new WaitForSeconds(0.3f);

        GetGameObject("tranWarning").SetActive(false);

    }


    /// <summary>
    /// The order matters: the final pair is chosen as neighbours one step forward or back in this
    /// array.
    /// </summary>
    private string[] fingerImgs = { "D_battle_finger1", "D_battle_finger2", "D_battle_finger3" };

    /// <summary>
    /// Region mode only. Centres the bar with x = (1 - count) * 65 / 2: for count = 3 that is -65.
    /// Shown slots are reset to empty, then UpdateLevelGoal fills in marbles already recorded.
    /// </summary>
    private void InitGameGoal() {

        if (GamePlayCenter.GetInstance().CurrGamePlayType != GamePlayType.Region) {
            return;
        }

        int count = GamePlayCenter.GetInstance().NormalRegionLevel.levelGoalPara;

        RectTransform goalTran = GetRectTransform("tranGoalMarble");

        goalTran.anchoredPosition3D = new Vector3((1 - count) * 65 * 0.5f, -160, 0);

        for (int i = 0; i < goalMarbles.Length; i++) {
            goalMarbles[i].gameObject.SetGameObjectActive(i < count);

            if (i < count) {
                goalMarbles[i].ShowEmpty();
            }
        }

        UpdateLevelGoal();

        GetText("txtLevelGoal_1").SetText(GamePlayCenter.GetInstance().NormalRegionLevel.targetDesc2);
        GetText("txtLevelGoal_2").SetText(GamePlayCenter.GetInstance().NormalRegionLevel.targetDesc2);
        GetText("txtLevelGoal_3").SetText(GamePlayCenter.GetInstance().NormalRegionLevel.targetDesc2);
    }

    /// <summary>
    /// Slot i shows outMarbles[i]'s staticId. Slots past the recorded count keep their empty state,
    /// and entries past the slot array are ignored.
    /// </summary>
    private void UpdateLevelGoal() {
        if (GamePlayCenter.GetInstance().CurrGamePlayType != GamePlayType.Region) {
            return;
        }

        List<GamePlayCtrlBase.LevelGoalDetails.OutMarble> outMarbles = GamePlayCenter.GetInstance().GamePlayCtrl.levelGoalDetails.outMarbles;

        for (int i = 0; i < goalMarbles.Length; i++) {
            if (i < outMarbles.Count) {
                goalMarbles[i].ShowMarble(outMarbles[i].staticId);
            }
        }
    }


    private void ShowFingerGuess() {
        GetRectTransform("tranFingerGuess").SetGameObjectActive(true);
    }
    private void HideFingerGuess() {
        GetRectTransform("tranFingerGuess").SetGameObjectActive(false);
    }

    /// <summary>
    /// leftWin is true when FirstPlayerIndex is 0, and it fixes the final pair of images.
    /// </summary>
    private void PlayFingerGuess() {
        if (isActiveAndEnabled) {
            StartCoroutine(FingerGuessEffect(GamePlayCenter.GetInstance().FirstPlayerIndex == 0));
        }
    }
    /// <summary>
    /// Swaps both images roughly every 0.1 s for 1.5 s, with imgFinger2 one step ahead of
    /// imgFinger1. Each frame advances nextTime at most once, so at low frame rates the swaps lag.
    /// It then picks a random index1 and sets index2 one step forward when leftWin, or one step
    /// back otherwise, wrapping, and swaps the two result images by leftWin.
    /// </summary>
    private IEnumerator FingerGuessEffect(bool leftWin) {
        float maxTime = 1.5f;
        float intervalTime = 0.1f;
        float currTime = 0;
        float nextTime = currTime + intervalTime;

        int originIndex = UnityEngine.Random.Range(0, fingerImgs.Length);

        GetRectTransform("tranFingerText").SetGameObjectActive(true);
        GetGameObject("imgFingerResult1").SetActive(false);
        GetGameObject("imgFingerResult2").SetActive(false);

        while (currTime < maxTime) {
            currTime += Time.deltaTime;

            yield return 0;

            if (currTime >= nextTime) {
                nextTime += intervalTime;
                GetImage("imgFinger1").SetImg(fingerImgs[GetIndexMove(originIndex, 1, fingerImgs.Length)]);
                originIndex++;
                GetImage("imgFinger2").SetImg(fingerImgs[GetIndexMove(originIndex, 1, fingerImgs.Length)]);

            }
        }

        yield return new WaitForSeconds(intervalTime);


        int index1 = UnityEngine.Random.Range(0, fingerImgs.Length);
        GetImage("imgFinger1").SetImg(fingerImgs[index1]);
        int index2 = index1;
        if (leftWin) {
            index2 = GetIndexMove(index1, 1, fingerImgs.Length);
        }
        else {
            index2 = GetIndexMove(index1, -1, fingerImgs.Length);
        }

        GetImage("imgFinger2").SetImg(fingerImgs[index2]);


        GetRectTransform("tranFingerText").SetGameObjectActive(false);

        GetGameObject("imgFingerResult1").SetActive(true);
        GetGameObject("imgFingerResult2").SetActive(true);

        GetImage("imgFingerResult1").SetImg(leftWin ? "D_battle_fingerResult1" : "D_battle_fingerResult2");
        GetImage("imgFingerResult2").SetImg(leftWin ? "D_battle_fingerResult2" : "D_battle_fingerResult1");

        yield return new WaitForSeconds(1.5f);

        HideFingerGuess();
    }

    /// <summary>
    /// Wraps from + moveDis into [0, max). (2, 1, 3) gives 3, which becomes 0. (0, -1, 3) gives -1,
    /// which becomes (3 - 1) % 3 = 2. Results below -max stay negative, because C#'s % keeps the
    /// sign.
    /// </summary>
    private int GetIndexMove(int from, int moveDis, int max) {
        int r = from + moveDis;

        if (r >= max) {
            r %= max;
        }

        if (r < 0) {
            r = (max + r) % max;
        }

        return r;
    }


    /// <summary>
    /// Sound plays only when needSound is set. The win/lose children are toggled even when the
    /// panel is hidden. On a shown loss, tranRelive appears only if the controller says the level
    /// can be continued.
    /// </summary>
    private void OnGameResult(bool isShow, bool isWin, bool needSound) {
        if (needSound) {
            if (isWin) {
                SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_win);
            }
            else {
                SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_fail);
            }
        }


        GetRectTransform("tranGameResult").SetGameObjectActive(isShow);

        GetRectTransform("tranGameResultWin").SetGameObjectActive(isWin);
        GetRectTransform("tranGameResultLose").SetGameObjectActive(!isWin);

        if (isShow) {
            if (isWin) {
                StartCoroutine(GameResultEffect(GetRectTransform("tranGameResultWin")));

            }
            else {
                StartCoroutine(GameResultEffect(GetRectTransform("tranGameResultLose")));
                GetGameObject("tranRelive").SetActive(GamePlayCenter.GetInstance().GamePlayCtrl.GetCanContinueLevel());
            }
        }
    }

    /// <summary>
    /// Pops the panel from 0 to 1.2 over 0.3 s, then settles it to 1 over 0.1 s.
    /// </summary>
    private IEnumerator GameResultEffect(RectTransform tran) {
        tran.localScale = Vector3.zero;
        tran.DOScale(1.2f, 0.3f);

        yield return new WaitForSeconds(0.3f);

        tran.DOScale(1, 0.1f);
    }


    #region Relive

    /// <summary>
    /// Both relive buttons forward to the controller; this window changes no state itself.
    /// </summary>
    private void WantRelive() {
        GamePlayCenter.GetInstance().GamePlayCtrl.WantRelive();
    }
    private void GiveUpRelive() {
        GamePlayCenter.GetInstance().GamePlayCtrl.GiveUpRelive();
    }

    #endregion




    #endregion





    #region Drag

    /// <summary>
    /// Origin values are set on mouse-down and current values on every move; both UI positions are
    /// in tranDrag's local space.
    /// </summary>
    private Vector3 drag_originUIPos;
    private Vector3 drag_currUIPos;
    private Vector2 drag_originScreenPos;
    private Vector3 drag_currSreenPos;

    /// <summary>
    /// Length of the arrow image at y scale 1, used as the divisor: a UI distance of 302 gives a
    /// scale of 2.
    /// </summary>
    private float drag_imgLength = 151;
    private float drag_uiDis;
    private float drag_screenDis;
    private float drag_scale;

    /// <summary>
    /// tranDrag is activated before the conversion. Calling UpdateDragCurr with the same point
    /// starts the arrow at length 0.
    /// </summary>
    private void ShowDrag(Vector2 pos) {
        drag_originScreenPos = pos;
        GetGameObject("tranDrag").SetGameObjectActive(true);
        drag_originUIPos = UITools.GetUIPosByScreen(pos, GetRectTransform("tranDrag"));
        GetRectTransform("imgDragOrigin").anchoredPosition = drag_originUIPos;



        UpdateDragCurr(pos);
    }

    private void HideDrag() {
        GetGameObject("tranDrag").SetGameObjectActive(false);
    }

    /// <summary>
    /// Beyond maxDragDis screen units, the UI length shrinks by maxDragDis / screenDis. With
    /// screenDis 300 and max 200, c = 100, changeRate = 1/3, and the UI distance is multiplied by
    /// 2/3, so the arrow stops growing. At zero distance c is not positive, so there is no
    /// division.
    /// </summary>
    private void UpdateDragCurr(Vector2 pos) {
        drag_currSreenPos = pos;
        drag_currUIPos = UITools.GetUIPosByScreen(pos, GetRectTransform("tranDrag"));


        drag_uiDis = MathTool.GetDistanceIgnoreZ(drag_originUIPos, drag_currUIPos);

        drag_screenDis = Vector2.Distance(drag_originScreenPos, drag_currSreenPos);

        float changeRate = 0;
        float c = drag_screenDis - AppCenter.GetInstance().config.maxDragDis;
        if (c > 0) {
            changeRate = c / drag_screenDis;
        }

        drag_uiDis *= 1 - changeRate;


        drag_scale = drag_uiDis / drag_imgLength;

        GetGameObject("imgDragCurr").transform.localScale = new Vector3(1, drag_scale, 1);
        GetGameObject("imgDragCurr").transform.localEulerAngles = new Vector3(0, 0, GetMouseAngle(drag_currUIPos - drag_originUIPos));
    }


    /// <summary>
    /// Adding 90 to atan2 aligns the image's local -y axis with dir: (0, -1) gives 0 degrees, and
    /// (1, 0) gives 90, which rotates local -y onto +x.
    /// </summary>
    private float GetMouseAngle(Vector3 dir) {
        return Mathf.Rad2Deg * Mathf.Atan2(dir.y, dir.x) + 90;
    }




    #endregion



}
