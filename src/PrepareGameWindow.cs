/*
 * A pre-battle team picker. On open it subscribes to currency and team events and reads the
 * window's UI data. It then draws the player's slots, the opponent's slots (only when an NPC is
 * present), a recycled three-per-row marble list, the level goal and the energy count. Clicks on
 * marbles and slots go to PrepareGameCtrl, and slot visuals change when PrepareGameModel raises
 * onSetTeamPos. Starting needs a full team and enough energy, plays an energy-cost effect, then
 * sends the start message and switches status. OnHide removes the subscriptions and releases
 * models held by slots and list rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SuperConfig;
using UnityEngine;
using UnityEngine.UI;

public class PrepareGameWindow : UIWindowBase
{
    public override void OnOpen()
    {
        // Raised here and lowered in OnHide, so every open must be matched by a hide or the shared
        // render count drifts.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        // Handlers are added on every open and removed only in OnHide; skipping OnHide would leave
        // duplicate handlers on the next open.
        RegisteredEvent();
        InitData();
        InitView();
        // The guide check runs as the completion callback of the open animation, not right away.
        UITools.PopUIVIew_Open(transform, CheckGuide);
    }

    public override void OnInit()
    {
        base.OnInit();
        // Caches the components once per instance; OnOpen and the rest of the window rely on these
        // fields being set.
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();
        UnregisteredEvent();
        // Releases slot and row models before the render count is lowered on the next line.
        ClearAllModelUse();
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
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

    /// <summary>
    /// Every list row ever passed to InitMarbleItem is added here, so recycled rows can still be
    /// released; the list is emptied after release.
    /// </summary>
    List<UIItemSelectMarbleArray> needClearModelItems = new List<UIItemSelectMarbleArray>();

    private void ClearAllModelUse()
    {
        // selfTeam picks the single or double slot set from the current NoNpc, so only the active
        // set is cleared here.
        for(int i=0;i< selfTeam.Length; i++)
        {
            selfTeam[i].ClearModelUse();
        }
        for (int i = 0; i < otherTeam.Length; i++)
        {
            otherTeam[i].ClearModelUse();
        }
        for (int i = 0; i < needClearModelItems.Count; i++)
        {
            for (int j = 0; j < needClearModelItems[i].marbleItems.Count; j++)
            {
                needClearModelItems[i].marbleItems[j].ClearModelUse();
            }
        }
        needClearModelItems.Clear();
    }

    List<int> showNewMarbles = new List<int>(); 

    /// <summary>
    /// Sorted marble ids from BooksCtrl; list index realIndex maps straight into this list.
    /// </summary>
    List<int> totalMarbles = new List<int>();

    private UIWarpContent warpMarble;
    private UIItemMarbleTeam[] selfTeam_single;
    private UIItemMarbleTeam[] selfTeam_double;

    /// <summary>
    /// select to battle pos
    /// </summary>
    private UIItemMarbleTeam[] selfTeam
    {
        get
        {
            // NoNpc true selects the slots under "tranSelfTeam_2", matching the single layout
            // toggled in InitTeam.
            if (SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
                return this.selfTeam_single;
            else
                return selfTeam_double;
        }
    }
    
    public UIItemMarbleTeam[] otherTeam;

    /// <summary>
    /// Marbles per list row; InitMarbleItem reads marbleItems[0..2], so each row prefab needs at
    /// least this many items.
    /// </summary>
    int eachLineCount = 3;
    /// <summary>
    /// Maps a list index to the item currently bound to it; a recycled row overwrites its entries.
    /// </summary>
    Dictionary<int, UIItemSelectMarble_Rect> itemDic = new Dictionary<int, UIItemSelectMarble_Rect>();

    private UIItemUseEnergyEffect useEnergyEffectItem;

    /// <summary>
    /// UI data packaging
    /// </summary>
    private UIData_PrepareGame myUIData;

    private void InitUIField()
    {
        warpMarble = GetRectTransform("warpMarble").GetComponent<UIWarpContent>();
        selfTeam_single = GetRectTransform("tranSelfTeam_2").GetComponentsInChildren<UIItemMarbleTeam>();
        selfTeam_double = GetRectTransform("tranSelfTeam").GetComponentsInChildren<UIItemMarbleTeam>();
        otherTeam = GetRectTransform("tranOtherTeam").GetComponentsInChildren<UIItemMarbleTeam>();

        GetButton("btnStartGame").ResetBtnEventAndSound(StartGame);
        GetButton("btnBack").ResetBtnEventAndSound(Back);

        useEnergyEffectItem = GetGameObject("UseEnergyEffect").GetComponent<UIItemUseEnergyEffect>();
        // The starting colour is stored once so the fade in UseEnergyEffect can restore it
        // afterwards.
        originUseEnergyTxtColor = GetText("txtUseEnergy").color;

        GetButton("btnEnergyRecovery").ResetBtnEventAndSound(ShowEnergyRecovery);
    }

    private void InitData()
    {
        // Any other UI data type leaves myUIData null, and Close then skips the onClose callback.
        if (uiData is UIData_PrepareGame prepareGame)
        {
            myUIData = prepareGame;
        }
        else
        {
            myUIData = null;
        }
        showNewMarbles.Clear();
    }

    private void RegisteredEvent()
    {
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate += OnUpdateCurrency;

        SingletonInstance<PrepareGameModel>.GetInstance().onSetTeamPos += OnSetTeamPos;
        SingletonInstance<PrepareGameCtrl>.GetInstance().onMarbleSelected += OnMarbleSelected;
    }

    private void UnregisteredEvent()
    {
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate -= OnUpdateCurrency;

        SingletonInstance<PrepareGameModel>.GetInstance().onSetTeamPos -= OnSetTeamPos;
        SingletonInstance<PrepareGameCtrl>.GetInstance().onMarbleSelected -= OnMarbleSelected;
    }

    private void InitView()
    {
        GetText("txtEnergyUse").SetText(SingletonInstance<AppCenter>.GetInstance().config.energyCost_mainLine.ToString());

        InitTeam();
        InitMarbleBag();
        InitLevelGoal();
        OnUpdateCurrency(null);

        useEnergyEffectItem.Hide();
        HideUseEnergyEffect();
    }

    #region Guide

    private void CheckGuide()
    {
        CheckGuide_102();
    }
    
    private void CheckGuide_102()
    {
        if (!SingletonInstance<GuideModel>.GetInstance().Guide.oneTimeGuide.Contains(102))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(102);
        }
    }

    #endregion
    
    private void InitTeam()
    {
        // Exactly one of the two team layouts is active, chosen by NoNpc.
        GetGameObject("tranDoubleTeam").SetGameObjectActive(!SingletonInstance<GamePlayCenter>.GetInstance().NoNpc);
        GetGameObject("tranSingleTeam").SetGameObjectActive(SingletonInstance<GamePlayCenter>.GetInstance().NoNpc);

        // TeamDetail holds one marble id per filled slot; its length decides how many slots show.
        ShowTeamDetail(selfTeam, SingletonInstance<PrepareGameModel>.GetInstance().TeamDetail, true);
        var otherPlayerMarble = SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles.ToArray();
        if (!SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
        {
            ShowTeamDetail(otherTeam, otherPlayerMarble, false);
        }
    }

    private void ShowTeamDetail(UIItemMarbleTeam[] team, int[] data, bool isSelf)
    {
        for (int i = 0; i < team.Length; i++)
        {
            // Slots past the data length are hidden, so a team of 3 shows only slots 0 to 2.
            team[i].SetGameObjectActive(i < data.Length);
            if (i < data.Length)
            {
                team[i].ShowMarble(data[i]);
                if (isSelf)
                {
                    var dt = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(data[i]);
                    if (dt != null)
                    {
                        team[i].SetLevel(dt.level);
                    }

                    // The copy gives each slot's click handler its own slot index.
                    int index = i;
                    team[i].btnThis.ResetBtnEventAndSound(() =>
                    {
                        RemoveFromTeam(index);
                    });
                }
                else
                {
                    // The opponent's level is read at the same index i as its marble id in
                    // OtherPlayerMarbles.
                    team[i].SetLevel(SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarblesLevel[i]);
                }
            }
        }

        if (SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
        {
            // Shifts the slot container so the shown slots stay centred; team[0] must exist.
            // Single layout: 3 marbles give x = (5 - 3) * 62.5 = 125.
            var pos = (team[0].transform.parent as RectTransform).localPosition;
            (team[0].transform.parent as RectTransform).anchoredPosition3D = new Vector3((5 - data.Length) * 62.5f, pos.y, 0);
        }
        else
        {
            // Double layout moves y instead: 3 marbles give y = -(5 - 3) * 30 = -60, keeping x.
            var pos = (team[0].transform.parent as RectTransform).localPosition;
            (team[0].transform.parent as RectTransform).anchoredPosition3D = new Vector3(pos.x, (0 - (5 - data.Length)) * 30, 0);
        }
    }

    private void RemoveFromTeam(int pos)
    {
        // Removal goes through the controller; this window only reacts to the model's events.
        SingletonInstance<PrepareGameCtrl>.GetInstance().DeselectPos(pos);
    }

    public UIItemSelectMarble_Rect firstItem;

    private void InitMarbleBag()
    {
        // Cleared so that it holds only the item bound to index 0 after the list is rebuilt.
        firstItem = null;
        totalMarbles = SingletonInstance<BooksCtrl>.GetInstance().GetSortMarbles_Select();
        itemDic.Clear();
        warpMarble.arrangement = UIWarpContent.Arrangement.Vertical;
        warpMarble.scrollRect = GetScrollRect("scrollMarble");
        warpMarble.content = GetRectTransform("tranScrollContent");
        warpMarble.cellHeight = 373;
        warpMarble.cellHeightSpace = 10;
        warpMarble.scrollRect.StopMovement();
        // Stops any fling and resets the content to the top on each open.
        warpMarble.content.anchoredPosition3D = Vector3.zero;
        warpMarble.goItemPrefabName = "UIItemSelectMarbleArray";
        warpMarble.onInitializeItem = InitMarbleItem;
        warpMarble.viewCount = 4;
        // Ceiling division: 7 marbles give 7 / 3 = 2 with remainder 1, so 3 rows; 0 marbles give 0
        // rows.
        int lineCount = totalMarbles.Count / eachLineCount;
        if (totalMarbles.Count % eachLineCount > 0)
        {
            lineCount++;
        }
        warpMarble.Init(lineCount);

        // The slider shows only when the content is taller than the viewport, that is, when
        // scrolling is possible.
        if (GetRectTransform("tranScrollContent").sizeDelta.y > (GetScrollRect("scrollMarble").transform as RectTransform).sizeDelta.y)
        {
            GetSlider("sliderMarble").SetGameObjectActive(true);
            GetScrollRect("scrollMarble").onValueChanged.AddListener(OnScrollValueChage);
        }
        else
        {
            GetSlider("sliderMarble").SetGameObjectActive(false);
        }
        ShowStartButton();
    }

    /// <summary>
    /// Gets the marble detail at the given index of the sorted marble list
    /// </summary>
    private PlayerData_Books_MarbleDetail GetMarbleByIndex(int index)
    {
        // Returns null when the index is past the end of the list.
        if (totalMarbles.Count > index)
            return SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(totalMarbles[index]);
        return null;
    }

    private int GetMarbleIndexById(int id)
    {
        for (int i = 0; i < totalMarbles.Count; i++)
        {
            if (totalMarbles[i] == id)
                return i;
        }
        // Returns 0 when the id is not found, which callers cannot tell apart from a match at
        // index 0.
        return 0;
    }

    /// <summary>
    /// Callback from UIWarpContent for each row it binds or recycles; dataIndex is the row number,
    /// not the marble index.
    /// </summary>
    private void InitMarbleItem(GameObject go, int dataIndex)
    {
        UIItemSelectMarbleArray marbleArray = go.GetComponent<UIItemSelectMarbleArray>();
        if (marbleArray != null)
        {
            if (!this.needClearModelItems.Contains(marbleArray))
            {
                this.needClearModelItems.Add(marbleArray);
            }
            for (int i = 0; i < eachLineCount; i++)
            {
                // Row 2, slot 1 gives realIndex 2 * 3 + 1 = 7.
                int realIndex = dataIndex * eachLineCount + i;
                if (realIndex == 0)
                {
                    firstItem = marbleArray.marbleItems[i];
                }
                // Only the last row can be partial; its slots past the end of totalMarbles are
                // hidden.
                marbleArray.marbleItems[i].SetGameObjectActive(realIndex < totalMarbles.Count);
                if (realIndex < totalMarbles.Count)
                {
                    marbleArray.marbleItems[i].ShowMarble(totalMarbles[realIndex]);
                    // realIndex is declared inside the loop body, so each handler captures its own
                    // value.
                    marbleArray.marbleItems[i].btnThis.ResetBtnEventAndSound(() =>
                    {
                        ClickMarble(realIndex);
                    });
                    if (itemDic.ContainsKey(realIndex))
                    {
                        itemDic[realIndex] = marbleArray.marbleItems[i];
                    }
                    else
                    {
                        itemDic.Add(realIndex, marbleArray.marbleItems[i]);
                    }
                }
            }
        }
    }

    private void ShowStartButton()
    {
        // The notice stays visible while the team is not full.
        GetGameObject("tranNotice").SetGameObjectActive(!SingletonInstance<PrepareGameModel>.GetInstance().IsTeamFull());
    }

    private void ClickMarble(int index)
    {
        // Guards against a stale handler whose index no longer fits the list.
        if (index >= totalMarbles.Count)
            return;

        SingletonInstance<PrepareGameCtrl>.GetInstance().SelectMarbleToPos(totalMarbles[index]);
    }

    private void OnSetTeamPos(int marbleId, int pos)
    {
        // pos indexes the active selfTeam array, so it must fit the current single or double
        // layout.
        selfTeam[pos].ShowMarble(marbleId);
        var dt = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId);
        if (dt != null)
        {
            selfTeam[pos].SetLevel(dt.level);
        }
        ShowStartButton();
    }

    private void OnMarbleSelected(int marbleId)
    {
    }

    private void OnScrollValueChage(Vector2 value)
    {
        // A vertical scroll position of 1 means the top, so the slider is inverted: top gives 0.
        // SetValueWithoutNotify keeps this from firing the slider's own callbacks.
        GetSlider("sliderMarble").SetValueWithoutNotify(1 - value.y);
    }

    private void InitLevelGoal()
    {
        GetText("txtLevelGoal").SetText(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.targetDesc2);
    }

    private void StartGame()
    {
        if (SingletonInstance<PrepareGameModel>.GetInstance().IsTeamFull())
        {
            // With energy 4 and cost 5, 4 - 5 = -1 < 0, so the recovery window opens instead of
            // starting.
            if (SingletonInstance<CurrencyModel>.GetInstance().Currency.energy - SingletonInstance<AppCenter>.GetInstance().config.energyCost_mainLine < 0)
            {
                ShowEnergyRecovery();
                return;
            }

            // The team is stored in GamePlayCenter first, because ToBattle reads SelfPlayerMarbles
            // to build the message.
            SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(SingletonInstance<PrepareGameModel>.GetInstance().TeamDetail);

            ToBattle(SingletonInstance<AppCenter>.GetInstance().config.energyCost_mainLine);
        }
        else
        {
            // A team that is not full shows prompt 1211 instead.
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SuperConfig.ConfigDataBase<CFG_PromptInfo>.Get(1211).description));
        }
    }

    private void ToBattle(int useEnergy)
    {
        // Wrapped in an action so it can run right away or later, as the callback that the energy
        // effect item receives.
        Action toBattle = () =>
        {
            C2SStartPVE beginMsg = new C2SStartPVE();
            beginMsg.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
            beginMsg.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
            beginMsg.team = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles;
            SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_StartPVE(beginMsg);

            ApplicationStatusManager.EnterStatus<PVEPlayStatus>(true);
            UIManager.HideUI("WorldMapWindow");
            UIManager.HideUI(this);
        };

        // With no cost, or with the window inactive, there is no effect to play and battle starts
        // right away.
        if (useEnergy <= 0 || !isActiveAndEnabled)
        {
            toBattle();
        }
        else
        {
            useEnergyEffectItem.Show(useEnergy, toBattle);
            ShowUseEnergyEffect(useEnergy);
        }
    }

    public void ShowUseEnergyEffect(int value)
    {
        // Coroutines cannot start on an inactive object, so an inactive window skips the effect.
        if (!isActiveAndEnabled)
            return;
        GetGameObject("tranPlayEffect").SetGameObjectActive(true);
        GetGameObject("txtUseEnergy").SetGameObjectActive(true);
        // A cost of 5 is shown as "-5".
        GetText("txtUseEnergy").SetText((0 - value).ToString());
        StartCoroutine(UseEnergyEffect());
    }

    private IEnumerator UseEnergyEffect()
    {
        // After a 0.5 s hold, the text alpha fades from 1 to 0 over 0.8 s.
        yield return new WaitForSeconds(0.5f);
        const float maxAlphaTime = 0.8f;
        var currTime = 0.00f;
        var percent = 0.00f;
        var color = originUseEnergyTxtColor;
        while (currTime < maxAlphaTime)
        {
            yield return null;
            currTime += Time.deltaTime;
            // Clamping makes the last frame land exactly on percent 1, so alpha ends at 0.
            if (currTime > maxAlphaTime) currTime = maxAlphaTime;
            percent = currTime / maxAlphaTime;
            color.a = 1 - percent;
            GetText("txtUseEnergy").color = color;
        }
        // Hides the text and resets its colour so the next show starts fully opaque.
        HideUseEnergyEffect();
    }

    Color originUseEnergyTxtColor;
    private void HideUseEnergyEffect()
    {
        GetGameObject("txtUseEnergy").SetGameObjectActive(false);
        GetGameObject("tranPlayEffect").SetGameObjectActive(false);
        GetText("txtUseEnergy").color = originUseEnergyTxtColor;
    }

    private void OnUpdateCurrency(PlayerData_Currency before)
    {
        // A null value (as sent from InitView) sets the count directly; otherwise the change from
        // the old energy is animated.
        if (before == null)
        {
            GetText("txtEnergyCount").SetText(SingletonInstance<CurrencyModel>.GetInstance().Currency.energy.ToString());
        }
        else
        {
            UITools.TextEffect_NumChange(GetText("txtEnergyCount"), before.energy, SingletonInstance<CurrencyModel>.GetInstance().Currency.energy);
        }
        // The recovery button is hidden while energy is full.
        GetGameObject("btnEnergyRecovery").SetGameObjectActive(!SingletonInstance<CurrencyModel>.GetInstance().IsEnergyFull);
    }

    /// <summary>
    /// click to show "energyRecoveryWindow"
    /// </summary>
    private void ShowEnergyRecovery()
    {
        UIManager.OpenUIWindow<EnergyRecoveryWindow>();
    }

    private void Back()
    {
        bool isShowWarnPage = false;
        // Leaving asks for confirmation only on reward levels whose state is at least 1.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsRewardLevel && SingletonInstance<RewardLevelModel>.GetInstance().GetLevelState(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId) >= 1)
        {
            isShowWarnPage = true;
        }

        if (isShowWarnPage)
        {
            // The action given after the null argument is the one that closes the window; the
            // other choice leaves it open.
            var warnDt = new UIData_WarnPage("提示", "是否放弃本次进入奖励关卡的机会？", null, ()=>
            {
                Close();
            }, "取消", "确认");
            SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(warnDt);
        }
        else
        {
            Close();
        }
    }

    private void Close()
    {
        // The window is hidden only after the close animation, then the caller's onClose runs if
        // UI data was given.
        UITools.PopUIVIew_Close(transform, ()=>
        {
            UIManager.HideUI(this);
            if (myUIData != null)
            {
                myUIData.onClose?.Invoke();
            }
        });
    }
}
