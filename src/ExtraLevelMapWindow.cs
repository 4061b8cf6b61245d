/*
 * Shows the extra-level chapter map. One chapter is selected at a time, and its levels are laid
 * out as map items. OnInit gathers the level items already placed under "tranLevelMap" and binds
 * the chapter arrows. Each open or chapter change moves the map to the chapter's position and
 * rebuilds the items from ExtraLevelModel's level list. When the move ends, the chapter story
 * plays if it has not been read yet. Clicking a level records it, creates the matching gameplay
 * and opens the prepare window for that gameplay type.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExtraLevelMapWindow : UIWindowBase
{
    /// <summary>
    /// A pool of level items that only grows: InitLevelMap adds instances when a chapter has more
    /// levels, and hides extra ones when it has fewer.
    /// </summary>
    private List<UIItemLevelMap> levelMaps;
    private UIItemRedPoint redPoint_newChapter;

    #region 重写基类方法
    //当窗口被打开时候的回调
    public override void OnOpen()
    {
        RegisteredEvent();
        InitData();
        InitView();
    }

    //当窗口初始化的时候调用
    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    //当窗口被隐藏的时候调用
    public override void OnHide()
    {
        base.OnHide();
        UnregisteredEvent();
    }

    //当窗口刷新的时候调用
    public override void OnRefresh()
    {
    }

    //重写该方法可以实现窗口【入场动画】在【开启动画完成】之后执行
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    //重写该方法可以实现窗口【退场动画】在【隐藏动画完成】之后执行
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }
    #endregion

    #region 内部方法
    private void InitUIField()
    {
        // The pool starts with the items already present in the window's layout.
        levelMaps = new List<UIItemLevelMap>(GetRectTransform("tranLevelMap").GetComponentsInChildren<UIItemLevelMap>());
        redPoint_newChapter = GetGameObject("redPoint_newChanpter").GetComponent<UIItemRedPoint>();
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnNextChapter"), () => { ChangeZoneMapIndex(1); });
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnLastChapter"), () => { ChangeZoneMapIndex(-1); });
    }


    #region 数据&视图
    private void InitData()
    {

    }

    private void RegisteredEvent()
    {

    }

    private void UnregisteredEvent()
    {

    }

    private void InitView()
    {
        // The play effect is cleared first; DoZoneMapPos shows it again for the duration of the
        // map move.
        HidePlayEffect();
        InitZoneSelect();
        InitLevelMap();
    }

    private void CheckGuide_LevelGuide()
    {
    }


    private void Help()
    {
        UIManager.OpenUIWindow<HelpInfoWindow>(new UIData_HelpInfo() { id = 111 });
    }

    #region 区域选择
    /// <summary>
    /// Indexes the full list of CFG_ExtraMap entries by position, so currZoneMapIndex must stay
    /// within 0 and the list count minus one.
    /// </summary>
    private CFG_ExtraMap CurrZoneMapData
    {
        get { return SuperConfig.ConfigDataBase<CFG_ExtraMap>.All[currZoneMapIndex]; }
    }

    private int currZoneMapIndex;
    private int maxZoneMapIndex;
    private int maxCanSelectZoneMapIndex;
    private void InitZoneSelect()
    {
        currZoneMapIndex = SingletonInstance<ExtralLevelPrepareModel>.GetInstance().GetZoneIndex(SingletonInstance<ExtralLevelPrepareModel>.GetInstance().CurrZoneId); ;
        // This is a count, used as an exclusive upper bound.
        maxZoneMapIndex = SuperConfig.ConfigDataBase<CFG_ExtraMap>.All.Count;
        // The furthest chapter the player has unlocked; chapters past it can be seen on the map
        // but not entered.
        maxCanSelectZoneMapIndex = SingletonInstance<ExtralLevelPrepareModel>.GetInstance().GetZoneIndex(SingletonInstance<ExtralLevelPrepareModel>.GetInstance().GetLastZoneId());
        UpdateZoneSelectInfo();
    }

    /// <summary>
    /// 改变区域
    /// </summary>
    /// <param name="value">增减区域，进入前一个传-1，后一个传1</param>
    private void ChangeZoneMapIndex(int value)
    {
        currZoneMapIndex += value;
        // Going below the first chapter clamps silently and returns without refreshing.
        if (currZoneMapIndex < 0)
        {
            currZoneMapIndex = 0;
            return;
        }
        // The checks run in this order: the end of the list first, then the unlock limit. For
        // example, with 5 chapters, unlock index 2 and current 2, pressing +1 gives 3, which fails
        // the unlock check. The index goes back to 2 and the "clear the story chapter" notice
        // shows.
        if (currZoneMapIndex >= maxZoneMapIndex)
        {
            currZoneMapIndex = maxZoneMapIndex - 1;
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice("当前已经是最后一章"));
            return;

        }
        if (currZoneMapIndex > maxCanSelectZoneMapIndex)
        {
            currZoneMapIndex = maxCanSelectZoneMapIndex;
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice("通关故事章节开启下一章"));
            return;
        }

        // Entering the chapter flagged as new clears that red-point notice before the view
        // refreshes.
        if (CurrZoneMapData.id == SingletonInstance<RedPointModel>.GetInstance().NewExtraChapter)
        {
            SingletonInstance<RedPointCtrl>.GetInstance().NoticeNewExtraChapter();
        }
        SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().SelectZone(CurrZoneMapData.id);

        // UpdateZoneSelectInfo and InitLevelMap run only after a successful change; every clamp
        // path above returns first.
        UpdateZoneSelectInfo();
        InitLevelMap();
    }

    private void UpdateZoneSelectInfo()
    {
        redPoint_newChapter.SetNotice(SingletonInstance<RedPointModel>.GetInstance().NewExtraChapter != 0);
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnLastChapter"), currZoneMapIndex != 0);
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnNextChapter"), currZoneMapIndex < maxZoneMapIndex);
        // The grey overlay on the next button shows once the current chapter is the last unlocked
        // one.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranNextChapterGray"), currZoneMapIndex >= maxCanSelectZoneMapIndex);
        ComponentAssertion.SetText(GetText("txtChapterName"), CurrZoneMapData.name);
        // The chapter number shown is one-based; index 0 reads as chapter 1.
        ComponentAssertion.SetText(GetText("txtChapterIndex"), string.Format("第{0}章", currZoneMapIndex + 1));
    }
    #endregion

    /// <summary>
    /// 设置当前区域的有效关卡
    /// </summary>
    private void InitLevelMap()
    {
        // The map move starts before the items are rebuilt, so the story check in its callback
        // runs after this method has finished.
        DoZoneMapPos();
        var levelIds = SingletonInstance<ExtraLevelModel>.GetInstance().GetTotalLevel(CurrZoneMapData.id);

        // For example, 8 levels and 5 pooled items give 3 new instances, all parented under
        // "tranLevelMap".
        int needCount = levelIds.Count - levelMaps.Count;
        if (needCount > 0)
        {
            for (int i = 0; i < needCount; i++)
            {
                UIItemLevelMap uiNew = UnityEngine.Object.Instantiate(ResourceManager.Load<UIItemLevelMap>("RegionLevelItem"));
                if (uiNew != null)
                {
                    ComponentAssertion.ResetTransform(uiNew.transform, GetRectTransform("tranLevelMap"));
                    levelMaps.Add(uiNew);
                    
                }

            }
        }

        // Items beyond the level count are deactivated instead of destroyed, so a later chapter
        // with more levels can reuse them.
        for (int i = 0; i < levelMaps.Count; i++)
        {
            ComponentAssertion.SetGameObjectActive(levelMaps[i], i < levelIds.Count);
            if (i < levelIds.Count)
            {
                var levelCfg = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(levelIds[i]);
                string levelname = levelCfg.name;
                // The id is copied into a variable declared inside the loop, so each button's
                // callback keeps its own level id and not the last one.
                int levelId = levelCfg.id;
                levelMaps[i].transform.localPosition = levelCfg.position;
                levelMaps[i].SetName(levelname);
                // Every item is marked as not passed; no pass state is read here.
                levelMaps[i].SetIsPassed(false);
                levelMaps[i].SetLevelIcon(levelCfg.sprite);
                ComponentAssertion.ResetBtnEventAndSound(levelMaps[i].btnThis, () => { SelectLevel(levelId); });
            }
        }
    }

    private void CheckChapterStory()
    {
        // A chapter with no StoryID, or a story already read, goes straight to the guide check;
        // otherwise the guide check runs when the story ends.
        if (CurrZoneMapData.StoryID != null && !SingletonInstance<StoryModel>.GetInstance().IsAlreadRead(CurrZoneMapData.StoryID.id))
        {
            SingletonInstance<StoryCtrl>.GetInstance().StartStory(CurrZoneMapData.StoryID.id, CheckGuide_LevelGuide);
        }
        else
        {
            CheckGuide_LevelGuide();
        }
    }

    /// <summary>
    /// 设置地图位置
    /// </summary>
    private void DoZoneMapPos()
    {
        ShowPlayEffect();
        // The move lasts half a second, and the play effect stays visible until it ends.
        GetRectTransform("tranMap").DOLocalMove(CurrZoneMapData.postion, 0.5f).onComplete=() => { HidePlayEffect(); CheckChapterStory(); } ;
    }

    #region 选择关卡
    public void SelectLevel(int levelId)
    {
        EnterLevel(levelId);
    }

    private void EnterLevel(int levelId)
    {
        // The chosen level is stored before the gameplay is created.
        SingletonInstance<ExtralLevelPrepareModel>.GetInstance().SetCurrLevelId(levelId);
        var cfg = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(levelId);
        SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(CurrZoneMapData.id, levelId, (GamePlayType)cfg.mode, true);
        // The switch reads the type GamePlayCenter reports after creation. Each case sets up its
        // prepare controller with the player's marble count for that mode; JumpLevel uses a fixed
        // count of 1.
        switch (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType)
        {
            case GamePlayType.PVE:
                SingletonInstance<ExtralLevelPrepareCtrl>.GetInstance().Init(SingletonInstance<GamePlayCenter>.GetInstance().NormalLevelData.marbleTran01.Count);
                UIManager.OpenUIWindow<ExtraLevelPrepareWindow>();
                break;
            case GamePlayType.JumpLevel:
                SingletonInstance<LittleGamePrepareCtrl>.GetInstance().Init(1);
                UIManager.OpenUIWindow<LittleGamePrepareWindow>();
                break;
            case GamePlayType.CircleLevel:
                SingletonInstance<LittleGamePrepareCtrl>.GetInstance().Init(SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.playerMarbleCount);
                UIManager.OpenUIWindow<LittleGamePrepareWindow>();
                break;
            case GamePlayType.WallLevel:
                SingletonInstance<LittleGamePrepareCtrl>.GetInstance().Init(SingletonInstance<GamePlayCenter>.GetInstance().WallRegionLevel.playerMarbleCount);
                UIManager.OpenUIWindow<LittleGamePrepareWindow>();
                break;
            default:
                // An unhandled gameplay type only logs an error, and no window opens.
                CustomDebug.LogError("未识别的关卡玩法：" + SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType.ToString());
                break;
        }
    }

    #endregion

    #region 切换大关时：显示、隐藏播放动画的按钮
    private void ShowPlayEffect()
    {
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranPlayEffect"), true);
    }

    private void HidePlayEffect()
    {
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranPlayEffect"), false);
    }
    #endregion
    #endregion
    #endregion
}
