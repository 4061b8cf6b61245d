/*
 * Drives the world map screen: choosing a chapter (a zone from CFG_RegionMap), laying out its
 * level buttons, and routing a tapped level to the right preparation window. OnInit binds widgets
 * once. Each OnOpen subscribes to RewardLevelCtrl events, reads the current and highest selectable
 * zone, and rebuilds the map; OnHide unsubscribes and stops coroutines. A rebuild moves the map
 * with a tween whose completion plays any unread chapter story and then CheckGuide. Branch levels
 * under cooldown are tracked and updated on each onCountDown tick, and a cooldown panel tied to
 * currLevelId has an ad button that asks RewardLevelCtrl to begin that level.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapWindow : UIWindowBase
{
    /// <summary>
    /// Maps level id to map item for branch levels whose cooldown is running. It is kept in step
    /// with needCDRewardLevelKey, which UpdateRewardCD walks by index so entries can be removed
    /// mid-loop.
    /// </summary>
    private Dictionary<int, UIItemLevelMap> needCDRewardLevelItem = new Dictionary<int, UIItemLevelMap>();
    private List<int> needCDRewardLevelKey = new List<int>();

    /// <summary>
    /// Pool of level buttons. It is filled from tranLevelMap's children in OnInit and grown with
    /// clones when a zone has more levels. It never shrinks, so surplus items are only hidden.
    /// </summary>
    public List<UIItemLevelMap> levelMaps;

    private UIItemRedPoint redPoint_newChapter;

    /// <summary>
    /// Index into CFG_RegionMap.All for the zone on show. CurrZoneMapData indexes with it, so it
    /// must stay between 0 and maxZoneMapIndex - 1.
    /// </summary>
    private int currZoneMapIndex;
    /// <summary>
    /// Count of configured zones, used as an exclusive upper bound.
    /// </summary>
    private int maxZoneMapIndex;
    /// <summary>
    /// Index of the zone that holds the last unlocked level; paging forward stops here.
    /// </summary>
    private int maxCanSelectZoneMapIndex;

    /// <summary>
    /// Set only while guide 101 is not completed, to the first level item of the shown zone.
    /// </summary>
    public UIItemLevelMap firstMapItem;
    /// <summary>
    /// Cleared on every map rebuild and set to the item for level 10109 while guide 401 is pending.
    /// CheckGuide shows guide 401 only when this is not null.
    /// </summary>
    public UIItemLevelMap rewardMapItem;

    /// <summary>
    /// Level whose cooldown panel ShowNeedCD last opened. The ad button and OnCDCountDown act on
    /// this level and on currDetail.
    /// </summary>
    private int currLevelId;
    private PlayerData_RewardLevel_Detail currDetail;

    public override void OnOpen()
    {
        // Events are subscribed before the view is built, so countdown ticks and ad results
        // arriving after opening reach the items InitLevelMap records.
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
        // Stops the CDEffect loop, which has no other way to end.
        StopAllCoroutines();
    }

    public override void OnRefresh()
    {

    }

    public override System.Collections.IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override System.Collections.IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    private void InitUIField()
    {
        // Every UIItemLevelMap already under tranLevelMap becomes the starting pool.
        levelMaps = new List<UIItemLevelMap>(GetRectTransform("tranLevelMap").GetComponentsInChildren<UIItemLevelMap>());
        redPoint_newChapter = GetGameObject("redPoint_newChanpter").GetComponent<UIItemRedPoint>();
        GetButton("btnHelp").ResetBtnEventAndSound(Help);
        GetButton("btnAdEnter").ResetBtnEventAndSound(AdBeginRewardLevel);
        GetButton("btnHideNeedCD").ResetBtnEventAndSound(HideNeedCD);
        // Chapter paging goes through ChangeZoneMapIndex, which clamps the index and refreshes the
        // view.
        GetButton("btnNextChapter").ResetBtnEventAndSound(() => ChangeZoneMapIndex(1));
        GetButton("btnLastChapter").ResetBtnEventAndSound(() => ChangeZoneMapIndex(-1));

        GetGameObject("tranTemp").SetGameObjectActive(false);
    }

    private void InitData()
    {
        
    }

    private void RegisteredEvent()
    {
        RewardLevelCtrl.GetInstance().onCountDown += UpdateRewardCD;
        RewardLevelCtrl.GetInstance().onAdBeginRewardLevel += OnAdBeginRewardLevel;
    }

    private void UnregisteredEvent()
    {
        RewardLevelCtrl.GetInstance().onCountDown -= UpdateRewardCD;
        RewardLevelCtrl.GetInstance().onAdBeginRewardLevel -= OnAdBeginRewardLevel;
    }

    private void InitView()
    {
        HidePlayEffect();
        InitZoneSelect();
        InitLevelMap();
        // Closes the cooldown panel on every open and drops any OnCDCountDown handler added by an
        // earlier ShowNeedCD.
        HideNeedCD();
    }

    /// <summary>
    /// Checks the one-time guides in a fixed order, handles only the first one still pending, and
    /// returns true for it. With onlyGetResult it returns the answer without showing anything.
    /// Guide 401 counts as pending once level 10109 of the first zone is unlocked, but it is shown
    /// only when that level's item was found in the current map. The third check reads the second
    /// configured zone, so it needs at least two CFG_RegionMap entries whenever it is reached.
    /// </summary>
    public bool CheckGuide(bool onlyGetResult = false)
    {
        //主页引导
        if (!GuideModel.GetInstance().Guide.oneTimeGuide.Contains(101))
        {
            if (!onlyGetResult)
                GuideCtrl.GetInstance().ShowGuide(101);
            return true;
        }
        //解锁宝石引导
        if (!GuideModel.GetInstance().Guide.oneTimeGuide.Contains(401)
            && LevelModel.GetInstance().IsLevelUnlock(SuperConfig.ConfigDataBase<CFG_RegionMap>.All[0].id, 10109))
        {
            if (!onlyGetResult && rewardMapItem != null)
                GuideCtrl.GetInstance().ShowGuide(401);
            return true;
        }
        //解锁第二章引导
        if (!GuideModel.GetInstance().Guide.oneTimeGuide.Contains(501)
            && LevelModel.GetInstance().IsZoneUnlock(SuperConfig.ConfigDataBase<CFG_RegionMap>.All[1].id))
        {
            if (!onlyGetResult)
                GuideCtrl.GetInstance().ShowGuide(501);
            return true;
        }

        return false;
    }

    private void Help()
    {
        UIManager.OpenUIWindow<HelpInfoWindow>(new UIData_HelpInfo()
        {
            id = 111
        });
    }

    #region Zone Select

    private CFG_RegionMap CurrZoneMapData => SuperConfig.ConfigDataBase<CFG_RegionMap>.All[currZoneMapIndex];

    private void InitZoneSelect()
    {
        // Starts on the zone the preparation model currently holds, which is not necessarily the
        // highest unlocked one.
        currZoneMapIndex = PrepareGameModel.GetInstance().GetZoneIndex(PrepareGameModel.GetInstance().CurrZoneId);
        maxZoneMapIndex = SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count;
        int lastUnlockLevelId = LevelModel.GetInstance().LastUnlockLevelOrLast();
        // LastUnlockLevelOrLast gives a level id, which is mapped to its zone and then to that
        // zone's index.
        maxCanSelectZoneMapIndex = PrepareGameModel.GetInstance().GetZoneIndex(LevelModel.GetInstance().GetZoneIdByLevelId(lastUnlockLevelId));

        UpdateZoneSelectInfo();
    }

    /// <summary>
    /// Moves the chapter index by value (+1 or -1 from the arrow buttons) and clamps it. Only an
    /// in-range move selects the zone and rebuilds the view. A clamped move only restores the
    /// index, with a notice at the last zone or at the furthest unlocked one. Example: with 3
    /// zones, maxCanSelectZoneMapIndex 1 and current index 1, pressing next gives 2, which is below
    /// 3 but above 1. The index is set back to 1 and the next-chapter notice appears.
    /// </summary>
    private void ChangeZoneMapIndex(int value)
    {
        currZoneMapIndex += value;
        //小于零 返回第一章
        if (currZoneMapIndex < 0)
        {
            currZoneMapIndex = 0;
        }
        //大于最大值 最终章
        else if (currZoneMapIndex >= maxZoneMapIndex)
        {
            currZoneMapIndex = maxZoneMapIndex - 1;
            NoticeCtrl.GetInstance().BeginNotice(new UIData_Notice("当前已经是最后一章"));
        }
        //大于最大可选 提示通关最后一关
        else if (currZoneMapIndex > maxCanSelectZoneMapIndex)
        {
            currZoneMapIndex = maxCanSelectZoneMapIndex;
            NoticeCtrl.GetInstance().BeginNotice(new UIData_Notice("通关本章主线关卡开启下一章"));
        }
        else
        {
            // Opening the zone flagged as the new chapter clears that flag through RedPointCtrl.
            if (CurrZoneMapData.id == RedPointModel.GetInstance().NewChapter)
            {
                RedPointCtrl.GetInstance().NoticeNewChapter();
            }
            PrepareGameCtrl.GetInstance().SelectZone(CurrZoneMapData.id);
            UpdateZoneSelectInfo();
            InitLevelMap();
        }
    }

    private void UpdateZoneSelectInfo()
    {
        // The new-chapter badge shows whenever NewChapter is nonzero, whichever zone is on screen.
        redPoint_newChapter.SetNotice(RedPointModel.GetInstance().NewChapter != 0);
        //更新区域按扭
        GetGameObject("btnLastChapter").SetGameObjectActive(currZoneMapIndex != 0);
        GetGameObject("btnNextChapter").SetGameObjectActive(currZoneMapIndex < maxZoneMapIndex);
        GetGameObject("tranNextChapterGray").SetGameObjectActive(currZoneMapIndex >= maxCanSelectZoneMapIndex);//下一张不可选时为灰
        GetText("txtChapterName").SetText(CurrZoneMapData.name);
        // Chapter numbers are shown 1-based, so index 0 displays as chapter 1.
        GetText("txtChapterIndex").SetText(string.Format("第{0}章", currZoneMapIndex + 1));

    }

    #endregion

    #region ZoneMap

    /// <summary>
    /// Rebuilds the level buttons for the current zone. It starts the map tween, clears cooldown
    /// tracking, grows the pool if needed, configures each item, and finally fills in cooldown text
    /// from RewardLevelCtrl's elapsed seconds. Example: 12 levels with 10 pooled items clones 2
    /// more; with 8 levels the last 2 items are hidden.
    /// </summary>
    private void InitLevelMap()
    {
        // Reset so a guide target from a previous zone is not kept.
        rewardMapItem = null;
        DoZoneMapPos();
        InitNeedCDRewardLevel();
        var levelIds = LevelModel.GetInstance().GetTotalLevel(CurrZoneMapData.id);
        int cg = levelIds.Count - levelMaps.Count;
        if(cg > 0)
        {
            for(int i=0;i<cg;i++)
            {
                // Each missing item is cloned from the RegionLevelItem resource and placed under
                // tranLevelMap.
                var clone = Object.Instantiate(ResourceManager.Load<UIItemLevelMap>("RegionLevelItem"));
                if (clone != null)
                {
                    clone.transform.ResetTransform(GetRectTransform("tranLevelMap"));
                    levelMaps.Add(clone);
                }
            }
        }
        List<int> show = LevelModel.GetInstance().GetShowLevel(CurrZoneMapData.id);
        for (int i=0;i<levelMaps.Count;i++)
        {
            // Items beyond the level count are hidden. For the rest, the show list from
            // GetShowLevel then decides visibility.
            levelMaps[i].SetGameObjectActive(i < levelIds.Count);
            if (i < levelIds.Count)
            {
                var levelData = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(levelIds[i]);
                var showName = levelData.name;
                // Copied into a local declared inside the loop, so each button's closure keeps its
                // own level id.
                int levelId = levelData.id;

                levelMaps[i].transform.localPosition = levelData.position;
                levelMaps[i].SetGameObjectActive(show.Contains(levelId));

                if (show.Contains(levelId))
                {
                    if (i == 0 && !GuideModel.GetInstance().Guide.oneTimeGuide.Contains(101))
                    {
                        firstMapItem = levelMaps[i];
                    }
                    if (levelIds[i] == 10109 && !GuideModel.GetInstance().Guide.oneTimeGuide.Contains(401))
                    {
                        rewardMapItem = levelMaps[i];
                    }

                    // Branch levels get the second background set and never show as passed. They
                    // show a timer when their state is 1 or higher, and they are tracked for
                    // countdown while currCDSec is positive.
                    var isReward = LevelModel.GetInstance().IsBranchLevel(CurrZoneMapData.id, levelId);
                    levelMaps[i].SetName(showName);

                    if (isReward)
                    {
                        levelMaps[i].SetLevelBg("D_worldMap_levelBg_2");
                        levelMaps[i].SetNameBg("D_worldMap_nameBg_2");
                        levelMaps[i].SetIsPassed(false);
                        levelMaps[i].SetShowTime(RewardLevelModel.GetInstance().GetLevelState(levelId) >= 1);
                        if (RewardLevelModel.GetInstance().GetLevelDetail(levelId).currCDSec > 0)
                        {
                            AddnNeedCDRewardLevel(levelId, levelMaps[i]);
                        }
                    }
                    else
                    {
                        levelMaps[i].SetLevelBg("D_worldMap_levelBg_1");
                        levelMaps[i].SetNameBg("D_worldMap_nameBg_1");
                        levelMaps[i].SetIsPassed(LevelModel.GetInstance().IsLevelPass(CurrZoneMapData.id, levelId));
                        levelMaps[i].SetShowTime(false);
                    }

                    levelMaps[i].SetLevelIcon(levelData.sprite);
                    levelMaps[i].btnThis.ResetBtnEventAndSound(() => SelectLevel(levelId));
                }
            }
        }
        // Fills the countdown text right away instead of waiting for the next onCountDown tick.
        UpdateRewardCD(RewardLevelCtrl.GetInstance().goneCDSec);
    }

    private void InitNeedCDRewardLevel()
    {
        needCDRewardLevelItem.Clear();
        needCDRewardLevelKey.Clear();
    }

    /// <summary>
    /// Adds or replaces the tracked item for a level and keeps the key list free of duplicates.
    /// </summary>
    private void AddnNeedCDRewardLevel(int levelId,UIItemLevelMap item)
    {
        if (!needCDRewardLevelKey.Contains(levelId))
        {
            needCDRewardLevelKey.Add(levelId);
        }
        if(needCDRewardLevelItem.ContainsKey(levelId))
        {
            needCDRewardLevelItem[levelId] = item;
        }
        else
        {
            needCDRewardLevelItem.Add(levelId, item);
        }
    }

    /// <summary>
    /// Remaining cooldown is the level's currCDSec minus the seconds RewardLevelCtrl reports as
    /// gone. Example: currCDSec 60 and goneSec 45 show 15. At goneSec 60 the result is 0, which
    /// removes the level from tracking and hides its timer.
    /// </summary>
    private void UpdateRewardCD(int goneSec)
    {
        for (int i = 0; i < needCDRewardLevelKey.Count; i++)
        {
            var levelId = needCDRewardLevelKey[i];
            int needCD = RewardLevelModel.GetInstance().GetLevelDetail(levelId).currCDSec - goneSec;
            if (needCD <= 0)
            {
                needCDRewardLevelKey.RemoveAt(i);
                needCDRewardLevelItem[levelId].SetShowTime(false);
                needCDRewardLevelItem.Remove(levelId);
                // Steps back so the entry that RemoveAt moved into slot i is not skipped.
                i--;
            }
            else
            {
                needCDRewardLevelItem[levelId].SetCountDown(needCD);
            }
        }
      

    }

    /// <summary>
    /// Runs after each map move. An unread chapter story plays first and CheckGuide follows in its
    /// callback; otherwise the guide check runs at once.
    /// </summary>
    private void CheckChapterStory()
    {
        if(CurrZoneMapData.StoryID != null && !StoryModel.GetInstance().IsAlreadRead(CurrZoneMapData.StoryID.id))
        {
            StoryCtrl.GetInstance().StartStory(CurrZoneMapData.StoryID.id,()=> CheckGuide());
        }
        else
        {
            CheckGuide();
        }
    }

    /// <summary>
    /// 调整关卡地图位置
    /// </summary>
    private void DoZoneMapPos()
    {
        // The play effect covers the 0.5 second move to the zone's configured position. On
        // completion it is hidden and the story and guide check start.
        ShowPlayEffect();
        GetRectTransform("tranMap").DOLocalMove(CurrZoneMapData.postion, 0.5f).onComplete = () =>
        {
            HidePlayEffect();
            CheckChapterStory();
        };
    }

    #endregion

    #region Level

    /// <summary>
    /// Taps on locked levels are ignored. Branch levels route on reward state: 0 enters, 1 opens
    /// the cooldown panel, and any other state shows a wait warning. Main levels not yet passed
    /// play their opening story first, if one is configured, and enter from its callback.
    /// </summary>
    public void SelectLevel(int levelId)
    {
        if (LevelModel.GetInstance().IsLevelUnlock(CurrZoneMapData.id, levelId))
        {
            if (LevelModel.GetInstance().IsBranchLevel(CurrZoneMapData.id, levelId))
            {
                int state = RewardLevelModel.GetInstance().GetLevelState(levelId);
                if (state == 0)
                {
                    EnterLevel(levelId);
                }
                else if (state == 1)
                {
                    ShowNeedCD(levelId);
                }
                else
                {
                    WarnPageCtrl.GetInstance().BeginWarnPage(new UIData_WarnPage("提示", string.Format("要等时间清零后才可以开始挑战")));
                }
            }
            else
            {
                var levelData = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(levelId);
                if (!LevelModel.GetInstance().IsLevelPass(CurrZoneMapData.id, levelId) && levelData.StoryIDStart != null)
                {
                    StoryCtrl.GetInstance().StartStory(levelData.StoryIDStart.id, () => EnterLevel(levelId));
                }
                else
                    EnterLevel(levelId);
            }
        }
    }

    /// <summary>
    /// Stores the level and its detail for OnCDCountDown and the ad button, shows the panel, fills
    /// it immediately, then follows each countdown tick.
    /// </summary>
    private void ShowNeedCD(int levelId)
    {
        currLevelId = levelId;
        currDetail = RewardLevelModel.GetInstance().GetLevelDetail(currLevelId);

        GetGameObject("tranNeedCD").SetGameObjectActive(true);
        OnCDCountDown(RewardLevelCtrl.GetInstance().goneCDSec);
        RewardLevelCtrl.GetInstance().onCountDown += OnCDCountDown;
        // StartCoroutine cannot run on an inactive object, so the sweep effect starts only when
        // this window is active.
        if (isActiveAndEnabled)
        {
            StartCoroutine(CDEffect());
        }
    }

    private void HideNeedCD()
    {
        GetGameObject("tranNeedCD").SetGameObjectActive(false);
        RewardLevelCtrl.GetInstance().onCountDown -= OnCDCountDown;
    }

    /// <summary>
    /// Endless sweep effect. Every 3 seconds the marker travels between x = -340 and 340 while
    /// turning 1080 degrees, which is three turns. Then the direction and rotation reverse and the
    /// timer restarts, so only StopAllCoroutines ends it. Example: halfway through a forward pass,
    /// v is 0.5, placing the marker at x 0 with z rotation -540.
    /// </summary>
    System.Collections.IEnumerator CDEffect()
    {
        var tran = GetRectTransform("tranCDEffect");
        var pos = new Vector3(-340, 28, 0);
        tran.anchoredPosition3D = pos;
        var euler = Vector3.zero;
        tran.localEulerAngles = euler;
        //顺逆时针
        bool isRotate = true;
        float currTime = 0;
        float maxTime = 3;
        float v = 0;
        while (currTime < maxTime)
        {
            yield return 0;
            currTime += Time.deltaTime;
            v = currTime / maxTime;

            // Clamps the last frame of a pass so a large deltaTime cannot overshoot the end
            // position.
            if (v > 1)
                v = 1;

            if (isRotate)
            {
                euler.z = -1080 * v;
                pos.x = -340 + v * 680;
            }
            else
            {
                euler.z = 1080 * v;
                pos.x = 340 - v * 680;
            }

            tran.anchoredPosition3D = pos;
            tran.localEulerAngles = euler;

            if (currTime >= maxTime)
            {
                isRotate = !isRotate;
                currTime = 0f;
            }
        }
    }

    /// <summary>
    /// The fill shows the elapsed part of the cooldown: remaining is currCDSec minus value, and
    /// fill is 1 minus remaining divided by highestCDSec. Example: currCDSec 120, highestCDSec 300
    /// and value 30 give 90 seconds left and fill 0.7. A value of 0 closes the panel.
    /// </summary>
    private void OnCDCountDown(int value)
    {
        int needCD = currDetail.currCDSec - value;
        GetImage("imgCDProgress").fillAmount = 1 - (float)needCD / currDetail.highestCDSec;
        GetText("txtCDProgress").SetText(UITools.SecondToStr(needCD));

        if (value == 0)
        {
            HideNeedCD();
        }
    }

    /// <summary>
    /// Asks RewardLevelCtrl to start the level shown in the cooldown panel. The level is entered
    /// only when onAdBeginRewardLevel fires back into OnAdBeginRewardLevel.
    /// </summary>
    private void AdBeginRewardLevel()
    {
        RewardLevelCtrl.GetInstance().Send_AdBeginRewardLevel(currLevelId);
    }

    private void OnAdBeginRewardLevel(int levelId)
    {
        HideNeedCD();
        EnterLevel(levelId);
    }

    /// <summary>
    /// Sets the current level and creates the game play from the level's configured mode. It then
    /// opens the preparation window for the resulting type with its marble count; JumpLevel always
    /// starts with 1. An unrecognised type only logs an error and opens no window.
    /// </summary>
    private void EnterLevel(int levelId)
    {
        PrepareGameModel.GetInstance().SetCurrLevelId(levelId);
        var levelData = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(levelId);
        GamePlayCenter.GetInstance().CreateGamePlay(CurrZoneMapData.id, levelId, (GamePlayType)levelData.mode);
        switch (GamePlayCenter.GetInstance().CurrGamePlayType)
        {
            case GamePlayType.PVE:
                PrepareGameCtrl.GetInstance().Init(GamePlayCenter.GetInstance().NormalRegionLevel.marbleCount1);
                UIManager.OpenUIWindow<PrepareGameWindow>();
                break;
            case GamePlayType.JumpLevel:
                LittleGamePrepareCtrl.GetInstance().Init(1);
                UIManager.OpenUIWindow<LittleGamePrepareWindow>();
                break;
            case GamePlayType.CircleLevel:
                LittleGamePrepareCtrl.GetInstance().Init(GamePlayCenter.GetInstance().CircleRegionLevel.playerMarbleCount);
                UIManager.OpenUIWindow<LittleGamePrepareWindow>();
                break;
            case GamePlayType.WallLevel:
                LittleGamePrepareCtrl.GetInstance().Init(GamePlayCenter.GetInstance().WallRegionLevel.playerMarbleCount);
                UIManager.OpenUIWindow<LittleGamePrepareWindow>();
                break;
            default:
                CustomDebug.LogError("未识别的关卡玩法：" + GamePlayCenter.GetInstance().CurrGamePlayType);
                break;
        }
    }
    #endregion

    #region Effect

    /// <summary>
    /// Visible only while the zone map tween runs; InitView hides it first.
    /// </summary>
    private void ShowPlayEffect()
    {
        GetRectTransform("tranPlayEffect").SetGameObjectActive(true);
    }

    private void HidePlayEffect()
    {
        GetRectTransform("tranPlayEffect").SetGameObjectActive(false);
    }

    #endregion

}
