/*
 * Runs the team-selection screen shown before an extra level starts. On open it raises the shared
 * render-use counter and subscribes to currency, team-slot and ad-entry events. It then fills the
 * player's team slots, using the single or double layout chosen by GamePlayCenter.NoNpc, and a
 * scrolling grid of selectable marbles, three per row. Clicks on grid marbles or team slots are
 * forwarded to ExtralLevelPrepareCtrl, and slot changes come back through the model's onSetTeamPos
 * event. Starting needs a full team and requests an ad; the onAdEnterLevel event then runs
 * ToBattle. OnHide reverses the subscriptions, the model usage and the render count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class ExtraLevelPrepareWindow : UIWindowBase
{
    /// <summary>
    /// Every row object passed to InitMarbleItem, added only once, so OnHide can call ClearModelUse
    /// on each of its marble slots before the list is emptied.
    /// </summary>
    List<UIItemSelectMarbleArray> needClearModelItems = new List<UIItemSelectMarbleArray>();
    List<int> showNewMarbles = new List<int>();
    private UIWarpContent warpMarble;
    private UIItemMarbleTeam[] selfTeam_single;
    private UIItemMarbleTeam[] selfTeam_double;
    public UIItemMarbleTeam[] otherTeam;
    /// <summary>
    /// Marbles per grid row. InitMarbleItem indexes marbleItems[0..eachLineCount-1], so each row
    /// prefab must have at least this many slots.
    /// </summary>
    private int eachLineCount = 3;
    /// <summary>
    /// Maps a flat marble index (row * eachLineCount + column) to the slot that last displayed it;
    /// a rebuilt row overwrites the entry.
    /// </summary>
    Dictionary<int, UIItemSelectMarble_Rect> itemDic = new Dictionary<int, UIItemSelectMarble_Rect>();
    /// <summary>
    /// Sorted marble ids from BooksCtrl; the position in this list is the flat grid index used by
    /// ClickMarble and InitMarbleItem.
    /// </summary>
    List<int> totalMarbles = new List<int>();
    private UIItemUseEnergyEffect useEnergyEffectItem;

    private UIData_PrepareGame myUIData;

    public UIItemSelectMarble_Rect firstItem;

    private Color originUseEnergyTxtColor;

    /// <summary>
    /// Both layouts are cached in InitUIField; this picks the one currently in use from NoNpc, so
    /// every self-team access follows the same flag.
    /// </summary>
    private UIItemMarbleTeam[] selfTeam
    {
        get
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
            {
                return selfTeam_single;
            }
            else
            {
                return selfTeam_double;
            }
        }
    }

    /// <summary>
    /// The render counter raised here is lowered by one in OnHide, so the two calls must stay
    /// paired. Events are hooked before the view is built.
    /// </summary>
    public override void OnOpen()
    {
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(transform, null, true);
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
    /// Clears only the self-team layout selected by NoNpc at hide time, but always clears the
    /// opponent slots and every tracked grid row.
    /// </summary>
    private void ClearAllModelUse()
    {
        for (int i = 0; i < selfTeam.Length; i++)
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

    #region UI

    /// <summary>
    /// Runs once, from OnInit, to cache components by name. The text colour captured here is the
    /// value the energy fade restores afterwards.
    /// </summary>
    private void InitUIField()
    {
        warpMarble = GetRectTransform("warpMarble").GetComponent<UIWarpContent>();
        selfTeam_single = GetRectTransform("tranSelfTeam_2").GetComponentsInChildren<UIItemMarbleTeam>();
        selfTeam_double = GetRectTransform("tranSelfTeam").GetComponentsInChildren<UIItemMarbleTeam>();
        otherTeam = GetRectTransform("tranOtherTeam").GetComponentsInChildren<UIItemMarbleTeam>();

        GetButton("btnStartGame").ResetBtnEventAndSound(StartGame);
        GetButton("btnBack").ResetBtnEventAndSound(Back);

        useEnergyEffectItem = GetGameObject("UseEnergyEffect").GetComponent<UIItemUseEnergyEffect>();

        originUseEnergyTxtColor = GetText("txtUseEnergy").color;
    }

    #endregion

    #region 数据管理

    /// <summary>
    /// myUIData is null both when no data was passed and when the data is not a UIData_PrepareGame;
    /// Back checks for that null.
    /// </summary>
    private void InitData()
    {
        if (uiData == null)
        {
            myUIData = null;
        }
        else
        {
            myUIData = uiData as UIData_PrepareGame;
        }
        showNewMarbles.Clear();
    }

    private void RegisteredEvent()
    {
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate += OnUpdateCurrency;
        SingletonInstance<ExtralLevelPrepareModel>.GetInstance().onSetTeamPos += OnSetTeamPos;
        SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().onMarbleSelected += OnMarbleSelected;
        SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().onAdEnterLevel += ToBattle;
    }

    private void UnregisteredEvent()
    {
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate -= OnUpdateCurrency;
        SingletonInstance<ExtralLevelPrepareModel>.GetInstance().onSetTeamPos -= OnSetTeamPos;
        SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().onMarbleSelected -= OnMarbleSelected;
        SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().onAdEnterLevel -= ToBattle;
    }

    #endregion

    /// <summary>
    /// The cost shown is the config's main-line energy cost. Passing null to OnUpdateCurrency
    /// writes the energy count directly, without the change animation.
    /// </summary>
    private void InitView()
    {
        GetText("txtEnergyUse").SetText(SingletonInstance<AppCenter>.GetInstance().config.energyCost_mainLine.ToString());
        InitTeam();
        InitMarbleBag();
        InitLevelGoal();
        
        OnUpdateCurrency(null);
        
        HideUseEnergyEffect();
    }

    /// <summary>
    /// Exactly one team container is active. The opponent slots are filled only when an NPC is
    /// present.
    /// </summary>
    private void InitTeam()
    {
        GetGameObject("tranDoubleTeam").SetGameObjectActive(!SingletonInstance<GamePlayCenter>.GetInstance().NoNpc);
        GetGameObject("tranSingleTeam").SetGameObjectActive(SingletonInstance<GamePlayCenter>.GetInstance().NoNpc);

        ShowTeamDetail(selfTeam, SingletonInstance<ExtralLevelPrepareModel>.GetInstance().TeamDetail, true);
        var tmp = SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles.ToArray();

        if (!SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
        {
            ShowTeamDetail(otherTeam, tmp, false);
        }
    }

    /// <summary>
    /// Shows one marble per slot and hides slots beyond data.Length. Self slots get a click handler
    /// that removes that position. Opponent levels are read from OtherPlayerMarblesLevel[i], which
    /// must be at least as long as data. team[0] is read afterwards, so team needs at least one
    /// slot.
    /// </summary>
    private void ShowTeamDetail(UIItemMarbleTeam[] team, int[] data, bool isSelf)
    {
        for (int i = 0; i < team.Length; i++)
        {
            team[i].SetGameObjectActive(i < data.Length);
            if (i < data.Length)
            {
                team[i].ShowMarble(data[i]);
                if (isSelf)
                {
                    var marbleData = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(data[i]);
                    if (marbleData != null)
                    {
                        team[i].SetLevel(marbleData.level);
                    }
                    // Copies the loop index so each slot's click closure keeps its own position
                    // instead of sharing the loop variable.
                    var index = i;
                    team[i].btnThis.ResetBtnEventAndSound(() =>
                    {
                        RemoveFromTeam(index);
                    });
                }
                else
                {
                    team[i].SetLevel(SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarblesLevel[i]);
                }
                
            }
        }

        // Shifts the slot container by the number of empty slots out of five. In the single layout
        // x = (5 - count) * 62.5, so 3 marbles give 125. In the double layout y = (5 - count) *
        // -30, so 3 marbles give -60.
        if (SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
        {
            var team_pos = team[0].transform.parent.transform as RectTransform;
            var oldPos2 = team_pos.localPosition;
            team_pos.anchoredPosition3D = new Vector3((5 - data.Length) * 62.5f, oldPos2.y, 0);
        }
        else
        {
            var team_pos = team[0].transform.parent.transform as RectTransform;
            var oldPos2 = team_pos.localPosition;
            team_pos.anchoredPosition3D = new Vector3(oldPos2.x, (5 - data.Length) * -30 , 0);
        }
    }

    private void RemoveFromTeam(int pos)
    {
        SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().DeselectPos(pos);
    }

    /// <summary>
    /// Rebuilds the virtual list from scratch: it stops scrolling, resets content to the top and
    /// clears firstItem so the row-0 callback sets it again. The row count is the ceiling of count
    /// / 3, so 7 marbles give 2 rows plus 1 = 3, and 0 marbles give 0.
    /// </summary>
    private void InitMarbleBag()
    {
        firstItem = null;
        totalMarbles = SingletonInstance<BooksCtrl>.GetInstance().GetSortMarbles_Select();
        itemDic.Clear();
        warpMarble.arrangement = UIWarpContent.Arrangement.Vertical;
        warpMarble.scrollRect = GetScrollRect("scrollMarble");
        warpMarble.content = GetRectTransform("tranScrollContent");
        warpMarble.cellHeight = 373;
        warpMarble.cellHeightSpace = 10;
        warpMarble.scrollRect.StopMovement();
        warpMarble.content.anchoredPosition3D = Vector2.zero;
        warpMarble.goItemPrefabName = "UIItemSelectMarbleArray";
        warpMarble.onInitializeItem = InitMarbleItem;
        warpMarble.viewCount = 4;
        int lineConut = totalMarbles.Count / eachLineCount;
        if ((totalMarbles.Count % eachLineCount) > 0)
        {
            lineConut++;
        }
        warpMarble.Init(lineConut);
        // The scroll slider is shown and linked to the scroll view only when the content is taller
        // than the visible viewport.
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
    /// Returns null for an index past the end of totalMarbles; a negative index is not guarded.
    /// </summary>
    private PlayerData_Books_MarbleDetail GetMarbleByIndex(int index)
    {
        if (totalMarbles.Count > index)
        {
            return SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(totalMarbles[index]);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns 0 when the id is absent, the same result as a match at position 0, so a caller
    /// cannot tell the two apart.
    /// </summary>
    private int GetMarbleIndexById(int id)
    {
        for (int i = 0; i < totalMarbles.Count; i++)
        {
            if (totalMarbles[i] == id)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Called for each visible row with its row index. Slot i shows marble dataIndex * 3 + i, so
    /// row 2, column 1 is marble 7. Slots past the end of the list are hidden, and the slot showing
    /// marble 0 becomes firstItem.
    /// </summary>
    private void InitMarbleItem(GameObject go, int dataIndex)
    {
        var item = go.GetComponent<UIItemSelectMarbleArray>();
        if (item != null)
        {
            if (!needClearModelItems.Contains(item))
            {
                needClearModelItems.Add(item);
            }
            for (int i = 0; i < eachLineCount; i++)
            {
                var realIndex = dataIndex * eachLineCount + i;
                if (realIndex == 0)
                {
                    firstItem = item.marbleItems[i];
                }
                item.marbleItems[i].SetGameObjectActive(realIndex < totalMarbles.Count);
                if (realIndex < totalMarbles.Count)
                {
                    item.marbleItems[i].ShowMarble(totalMarbles[realIndex]);
                    // realIndex is declared inside the loop body, so each closure captures its own
                    // value.
                    item.marbleItems[i].btnThis.ResetBtnEventAndSound(() => { ClickMarble(realIndex); });
                    if (itemDic.ContainsKey(realIndex))
                    {
                        itemDic[realIndex] = item.marbleItems[i];
                    }
                    else
                    {
                        itemDic.Add(realIndex, item.marbleItems[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The "tranNotice" hint stays visible until the model reports a full team.
    /// </summary>
    private void ShowStartButton()
    {
        GetGameObject("tranNotice").SetGameObjectActive(!SingletonInstance<ExtralLevelPrepareModel>.GetInstance().IsTeamFull());
    }

    /// <summary>
    /// Sends the marble id, not the grid index, to the controller; indexes past the list are
    /// ignored.
    /// </summary>
    private void ClickMarble(int index)
    {
        if (index >= totalMarbles.Count)
        {
            return;
        }
        SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().SelectMarbleToPos(totalMarbles[index]);
    }

    /// <summary>
    /// pos indexes the active self-team layout. The level is shown only when BooksModel has a
    /// detail for the marble, and then the notice is refreshed.
    /// </summary>
    private void OnSetTeamPos(int marbleId, int pos)    
    {
        selfTeam[pos].ShowMarble(marbleId);
        var marbleData = SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId);
        if (marbleData != null)
        {
            selfTeam[pos].SetLevel(marbleData.level);
        }
        ShowStartButton();
    }

    private void OnMarbleSelected(int marbleId)
    {
        
    }
    
    /// <summary>
    /// A ScrollRect's vertical value is 1 at the top, so the slider gets 1 - y and reads 0 at the
    /// top. SetValueWithoutNotify keeps the slider from raising its own change event.
    /// </summary>
    private void OnScrollValueChage(Vector2 value)
    {
        GetSlider("sliderMarble").SetValueWithoutNotify(1 - value.y);
    }

    private void InitLevelGoal()
    {
        GetText("txtLevelGoal").SetText(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.targetDesc2);
    }

    /// <summary>
    /// With a full team it requests an ExtraLevel_Enter ad, and the battle starts later when
    /// onAdEnterLevel fires. Otherwise it shows prompt entry 1211.
    /// </summary>
    private void StartGame()
    {
        if (SingletonInstance<ExtralLevelPrepareModel>.GetInstance().IsTeamFull())
        {
            SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.ExtraLevel_Enter);
        }
        else
        {
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SuperConfig.ConfigDataBase<CFG_PromptInfo>.Get(1211).description));

        }
    }

    /// <summary>
    /// The team must be copied into GamePlayCenter first, because the request's team field is read
    /// back from SelfPlayerMarbles. The request is marked as an extra level before the play status
    /// is entered and both windows are hidden.
    /// </summary>
    private void ToBattle()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(SingletonInstance<ExtralLevelPrepareModel>.GetInstance().TeamDetail);

        C2SStartPVE c2S = new C2SStartPVE();
        c2S.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
        c2S.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
        c2S.team = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles;
        c2S.isExtra = true;

        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_StartPVE(c2S);
        ApplicationStatusManager.EnterStatus<PVEPlayStatus>(true);
        UIManager.HideUI("WorldMapWindow");
        UIManager.HideUI(this);
    }

    /// <summary>
    /// Does nothing while the window is inactive, since a coroutine can only be started on an
    /// active object. value is not read.
    /// </summary>
    public void ShowUseEnergyEffect(int value)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        GetGameObject("tranPlayEffect").SetGameObjectActive(true);
        GetGameObject("txtUseEnergy").SetGameObjectActive(true);
        StartCoroutine(UseEnergyEffect());
    }

    /// <summary>
    /// After 0.5 s the text alpha falls linearly from 1 to 0 over 0.8 s; at 0.4 s it is 0.5. The
    /// clamp makes the last frame land exactly on 0 before the reset.
    /// </summary>
    private IEnumerator UseEnergyEffect()
    {
        yield return new WaitForSeconds(0.5f);
        var currTime = 0f;
        var maxAlphaTime = 0.8f;
        var alphaValue = 0f;
        var color = originUseEnergyTxtColor;
        while (currTime < maxAlphaTime)
        {
            yield return 0;
            currTime += Time.deltaTime;
            if (currTime > maxAlphaTime)
            {
                currTime = maxAlphaTime;
            }
            alphaValue = currTime / maxAlphaTime;
            color.a = 1 - alphaValue;
            GetText("txtUseEnergy").color = color;
        }

        HideUseEnergyEffect();
    }

    /// <summary>
    /// Restores the original text colour so the next fade starts from full opacity.
    /// </summary>
    private void HideUseEnergyEffect()
    {
        GetGameObject("txtUseEnergy").SetGameObjectActive(false);
        GetText("txtUseEnergy").color = originUseEnergyTxtColor;
        GetGameObject("tranPlayEffect").SetGameObjectActive(false);
    }

    /// <summary>
    /// A null previous value means "set directly"; otherwise the count animates from the old energy
    /// value to the current one.
    /// </summary>
    private void OnUpdateCurrency(PlayerData_Currency before)
    {
        if (before == null)
        {
            GetText("txtEnergyCount").SetText(SingletonInstance<CurrencyModel>.GetInstance().Currency.energy.ToString());
        }
        else
        {
            var after = SingletonInstance<CurrencyModel>.GetInstance().Currency;
            UITools.TextEffect_NumChange(GetText("txtEnergyCount"), before.energy, after.energy);
        }
    }

    /// <summary>
    /// 界面返回
    /// </summary>
    private void Back()
    {
        // Hiding and the caller's onClose run only after the close pop animation finishes.
        UITools.PopUIVIew_Close(transform, () =>
        {
            UIManager.HideUI(this);
            if (myUIData != null)
            {
                myUIData.onClose?.Invoke();
            }
        });
    }
}
