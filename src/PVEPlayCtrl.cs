/*
 * Runs one player-versus-computer marble level from start to settlement. FakeStart builds both
 * players' marble teams and calls StartGame, which fills the shared PVEPlayModel, builds the scene
 * from the level data, registers round and stage events, and starts the first round after a short
 * delay. During play, round-index changes drive the spawning of reward units into holes, stage
 * callbacks hand control to input or AI, and guide-level checks step through tutorial chains. At
 * the end the game result goes out as a message; the reply reaches GameOver, which unregisters
 * events and then offers a result screen, a relive or a continue. ContinueLevel and
 * ContinueLevelPlay rebuild only the marbles so the same level can resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVEPlayCtrl : GamePlayCtrlBase
{
    /// <summary>
    /// Lazily created singleton. ClearInstance sets it back to null, so the next GetInstance builds
    /// a fresh controller bound to PVEPlayModel.GetInstance().
    /// </summary>
    private static PVEPlayCtrl instance;
    /// <summary>
    /// Double-checked locking: the outer null test skips the lock once an instance exists, and the
    /// inner test stops two threads that both passed the outer test from each building a
    /// controller.
    /// </summary>
    public static PVEPlayCtrl GetInstance()
    {
        if(instance == null)
        {
            lock (lockObj)
            {
                if(instance == null)
                {
                    instance = new PVEPlayCtrl(PVEPlayModel.GetInstance());
                }
            }
        }
        return instance;
    }
    /// <summary>
    /// Static initializers run before any static member is used, so this lock object already exists
    /// when GetInstance first reaches the lock, even though it is declared after it.
    /// </summary>
    private static object lockObj = new object();

    /// <summary>
    /// Set by WantRelive and reset at the start of GameOverEffect. It tells the losing branch of
    /// that coroutine that the player has chosen to relive, so the result screen must not open.
    /// </summary>
    private bool isWantRelive;

    /// <summary>
    /// Counts the player's own rounds since the last spawn of reward units into holes. It returns
    /// to 0 whenever a spawn happens.
    /// </summary>
    private int currRewardUnitRound;
    /// <summary>
    /// The round count that currRewardUnitRound must exceed before holes get reward units. It is -1
    /// until InitHoleRewardUnit rolls a value from the level config.
    /// </summary>
    private int needRewardUnitRound = -1;
    /// <summary>
    /// Working copy of the level's reward-unit ids. OnGetHoleRewardUnit removes an id once it has
    /// been collected its configured maximum number of times, so that id is no longer offered.
    /// </summary>
    private List<int> rewardUnitLib = new List<int>();

    /// <summary>
    /// Seconds that guide step 1010106 waits before player input and the hide-guide click handler
    /// are switched back on.
    /// </summary>
    private float dragTime = 2f;//第一次拖动等待时长


    #region 引导
    /// <summary>
    /// Controller of the first enterable hole, stored when a guide level spawns a reward unit
    /// there. It is a public field that holds that hole controller for outside use.
    /// </summary>
    public PropCtrl guideHole;
    #endregion


    /// <summary>
    /// All level state lives in the model passed to the base class, which this class reads back as
    /// playModel.
    /// </summary>
    public PVEPlayCtrl(GamePlayModelBase modelBase) : base(modelBase)
    {
    }

    /// <summary>
    /// Only the static reference is dropped. Events this instance registered and scene objects it
    /// created are left as they are.
    /// </summary>
    public void ClearInstance()
    {
        instance = null;
    }

    /// <summary>
    /// Builds both players' data and starts the level. If the current level is a guide level, the
    /// guide level is started first.
    /// </summary>
    public void FakeStart()
    {
        //如果是引导添加引导
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            SingletonInstance<GuideCtrl>.GetInstance().StartGuideLevel();
        }


        var regionLevelInfo = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId);
        List<GamePlay_PlayerInfo> infos = new List<GamePlay_PlayerInfo>();

        // The player's marbles are resolved through BooksModel, so each one carries the player's
        // own collected marble detail.
        GamePlay_PlayerInfo info1 = new GamePlay_PlayerInfo();
        info1.playerId = SingletonInstance<GamePlayCenter>.GetInstance().selfId;
        var count = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles.Count;
        for (int i = 0; i < count; i++)
        {
            info1.marbles.Add(GamePlay_MarbleDetail.CreateNewData(SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles[i])));
        }
        infos.Add(info1);

        // The opponent's marbles come from two parallel lists, ids and levels, read at the same
        // index. The level list must be at least as long as the id list.
        GamePlay_PlayerInfo info2 = new GamePlay_PlayerInfo();
        info2.playerId = SingletonInstance<GamePlayCenter>.GetInstance().otherId;
        var count2 = SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles.Count;
        for (int i = 0; i < count2; i++)
        {
            info2.marbles.Add(GamePlay_MarbleDetail.CreateNewData(SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles[i], SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarblesLevel[i]));
        }
        infos.Add(info2);

        // Index 0 of the list is the player and index 1 is the opponent. CreateLevel and
        // AddPlayerMarble rely on this order.
        StartGame(regionLevelInfo.id, infos);

        // Extra levels are not reported to the statistics and monitor services. Main-line level
        // begin and end are recorded only for normal levels.
        if (!SingletonInstance<GamePlayCenter>.GetInstance().IsExtra)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().MainLine_LevelBegin(regionLevelInfo.id, SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles);
            SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().BeginLevel(regionLevelInfo.id, SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles);
        }

    }

    #region StartGame

    /// <summary>
    /// The order of these steps matters. Model data must be filled before CreateLevel reads
    /// componentPlayerInfo, and RegisterEvent subscribes to the model's round-index event, so it
    /// must run after InitData.
    /// </summary>
    public void StartGame(int regionLevelId,List<GamePlay_PlayerInfo> players)
    {
        // The base setup runs before any level units are added.
        base.StartGame();

        // Parent used by the base class for controller info items. It is set before
        // CreateCtrlInfoItem runs.
        tranCtrlInfoRoot = PVEPlaySceneCtrl.Instance.tranPropRoot;

        //数据赋值
        PVEPlayModel.GetInstance().InitData(regionLevelId, players);

        //初始化奖励弹珠检测
        InitHoleRewardUnit();

        //注册事件
        RegisterEvent();

        //创建关卡
        CreateLevel();

        //创建控制器信息组件 自动射击
        CreateCtrlInfoItem();

        //创建弹珠的点击区域
        CreateMarbleClickArea();

        //打开GamePlayWindow
        UIManager.OpenUIWindow<PVPGamePlayWindow>();

        // When new level units were found, their presentation plays first and FirstRound is
        // scheduled from its completion callback. Otherwise FirstRound is scheduled at once.
        // Either way the first round starts 0.5 s later.
        if (SingletonInstance<GamePlayCenter>.GetInstance().NewFoundLevelUnits.Count > 0)
        {
            SingletonInstance<LevelUnitFoundCtrl>.GetInstance().BeginShowUnitFound(SingletonInstance<GamePlayCenter>.GetInstance().NewFoundLevelUnits, () =>
            {
                SingletonMono<IEManager>.Instance.DelayAction(0.5f, FirstRound);
            });
        }
        else
        {
            SingletonMono<IEManager>.Instance.DelayAction(0.5f, FirstRound);
        }
    }

    #endregion

    #region 基础操作

    /// <summary>
    /// Quitting is refused only while a guide level is actively guiding. A notice is shown and the
    /// base quit is skipped.
    /// </summary>
    public override void QuitGame()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel && SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
        {
            //弹框表示 引导中不可退出
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice("引导中暂时不能退出"));
            return;
        }

        base.QuitGame();
    }

    /// <summary>
    /// The GameOver-stage guard makes repeated calls send nothing, so only one settlement request
    /// goes out per level.
    /// </summary>
    public override void SendGameOver()
    {
        //发送结算消息 等待结算消息返回
        if (PVEPlayModel.GetInstance().componentLevelStage.CurrGamePlayStage == GamePlayStage.GameOver)
        {
            return;
        }

        // The base call runs before the message is built. The message reads gameResult, which
        // MakeGameResult is expected to have filled.
        base.SendGameOver();

        // The request carries the outcome, the way the level ended and whether it was an extra
        // level. The reply comes back through GameOver.
        C2SGameOverPVE msg = new C2SGameOverPVE();
        msg.isWin = gameResult.isWin;
        msg.overType = gameResult.overType;
        msg.isExtra = SingletonInstance<GamePlayCenter>.GetInstance().IsExtra;
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_GameOverPVE(msg);
    }

    /// <summary>
    /// Handles the settlement reply. The stage guard stops a second reply from running the end
    /// sequence twice.
    /// </summary>
    public void GameOver(S2CAnsGameOverPVE msg)
    {
        //显示游戏结算 发送消息到结算界面
        if (PVEPlayModel.GetInstance().componentLevelStage.CurrGamePlayStage == GamePlayStage.GameOver)
        {
            return;
        }

        // Events are removed right after the base game-over step. Round changes and chat no longer
        // reach this controller, and ContinueLevelPlay must register them again.
        base.GameOver();

        //摧毁监听
        UnregisterEvent();

        //数据更新 
        SingletonInstance<SettlementModel>.GetInstance().SetSettlementData(msg);

        //手动退出 只是返回主关卡
        if (msg.overType == GameOverType.SelfQuit)
        {
            // A self-quit skips the result effects and the continue offer. It clears the
            // free-continue flag and returns straight to the main menu.
            SingletonInstance<GamePlayCenter>.GetInstance().isNormalPlayContinueLevel = false;
            BackToMain();
            return;
        }

        //显示胜负结果
        SingletonMono<IEManager>.Instance.StartIE(GameOverEffect(msg));

        // Statistics are taken at this moment, so the round index and both alive-marble counts
        // reflect the board as it was when the level ended.
        if (!SingletonInstance<GamePlayCenter>.GetInstance().IsExtra)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().MainLine_LevelEnd(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId, msg.isWin, PVEPlayModel.GetInstance().componentLevelInfo.CurrPlayerRoundIndex, PVEPlayModel.GetInstance().SelfPlayer.GetAliveMarbles().Count, PVEPlayModel.GetInstance().OtherPlayer.GetAliveMarbles().Count);
            SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EndLevel(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId, msg.isWin);
        }
    }
    /// <summary>
    /// Timed result presentation. After 1 s the in-game result callback fires, and after 2 more
    /// seconds the end screen opens, unless a loss has a relive pending or can still be continued.
    /// </summary>
    private IEnumerator GameOverEffect(S2CAnsGameOverPVE msg)
    {

        isWantRelive = false;

        yield return new WaitForSeconds(1f);

        // The first flag is true here and false in ShowGameOver. The same callback is used for the
        // in-game notice and for the final result.
        if (onGameResult != null)
        {
            onGameResult(true, msg.isWin, true);
        }

        yield return new WaitForSeconds(2f);

        // A win always opens the end screen.
        if (msg.isWin)
        {
            ShowGameOver(msg.isWin);
        }
        else
        {
            // On a loss the screen opens only when no relive was requested during the 3 s wait and
            // GetCanContinueLevel is false. Otherwise the relive or continue flow decides what
            // comes next.
            if(!isWantRelive && !GetCanContinueLevel())//没有复活 也没有继续游戏
            {
                ShowGameOver(msg.isWin);
            }
        }
    }

    /// <summary>
    /// The free continue can be used once. ContinueLevel sets isNormalPlayContinueLevel, and after
    /// that this returns false until ShowGameOver or a self-quit clears it.
    /// </summary>
    public override bool GetCanContinueLevel()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().isNormalPlayContinueLevel)//已经消耗过免费次数了 至少需要 广告 or 钥匙
        {
            return false;
        }

        // A guide level in the first zone of the region map config cannot be continued.
        if(SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel && SingletonInstance<GamePlayCenter>.GetInstance().ZoneId == SuperConfig.ConfigDataBase<CFG_RegionMap>.All[0].id)//新手1区1关 不能继续
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Marks that a relive is wanted and requests a ContinueLevel ad with empty parameters. The
    /// level resumes after the ad completes.
    /// </summary>
    public override void WantRelive()
    {
        base.WantRelive();


        isWantRelive = true;

        //完成以后重新开始下一关 
        C2SWatchAd.C2SWatchAd_Para adPara = new C2SWatchAd.C2SWatchAd_Para();
        // The flag above is set before the ad request, so GameOverEffect, if still waiting, sees
        // it and does not open the loss screen.
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.ContinueLevel, adPara);
    }

    /// <summary>
    /// Declining the relive goes straight to the loss screen.
    /// </summary>
    public override void GiveUpRelive()
    {
        base.GiveUpRelive();

        ShowGameOver(false);
    }


    /// <summary>
    /// Clears the free-continue flag and shows the result. onGameResult is invoked without a null
    /// check here, unlike in GameOverEffect.
    /// </summary>
    private void ShowGameOver(bool isWin)
    {
        SingletonInstance<GamePlayCenter>.GetInstance().isNormalPlayContinueLevel = false;

        //显示结果
        onGameResult(false, isWin, false);

        // A win first plays the level's finishing story when the level has one the player has not
        // read yet. The end window then opens from the story's completion callback. Every other
        // case opens the window right away with the same data.
        if (isWin)//胜利 看是否显示剧情
        {
            var levelData = PVEPlayModel.GetInstance().componentLevelBase.regionLevelData;
            // A null StoryIDFinished means the level has no closing story.
            if (levelData.StoryIDFinished != null && !SingletonInstance<StoryModel>.GetInstance().IsAlreadRead(levelData.StoryIDFinished.id))
            {
                SingletonInstance<StoryCtrl>.GetInstance().StartStory(levelData.StoryIDFinished.id, () =>
                {
                    UIManager.OpenUIWindow<GameOverWindow>(new UIData_GameOver()
                    {
                        isWin = isWin,
                        selfWinMarbles = SelfKillMarble,
                        otherWinMarbles = OtherKillMarble
                    });
                });
            }
            else
            {
                UIManager.OpenUIWindow<GameOverWindow>(new UIData_GameOver()
                {
                    isWin = isWin,
                    selfWinMarbles = SelfKillMarble,
                    otherWinMarbles = OtherKillMarble
                });
            }
        }
        else
        {
            UIManager.OpenUIWindow<GameOverWindow>(new UIData_GameOver()
            {
                isWin = isWin,
                selfWinMarbles = SelfKillMarble,
                otherWinMarbles = OtherKillMarble
            });
        }
    }

    /// <summary>
    /// Quick replay is allowed only for normal PVE reward levels, never for extra levels.
    /// </summary>
    public override bool CanQuickReplay()
    {
        return SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType == GamePlayType.PVE && !SingletonInstance<GamePlayCenter>.GetInstance().IsExtra && SingletonInstance<GamePlayCenter>.GetInstance().IsRewardLevel;
    }
    /// <summary>
    /// Restarts the same level by way of the main menu. A scene-init callback is queued that
    /// recreates the game play, sends the start message and enters the PVE status.
    /// </summary>
    public override void QuickReplay()
    {
        if (!CanQuickReplay())
        {
            return;
        }

        base.QuickReplay();
        // Values inside this callback are read when the main scene initialises, not now. It
        // replays whatever level GamePlayCenter holds at that time.
        SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
        {

            int nextRegionLevelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
            int nextZoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
            //获取是否为额外关卡
            bool nextPVELevel = SingletonInstance<GamePlayCenter>.GetInstance().IsExtra;

            //创建关卡
            SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(nextZoneId, nextRegionLevelId, GamePlayType.PVE, nextPVELevel);
            SingletonInstance<GamePlayCenter>.GetInstance().SetFirstPlayer(0);

            LevelSceneData_Normal nextLevelData = SingletonInstance<GamePlayCenter>.GetInstance().NormalLevelData;

            //发送开始关卡消息
            C2SStartPVE nextSendMsg = new C2SStartPVE();
            nextSendMsg.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
            nextSendMsg.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
            nextSendMsg.team = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles;

            UIManager.HideAllUI("CheatWindow");
            SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_StartPVE(nextSendMsg);

            ApplicationStatusManager.EnterStatus<PVEPlayStatus>(true);

        };
        // BackToMain also adds 1 to this counter, so this path raises it by 2 in total.
        SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(1);
        BackToMain();
    }

    /// <summary>
    /// Returns to the main menu and reselects the level just played. The id is captured now, while
    /// the extra-level check runs only when the main scene initialises.
    /// </summary>
    public void PlayAgain()
    {
        // Read before BackToMain, so the callback keeps this level's id.
        int levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
        SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().IsExtra)
            {
                UIManager.GetUI<ExtraLevelMapWindow>().SelectLevel(levelId);
            }
            else
            {
                UIManager.GetUI<WorldMapWindow>().SelectLevel(levelId);
            }
        };

        BackToMain();
    }

    /// <summary>
    /// Returns to the main menu and switches the navigation window to the bag view once the scene
    /// has initialised.
    /// </summary>
    public void BackToMarble()
    {
        SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
        {
            UIManager.GetUI<NavigationWindow>().ChangeCurrView(NavigationWindow.ViewType.Bag);
        };
        BackToMain();
    }

    /// <summary>
    /// Return after a result. An active guide in the hidden navigation window, then in the hidden
    /// world map, takes priority. Only when neither is active and the last result was a win is the
    /// next level selected on the world map.
    /// </summary>
    public override void Next()
    {
        base.Next();

        // The world map is checked only when the navigation window reports no guide, so at most
        // one of them starts a guide.
        bool hasActive = UIManager.GetHideUI<NavigationWindow>().CheckGuide(true); ;
        if (!hasActive)
        {
            hasActive = UIManager.GetHideUI<WorldMapWindow>().CheckGuide(true);
        }

        if (!hasActive)
        {
            int nextLevel = GetNextLevelId();
            // GetNextLevelId returns -1 when there is no next level, and in that case no selection
            // is queued.
            if (nextLevel != -1 && SingletonInstance<SettlementModel>.GetInstance().SettlementData.isWin)//主界面弹出进度
            {
                SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
                {
                    UIManager.GetUI<WorldMapWindow>().SelectLevel(nextLevel);

                };
            }
        }

        BackToMain();
    }

    /// <summary>
    /// Every return to the main menu through this controller raises the ignore-notice counter by 1
    /// before the base transition runs.
    /// </summary>
    public override void BackToMain()
    {
        SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(1);
        base.BackToMain();
    }
    #endregion


    #region 其他操作

    /// <summary>
    /// Uses up the free continue, records relive statistics and opens the relive window. The
    /// preparation controller shows at most 3 marbles.
    /// </summary>
    public void ContinueLevel()
    {
        //继续显示再看一次界面 开始准备状态 picker 创建弹珠
        SingletonInstance<GamePlayCenter>.GetInstance().isNormalPlayContinueLevel = true;
        SingletonInstance<DataStatisticsMgr>.GetInstance().AD_ReliveRegionMain(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId, SingletonInstance<PlayerMonitorModel>.GetInstance().GetLevelLoseCount(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId));
        if (!SingletonInstance<GamePlayCenter>.GetInstance().IsExtra)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().MainLine_Relive(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId, PVEPlayModel.GetInstance().componentLevelInfo.CurrPlayerRoundIndex, PVEPlayModel.GetInstance().SelfPlayer.GetAliveMarbles().Count, PVEPlayModel.GetInstance().OtherPlayer.GetAliveMarbles().Count);
        }


        int nCount = 3;
        // min(3, team size). A team of 5 shows 3 marbles, and a team of 2 shows 2.
        int showCount = nCount < PVEPlayModel.GetInstance().SelfPlayer.TotalMarbles.Count ? nCount : PVEPlayModel.GetInstance().SelfPlayer.TotalMarbles.Count;

        // Init runs before ReliveLevelWindow opens, so the window finds the preparation data
        // already set.
        SingletonInstance<PrepareGameCtrl>.GetInstance().Init(showCount);

        UIManager.OpenUIWindow<ReliveLevelWindow>();

    }
    
    /// <summary>
    /// Resumes the level after a relive. It resets the model, registers the events GameOver
    /// removed, resets the marble counters and rebuilds only the marbles before starting a new
    /// first round.
    /// </summary>
    public void ContinueLevelPlay()
    {
        // The play window is hidden first and opened again below, after the marbles are rebuilt.
        UIManager.HideUI("PVPGamePlayWindow");

        //继续玩游戏 重建数据
        playModel.ResetDataForContinueLevel();

        //注册事件
        RegisterEvent();

        //计数器重置
        SelfGetMarbleCount = 0;
        SelfLoseMarbleCount = 0;

        //根据数据重新重建游戏画面
        CreateLevel_Continue();

        //创建弹珠的点击区域
        CreateMarbleClickArea();

        UIManager.OpenUIWindow<PVPGamePlayWindow>();


        // Same 0.5 s delay before FirstRound as at level start.
        SingletonMono<IEManager>.Instance.DelayAction(0.5f, FirstRound);
    }

    #endregion



    #region 事件相关

    /// <summary>
    /// Pairs with UnregisterEvent. Each += adds another handler, so calling this twice without the
    /// matching unregister would make chat and hole spawning run twice per event.
    /// </summary>
    private void RegisterEvent()
    {
        RegisteredGamePlayStageEvent();

        //NPC对话
        onChatBehavior += OnChatBehavior;

        //充值奖励弹珠
        playModel.componentLevelInfo.onChangePlayerRoundIndex += CheckCreateHoleRewardUnit;
        onGetHoleRewardUnit += OnGetHoleRewardUnit;
    }
    /// <summary>
    /// Removes the handlers that RegisterEvent added, plus the player input events. The stage
    /// callbacks set in RegisteredGamePlayStageEvent are not touched here.
    /// </summary>
    private void UnregisterEvent()
    {
        //NPC对话
        onChatBehavior -= OnChatBehavior;

        //充值奖励弹珠
        playModel.componentLevelInfo.onChangePlayerRoundIndex -= CheckCreateHoleRewardUnit;
        onGetHoleRewardUnit -= OnGetHoleRewardUnit;

        // Input is removed too, so a player in control at game over can no longer shoot.
        RemovePlayerCtrlStageInputEvent();
    }

    /// <summary>
    /// Binds enter and leave callbacks for the player, opponent and wait-result stages on the
    /// model's stage component.
    /// </summary>
    public void RegisteredGamePlayStageEvent()
    {
        playModel.componentLevelStage.SetOnStageEnter(GamePlayStage.SelfCtrl, OnSelfCtrlEnter);
        playModel.componentLevelStage.SetOnStageLeave(GamePlayStage.SelfCtrl, OnSelfCtrlLeave);

        playModel.componentLevelStage.SetOnStageEnter(GamePlayStage.OtherCtrl, OnOtherCtrlEnter);
        playModel.componentLevelStage.SetOnStageLeave(GamePlayStage.OtherCtrl, OnOtherCtrlLeave);

        playModel.componentLevelStage.SetOnStageEnter(GamePlayStage.WaitResult, OnWaitEResultEnter);
        playModel.componentLevelStage.SetOnStageLeave(GamePlayStage.WaitResult, OnWaitEResultLeave);
    }



    /// <summary>
    /// True only in debug mode with selfAI on in the game config. The player's turns are then
    /// played by the self AI instead of by input.
    /// </summary>
    private bool IsSelfAI
    {
        get
        {
            if (SingletonInstance<AppCenter>.GetInstance().debugMod && GameConfigCtrl.Instance.selfAI)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// On the player's turn, either the self AI acts or input events are added. OnSelfCtrlLeave
    /// removes the input again.
    /// </summary>
    public void OnSelfCtrlEnter()
    {
        if (IsSelfAI)
        {
            PVEPlayModel.GetInstance().selfAI.DoAI();
        }
        else
        {
            AddPlayerCtrlStageInputEvent();
        }
    }

    void OnSelfCtrlLeave()
    {
        RemovePlayerCtrlStageInputEvent();
    }

    /// <summary>
    /// The opponent's turn always runs the enemy AI.
    /// </summary>
    void OnOtherCtrlEnter()
    {
        PVEPlayModel.GetInstance().enemyAI.DoAI();
    }
    void OnOtherCtrlLeave()
    {

    }

    void OnWaitEResultEnter()
    {

    }
    void OnWaitEResultLeave()
    {

    }

    //游戏结果区分
    public override void MakeGameResult(GameOverType type)
    {
        // Once the stage is GameOver the result is fixed, and later calls leave it unchanged.
        if (playModel.componentLevelStage.CurrGamePlayStage == GamePlayStage.GameOver)
        {
            return;
        }

        base.MakeGameResult(type);
        // A new result object replaces any earlier one, so nothing from a previous result is
        // carried over.
        gameResult = new GamePlayCtrlBase.GamePlayResult();
        gameResult.overType = type;
        // A normal end is judged here. Levels without a goal always count as won, and other
        // levels depend on whether the goal was met. Other end types keep the default outcome.
        if (gameResult.overType == GameOverType.Normal)
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().IsNoneGoalLevel)
            {
                gameResult.isWin = true;
            }
            else
            {
                gameResult.isWin = CheckIsCompleteLevelGoal();
            }
        }
        else if (gameResult.overType == GameOverType.SelfQuit)
        {
            gameResult.isWin = false;
        }
    }

    #endregion


    #region 充值奖励


    /// <summary>
    /// Rolls the first spawn threshold and copies the reward library. Unity's integer Random.Range
    /// excludes its maximum, hence the +1. With rewardUnitRound [2,4] the threshold is 2, 3 or 4.
    /// </summary>
    private void InitHoleRewardUnit()
    {
        // The config array must hold at least two entries, minimum then maximum.
        needRewardUnitRound = Random.Range(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitRound[0], SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitRound[1] + 1);
        currRewardUnitRound = 0;
        rewardUnitLib.Clear();
        if (SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitLib != null)
        {
            rewardUnitLib.AddRange(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitLib);
        }
    }
    /// <summary>
    /// Runs when a hole reward unit is collected. Once the collection count for that unit id
    /// reaches its maxCount, the id leaves rewardUnitLib and is no longer chosen.
    /// </summary>
    private void OnGetHoleRewardUnit(CFG_RewardUnit unit,Vector3 pos,int marbleId)
    {
        var currTime = GetHoleRewardUnitTimes(unit.id);
        var maxTime = unit.maxCount;
        if (currTime >= maxTime)
        {
            // List.Remove drops only the first occurrence, so an id listed twice in the config
            // stays available once more.
            rewardUnitLib.Remove(unit.id);
        }
    }
    /// <summary>
    /// Runs on every round-index change. All enterable holes are emptied first, so hole rewards
    /// last only until the next change. Then, on the player's own turns only, the round counter
    /// advances and, once it passes the threshold, a random number of holes get reward units.
    /// </summary>
    private void CheckCreateHoleRewardUnit()
    {
        List<PropInfo> holeProps = new List<PropInfo>();
        List<int> holeIndex = new List<int>();
        // Holes are collected in dictionary enumeration order. holeIndex holds 0..n-1 in step with
        // holeProps, so a value in holeIndex is also a position in holeProps.
        foreach (var key in playModel.componentLevelUnit.TotalGameUnitInfo.Keys)
        {
            if (playModel.componentLevelUnit.TotalGameUnitInfo[key].unitType == GameUnitType.Prop)
            {
                PropInfo propInfo = playModel.componentLevelUnit.TotalGameUnitInfo[key] as PropInfo;
                //洞
                if (propInfo.IsHole && propInfo.CanEnterHole)
                {
                    //销毁原洞内的弹珠
                    DestoryAllRewardUnitInHole(propInfo);
                    holeProps.Add(propInfo);
                    holeIndex.Add(holeIndex.Count);
                }
            }
        }

        // Emptying has already happened above, so the opponent's turns clear holes but never count
        // or spawn.
        if (!playModel.IsSelfCtrl)
        {
            return;
        }

        // The cap applies only outside reward levels. Reward levels keep spawning past
        // MAX_REWARD_UNIT_COUNT.
        if ((GetHoleRewardUnit.Count >= ConstData.MAX_REWARD_UNIT_COUNT) && !SingletonInstance<GamePlayCenter>.GetInstance().IsRewardLevel)
        {
            return;
        }

        //只在自己的回合中检测
        currRewardUnitRound++;

        //引导设置
        if (SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010300 && playModel.componentLevelInfo.CurrPlayerRoundIndex == 1)
        {
            // On these guide ids and round indices the counter is forced past the threshold, so a
            // spawn happens on that round regardless of the roll.
            currRewardUnitRound = needRewardUnitRound + 1;
        }
        else if (SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010301 && playModel.componentLevelInfo.CurrPlayerRoundIndex == 2)
        {
            currRewardUnitRound = needRewardUnitRound + 1;
        }
        else if (SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010400 && playModel.componentLevelInfo.CurrPlayerRoundIndex == 1)
        {
            currRewardUnitRound = needRewardUnitRound + 1;
        }


        // With a threshold of 2, the player's rounds 1 and 2 give no spawn, and round 3 spawns and
        // resets the counter to 0 with a new threshold.
        if (currRewardUnitRound > needRewardUnitRound)
        {
            //重置圈数
            currRewardUnitRound = 0;
            needRewardUnitRound = Random.Range(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitRound[0], SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitRound[1] + 1);

            //选择生成几个
            int count = Random.Range(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitCount[0], SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.rewardUnitCount[1] + 1);
            // The count is clamped to the number of holes. A roll of 3 with only 2 enterable holes
            // spawns into 2.
            count = holeProps.Count > count ? count : holeProps.Count;

            //选择洞
            List<int> targetIndex = MathTool.GetRandomList(holeIndex, count);

            //新手为了显示方便 
            if (SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010300 || SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010301 || SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010400)
            {
                // On guide levels hole 0 must be among the targets. When it is missing, the first
                // target is swapped for 0, which keeps the number of targets the same.
                if (!targetIndex.Contains(0))
                {
                    targetIndex.RemoveAt(0);
                    targetIndex.Add(0);
                }
                // holeProps[0] is the hole behind index 0, and its controller is stored in
                // guideHole.
                guideHole = playModel.componentLevelUnit.GetFromGameUnitCtrlDic(holeProps[0].uniqueId) as PropCtrl;
            }

            //选择奖励
            List<int> list = rewardUnitLib.Count > 0 ? MathTool.GetRandomList_NoRepeat(rewardUnitLib, targetIndex.Count) : new List<int>();

            //在洞内生产弹珠
            for (int i = 0; i < targetIndex.Count; i++)
            {
                // When fewer reward ids than targets were picked, or the library is empty, the
                // remaining holes get id 0 and are skipped below unless a guide override applies.
                int create_id = i < list.Count ? list[i] : 0;

                //新手奖励弹珠
                if (SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010300)
                {
                    if (targetIndex[i] == holeIndex[0])
                    {
                        create_id = ConstData.LEVEL_GUIDE_COIN_ITEM;
                    }
                }
                else if (SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010301)
                {
                    if (targetIndex[i] == holeIndex[0])
                    {
                        create_id = ConstData.LEVEL_GUIDE_ENERGY_ITEM;
                    }
                }
                else if (SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1010400)
                {
                    if (targetIndex[i] == holeIndex[0])
                    {
                        create_id = 10205;
                    }
                }

                // Id 0 means no reward for this hole.
                if (create_id == 0)
                {
                    continue;
                }

                CreateHoleRewardUnit(create_id, holeProps[targetIndex[i]]);
            }
        }
    }

    /// <summary>
    /// Makes the hole's current reward unit disappear and detaches it from the hole. An empty hole
    /// is left as is.
    /// </summary>
    private void DestoryAllRewardUnitInHole(PropInfo prop)
    {
        if (prop.inAreaRewardUnit != null)
        {
            prop.inAreaRewardUnit.unitInfo.Disappear();
            prop.RemoveFromInAreaRewardUnit();
        }
    }

    /// <summary>
    /// Places a new reward unit at the hole's position and attaches it to the hole, so a later
    /// DestoryAllRewardUnitInHole call can clear it.
    /// </summary>
    private void CreateHoleRewardUnit(int rewardUnitId, PropInfo hole)
    {
        // Uses a zero rotation and unit scale, and a fresh unique id for each spawned unit.
        RewardUnitCtrl unitCtrl = AddHoleRewardUnit(UniqueIdGener.GetUniqueId(), rewardUnitId,
            new UnitComponent_Transform(hole.componentTransform.CurrPos, Vector3.zero, Vector3.one));

        hole.AddToInAreaRewardUnit(unitCtrl);
    }
    #endregion

    #region NPC对话

    /// <summary>
    /// Has the NPC possibly send a chat line when a marble event happens. Nothing is sent for
    /// levels without an NPC, when the NPC's message probability roll fails, or when the matching
    /// dialogue list is empty.
    /// </summary>
    private void OnChatBehavior(ChatBehaviorType type)
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
        {
            return;
        }
        CFG_NPC npc = SingletonInstance<GamePlayCenter>.GetInstance().NPC;
        // The roll uses the NPC's MsgProbability as a chance out of 100.
        if (MathTool.GetHundredRateResult(npc.MsgProbability))
        {
            //判断此次发言的类型
            List<CFG_Dialogue> dialogs = new List<CFG_Dialogue>();
            switch (type)
            {
                case ChatBehaviorType.SlefTurn_OutMarble:
                    dialogs = npc.dialogue_11;
                    break;
                case ChatBehaviorType.SlefTurn_KillMarble:
                    dialogs = npc.dialogue_12;
                    break;
                case ChatBehaviorType.OtherTurn_OutMarble:
                    dialogs = npc.dialogue_21;
                    break;
                case ChatBehaviorType.OtherTurn_KillMarble:
                    dialogs = npc.dialogue_22;
                    break;
                case ChatBehaviorType.SlefTurn_BeOutMarble:
                    dialogs = npc.dialogue_31;
                    break;
                case ChatBehaviorType.SlefTurn_BeKilledMarble:
                    dialogs = npc.dialogue_32;
                    break;
                case ChatBehaviorType.OtherTurn_BeOutMarble:
                    dialogs = npc.dialogue_41;
                    break;
                case ChatBehaviorType.OtherTurn_BeKilledMarble:
                    dialogs = npc.dialogue_42;
                    break;
                default:
                    break;
            }
            //随机生成对话
            if (dialogs.Count > 0)
            {
                // Picks one line uniformly from the list, since the upper bound is exclusive. It
                // is sent addressed to the opponent's player id.
                int index = UnityEngine.Random.Range(0, dialogs.Count);
                //发送对话到服务器 由服务器通知自己和对方；
                SendPlayerChat(playModel.OtherPlayer.PlayerId, dialogs[index].id);
            }
        }
    }
    #endregion



    #region 引导
    /// <summary>
    /// 引导检查入口
    /// </summary>
    public void CheckRoundBeginGuide()
    {
        // Runs every guide check in order, only on guide levels. Each check passes only for the id
        // exactly one above CurrLevelGuideId, and only when no guide is running. With
        // CurrLevelGuideId 1010300, only the 1010301 check can start.
        if(SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            CheckGuide_1010101();
            CheckGuide_1010201();

            CheckGuide_1010301();
            CheckGuide_1010302();

            CheckGuide_1010901();

            CheckGuide_1010401();
        }
    }


    #region 1010101 【滑动弹珠，对准洞】
    /// <summary>
    /// First step of a chain. Each ShowGuide completion callback runs the next check, and that step
    /// starts only if CanNextGuide then accepts its id.
    /// </summary>
    private void CheckGuide_1010101()
    {
        if(CanNextGuide(1010101))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010101, CheckGuide_1010102);
        }
    }
    private void CheckGuide_1010102()
    {
        if(CanNextGuide(1010102))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010102, CheckGuide_1010103);
        }
    }
    private void CheckGuide_1010103()
    {
        if(CanNextGuide(1010103))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010103, CheckGuide_1010104);
        }
    }
    private void CheckGuide_1010104()
    {
        if (CanNextGuide(1010104))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010104, CheckGuide_1010105);
        }
    }
    /// <summary>
    /// Input is removed before this step, so the player cannot shoot while it shows.
    /// </summary>
    private void CheckGuide_1010105()
    {
        if (CanNextGuide(1010105))
        {
            RemovePlayerCtrlStageInputEvent();
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010105, ()=> { CheckGuide_1010106(); });
        }
    }
    /// <summary>
    /// Final aiming step. After dragTime, input comes back together with a mouse-down handler that
    /// hides the guide UI. When the guide ends, that handler is turned off and inGuideIgnoreClickUI
    /// is cleared.
    /// </summary>
    private void CheckGuide_1010106()
    {
        if (CanNextGuide(1010106))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010106, () => 
            {
                SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, SetGuideUIDisVisiable, false);
                inGuideIgnoreClickUI = false;
            }
            );
            // This delay runs alongside the guide. Input returns 2 s after the step starts,
            // whether or not the guide is still showing.
            SingletonMono<IEManager>.Instance.DelayAction(dragTime, () =>
            {
                inGuideIgnoreClickUI = true;
                AddPlayerCtrlStageInputEvent();
                SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, SetGuideUIDisVisiable, true);
            });
        }
    }
    #endregion

    #region 1010201 【重复引导 1D=>2D，1H=>2H】
    /// <summary>
    /// Chain that turns input off, turns it on only for the marble-selection step 1010202, and
    /// turns it back on when 1010205 ends.
    /// </summary>
    private void CheckGuide_1010201()
    {
        if (CanNextGuide(1010201))
        {
            RemovePlayerCtrlStageInputEvent();
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010201, CheckGuide_1010202);
        }
    }
    /// <summary>
    /// Input is on during this step so the player can pick a marble. SelectMarble_Extend ends this
    /// guide once a marble is selected, and its callback takes input away again.
    /// </summary>
    private void CheckGuide_1010202()
    {
        if (CanNextGuide(1010202))
        {
            AddPlayerCtrlStageInputEvent();
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010202, () =>
            {
                RemovePlayerCtrlStageInputEvent();
                CheckGuide_1010203();
            });
        }
    }
    private void CheckGuide_1010203()
    {
        if (CanNextGuide(1010203))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010203, CheckGuide_1010204);
        }
    }
    private void CheckGuide_1010204()
    {
        if (CanNextGuide(1010204))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010204, CheckGuide_1010205);
        }
    }
    /// <summary>
    /// The last step of the chain gives input back when it ends.
    /// </summary>
    private void CheckGuide_1010205()
    {
        if (CanNextGuide(1010205))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010205, ()=>
            {
                AddPlayerCtrlStageInputEvent();
            });
        }
    }
    #endregion


    #region 1010301 1010302 1010401

    private void CheckGuide_1010301()
    {
        if (CanNextGuide(1010301))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010301, null);
        }
    }
    /// <summary>
    /// Needs the round index to be 2 as well as the usual id check.
    /// </summary>
    private void CheckGuide_1010302()
    {
        if (playModel.componentLevelInfo.CurrPlayerRoundIndex == 2 && CanNextGuide(1010302))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010302, null);
        }
    }

    private void CheckGuide_1010401()
    {
        if (CanNextGuide(1010401))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010401, null);
        }
    }

    #endregion

    #region 1010901 【弹珠驻留引导】
    private void CheckGuide_1010901()
    {
        if(CanNextGuide(1010901))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1010901, null);
        }
    }
    #endregion

    #region 1030101【对方驻留引导 】
    /// <summary>
    /// Public entry for the opponent-turn guide. It sets the guide-wait state, and that state is
    /// cleared only when step 1030102 ends.
    /// </summary>
    public void CheckGuide_1030101()
    {
        if (CanNextGuide(1030101))
        {
            SetIsOnGuideWait(true);

            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1030101, CheckGuide_1030102);
        }
    }
    //界面显示变更
    private void CheckGuide_1030102()
    {
        // The next step, 1030103, is started from EndWaitResult_Extend, not from this step's
        // callback.
        if(CanNextGuide(1030102))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1030102, () => 
            {
                SetIsOnGuideWait(false);
            });
        }
    }

    /// <summary>
    /// Reached only from EndWaitResult_Extend while the current guide is 1030102.
    /// </summary>
    private void CheckGuide_1030103()
    {
        if(CanNextGuide(1030103))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(1030103, null);
        }
    }

    #endregion

    #region 操作引导

    #region  弹珠瞄准引导 1010101
    /// <summary>
    /// Aim hook that acts only during guide 1010106. It forces the drag direction to the opposite
    /// of the shot toward hole 0 and caps the force rate at 0.8.
    /// </summary>
    public override void Input_MouseAxis_Extend()
    {
        if(!SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel || !SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
        {
            return;
        }

        Vector2 targetTestDir = Vector2.zero;
        int currGuideId = SingletonInstance<GuideCtrl>.GetInstance().CurrGuideId;
        // ctrlDir is the reverse of the shot direction, and the release hook sets finallForceDir
        // to the shot direction itself.
        if (currGuideId == 1010106)//发射这个弹珠进入的洞
        {
            targetTestDir = Vector2.zero - GetShotOtherToHoleDir(0, 0, 0);
            ctrlDir = targetTestDir;

            //最后一步设置 不让玩家通过力度获取 只获取固定方向
            if (mouseForceRate > 0.8f)
            {
                mouseForceRate = 0.8f;
            }
        }
    }
    /// <summary>
    /// Release hook. It returns whether the shot may proceed, and is always true outside guide
    /// levels. In guide 1010106 only a drag at force rate 0.8 or above is accepted; the force is
    /// then set to exactly 0.8 and aimed at hole 0.
    /// </summary>
    public override bool Input_MouseUp_Left_Extend()
    {
        if(!SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            return true;
        }

        int currGuideId = SingletonInstance<GuideCtrl>.GetInstance().CurrGuideId;
        if (currGuideId == 1010106)//发射这个弹珠进入的洞
        {
            // A weaker drag is rejected and the guide UI is shown again, so the player has to drag
            // harder. For example, 0.6 is refused and 0.9 fires at 0.8.
            if (mouseForceRate >= 0.8f)
            {
                mouseForceRate = 0.8f;
                finallForceDir = GetShotOtherToHoleDir(0, 0, 0);
                SingletonInstance<GuideCtrl>.GetInstance().EndGuide();
                return true;
            }
            else
            {
                SetGuideUIVisiable();
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// During guide 1010202, selecting any marble ends the guide. CurrSelectMarble is -1 while
    /// nothing is selected.
    /// </summary>
    protected override void SelectMarble_Extend()
    {
        if (!SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            return;
        }
        int currGuideId = SingletonInstance<GuideCtrl>.GetInstance().CurrGuideId;
        if(currGuideId == 1010202 && playModel.CurrSelectMarble != -1)
        {
            SingletonInstance<GuideCtrl>.GetInstance().EndGuide();
        }
    }

    /// <summary>
    /// Always returns false. On guide levels, while the current guide is 1030102, it also starts
    /// step 1030103.
    /// </summary>
    protected override bool EndWaitResult_Extend()
    {
        base.EndWaitResult_Extend();
        if(!SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            return false;
        }
        int currGuideId = SingletonInstance<GuideCtrl>.GetInstance().CurrGuideId;
        //对方行动引导表现
        if (currGuideId == 1030102)
        {
            CheckGuide_1030103();
        }

        return false;
    }

    /// <summary>
    /// Clicks are ignored while any guide runs, except during 1010202, where the player has to
    /// click a marble.
    /// </summary>
    protected override bool IgnoreClick()
    {
        if(SingletonInstance<GuideCtrl>.GetInstance().InGuiding && SingletonInstance<GuideCtrl>.GetInstance().CurrGuideId == 1010202)
        {
            return false;
        }
        return SingletonInstance<GuideCtrl>.GetInstance().InGuiding;
    }


    /// <summary>
    /// Unit direction from the player's marble at the given index to a point that MathTool derives
    /// from the opponent's marble and a hole taken from levelHoles. The guide always passes index 0
    /// for all three.
    /// </summary>
    Vector2 GetShotOtherToHoleDir(int slefMarbleIndex,int tarMarbleIndex,int holeIndex)
    {
        var selfMarble = PVEPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(PVEPlayModel.GetInstance().SelfPlayer.GetMarbleByIndex(slefMarbleIndex).uniqueId);
        var targetMarble = PVEPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(PVEPlayModel.GetInstance().OtherPlayer.GetMarbleByIndex(tarMarbleIndex).uniqueId);
        var targetHole = PVEPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(levelHoles[holeIndex]);
        return (MathTool.GetForceMarblePoint(targetMarble.componentTransform.CurrPos, targetHole.componentTransform.CurrPos) - selfMarble.componentTransform.CurrPos).normalized;
    }

    /// <summary>
    /// Unit direction from the player's marble to the first killer-area prop found in dictionary
    /// enumeration order.
    /// </summary>
    Vector2 GetshotToKillAreaDir(int slefMarbleIndex)
    {
        GameUnitInfo target = null;
        foreach (var key in SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelUnit.TotalGameUnitInfo.Keys)
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelUnit.TotalGameUnitInfo[key].unitType == GameUnitType.Prop)
            {
                if ((SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelUnit.TotalGameUnitInfo[key] as PropInfo).IsKillerArea)
                {
                    target = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelUnit.TotalGameUnitInfo[key];
                    break;
                }
            }
        }
        var slefMarble = PVEPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(PVEPlayModel.GetInstance().SelfPlayer.GetMarbleByIndex(slefMarbleIndex).uniqueId);

        return (target.componentTransform.CurrPos - slefMarble.componentTransform.CurrPos).normalized;
    }
    #endregion

    #region 通用引导
    void SetGuideUIDisVisiable()
    {
        SingletonInstance<GuideCtrl>.GetInstance().SetGuideUIVisiable(false);
    }

    void SetGuideUIVisiable()
    {
        SingletonInstance<GuideCtrl>.GetInstance().SetGuideUIVisiable(true);
    }

    /// <summary>
    /// Never true after game over. Otherwise the id must follow the level's current guide id
    /// directly, and no guide may be running.
    /// </summary>
    bool CanNextGuide(int id)
    {
        if(PVEPlayModel.GetInstance().componentLevelStage.CurrGamePlayStage == GamePlayStage.GameOver)
        {
            return false;
        }
        // For example, 1010205 passes only when CurrLevelGuideId is 1010204.
        return SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel && (id - SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == 1) && !SingletonInstance<GuideCtrl>.GetInstance().InGuiding;
    }

    #endregion
    #endregion


    #endregion

    #region 关卡加载
    /// <summary>
    /// Unique ids of hole props in the order AddProp created them. CreateLevel clears it.
    /// GetShotOtherToHoleDir indexes it, so entry 0 is the first hole in the level data.
    /// </summary>
    public List<int> levelHoles = new List<int>();


    /// <summary>
    /// Builds the whole level from the scene data in a fixed order: decorations, map parts,
    /// obstacles, props, placed reward units and AI areas. Then come player 0's marbles and player
    /// 1's marbles.
    /// </summary>
    void CreateLevel()
    {
        levelHoles.Clear();
        //拿到数据根据数据显示 
        LevelSceneData_Normal nextLevelData = SingletonInstance<GamePlayCenter>.GetInstance().NormalLevelData;

        AddGameUnit(nextLevelData.decorate, nextLevelData.decorateTran, GameUnitType.Decorate);
        AddGameUnit(nextLevelData.mapPart, nextLevelData.mapPartTran, GameUnitType.MapPart);
        AddGameUnit(nextLevelData.obstacle, nextLevelData.obstacleTran, GameUnitType.Obstacle);
        AddGameUnit(nextLevelData.prop, nextLevelData.propTran, GameUnitType.Prop);
        AddGameUnit(nextLevelData.rewardUnit, nextLevelData.rewardUnitTran, GameUnitType.RewardUnit);
        AddGameUnit(nextLevelData.aiArea, nextLevelData.aiAreaTran, GameUnitType.AIArea);

        // Static ids and details are gathered in parallel so that AddGameUnit can pair each marble
        // with its detail by index.
        List<int> marbles1 = new List<int>();
        for (int i = 0; i < PVEPlayModel.GetInstance().componentPlayerInfo[0].TotalMarbles.Count; i++)
        {
            marbles1.Add(PVEPlayModel.GetInstance().componentPlayerInfo[0].TotalMarbles[i].marbleDetail.staticId);
        }
        List<GamePlay_MarbleDetail> marbleDetails1 = new List<GamePlay_MarbleDetail>();
        for (int i = 0; i < marbles1.Count; i++)
        {
            marbleDetails1.Add(PVEPlayModel.GetInstance().componentPlayerInfo[0].TotalMarbles[i].marbleDetail);
        }
        AddGameUnit(marbles1, nextLevelData.marbleTran01, GameUnitType.PlayerMarble, 0, marbleDetails1);


        // Same pairing for player 1, built in a single loop.
        List<int> marbles2 = new List<int>();
        List<GamePlay_MarbleDetail> marbleDetails2 = new List<GamePlay_MarbleDetail>();
        for (int i = 0; i < PVEPlayModel.GetInstance().componentPlayerInfo[1].TotalMarbles.Count; i++)
        {
            marbles2.Add(PVEPlayModel.GetInstance().componentPlayerInfo[1].TotalMarbles[i].marbleDetail.staticId);
            marbleDetails2.Add(PVEPlayModel.GetInstance().componentPlayerInfo[1].TotalMarbles[i].marbleDetail);
        }
        AddGameUnit(marbles2, nextLevelData.marbleTran02, GameUnitType.PlayerMarble, 1, marbleDetails2);
    }


    /// <summary>
    /// Rebuilds only the marbles from the reset model, opponent first and then the player. Map,
    /// obstacles and props are kept, and levelHoles is not cleared.
    /// </summary>
    void CreateLevel_Continue()
    {
        LevelSceneData_Normal nextLevelData = SingletonInstance<GamePlayCenter>.GetInstance().NormalLevelData;

        List<int> marbles2 = new List<int>();
        List<GamePlay_MarbleDetail> marbleDetails2 = new List<GamePlay_MarbleDetail>();
        for (int i = 0; i < playModel.OtherPlayer.TotalMarbles.Count; i++)
        {
            marbles2.Add(playModel.OtherPlayer.TotalMarbles[i].marbleDetail.staticId);
            marbleDetails2.Add(playModel.OtherPlayer.TotalMarbles[i].marbleDetail);
        }
        AddGameUnit(marbles2, nextLevelData.marbleTran02, GameUnitType.PlayerMarble, 1, marbleDetails2);


        List<int> marbles1 = new List<int>();
        List<GamePlay_MarbleDetail> marbleDetails1 = new List<GamePlay_MarbleDetail>();
        for (int i = 0; i < playModel.SelfPlayer.TotalMarbles.Count; i++)
        {
            marbles1.Add(playModel.SelfPlayer.TotalMarbles[i].marbleDetail.staticId);
            marbleDetails1.Add(playModel.SelfPlayer.TotalMarbles[i].marbleDetail);
        }
        AddGameUnit(marbles1, nextLevelData.marbleTran01, GameUnitType.PlayerMarble, 0, marbleDetails1);

    }

    /// <summary>
    /// Creates one unit per non-zero static id. trans must be parallel to units and, for marbles,
    /// so must marbleDetail. The index stays the same when an id is 0.
    /// </summary>
    void AddGameUnit(List<int> units, List<LevelSceneData_Base.LevelTransform> trans, GameUnitType type, int playerIndex = 0, List<GamePlay_MarbleDetail> marbleDetail = null)
    {
        for (int i = 0; i < units.Count; i++)
        {
            // A static id of 0 marks an empty slot. Its transform entry is skipped along with it,
            // so later slots keep their positions.
            if (units[i] != 0)
            {
                int uniqueId = UniqueIdGener.GetUniqueId();
                Vector3 pos = new Vector3(trans[i].positionX, trans[i].positionY, 0);
                Vector3 rot = new Vector3(0, 0, trans[i].eulerZ);
                Vector3 scale = new Vector3(trans[i].scaleX, trans[i].scaleY, 1);

                UnitComponent_Transform componentTransform = new UnitComponent_Transform(pos, rot, scale);

                switch (type)
                {
                    case GameUnitType.Decorate:
                        AddDecorate(uniqueId, units[i], componentTransform);
                        break;
                    case GameUnitType.MapPart:
                        AddMapPart(uniqueId, units[i], componentTransform);
                        break;
                    case GameUnitType.Obstacle:
                        AddObstacle(uniqueId, units[i], componentTransform);
                        break;
                    case GameUnitType.Prop:
                        AddProp(uniqueId, units[i], componentTransform);
                        break;
                    case GameUnitType.RewardUnit://配置弹珠
                        AddLevelRewardUnit(uniqueId, units[i], componentTransform);
                        break;
                    case GameUnitType.PlayerMarble:
                        // The list position doubles as the marble index inside the player's
                        // TotalMarbles.
                        int index = i;
                        AddPlayerMarble(uniqueId, units[i], componentTransform, playerIndex, index, marbleDetail[i]);
                        break;
                    case GameUnitType.AIArea:
                        AddAIArea(uniqueId, units[i], componentTransform);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    #region 各类

    /// <summary>
    /// Decorations are added only to the controller dictionary. No info entry is stored for them,
    /// unlike the other unit types.
    /// </summary>
    void AddDecorate(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        DecorateInfo unitInfo = new DecorateInfo(uniqueId, staticId, transformInfo);

        DecorateCtrl unitCtrl = GameObject.Instantiate<DecorateCtrl>(ResourceManager.Load<DecorateCtrl>(unitInfo.staticData.prefab));
        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranDecorateRoot);

            unitCtrl.Init(unitInfo);
            PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
        }
    }

    void AddMapPart(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        MapPartInfo unitInfo = new MapPartInfo(uniqueId, staticId, transformInfo);
        PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(unitInfo);
        MapPartCtrl unitCtrl = GameObject.Instantiate<MapPartCtrl>(ResourceManager.Load<MapPartCtrl>(unitInfo.staticData.prefab));
        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranMapRoot);

            unitCtrl.Init(unitInfo);
            PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
        }
    }

    void AddObstacle(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        ObstacleInfo unitInfo = new ObstacleInfo(uniqueId, staticId, transformInfo);
        PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(unitInfo);
        ObstacleCtrl unitCtrl = GameObject.Instantiate<ObstacleCtrl>(ResourceManager.Load<ObstacleCtrl>(unitInfo.staticData.prefab));

        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranObstacleRoot);

            unitCtrl.Init(unitInfo);
            PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);

            // Obstacles with beAtkType 1 or 2 subscribe BeAtkByTime to round-index changes, so
            // each round change calls it.
            if (unitInfo.staticData.beAtkType == 1 || unitInfo.staticData.beAtkType == 2)
            {
                PVEPlayModel.GetInstance().componentLevelInfo.onChangePlayerRoundIndex += unitInfo.BeAtkByTime;
            }
        }
    }

    /// <summary>
    /// Hole props are recorded in levelHoles before registration, in the order they are created.
    /// </summary>
    void AddProp(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        PropInfo unitInfo = new PropInfo(uniqueId, staticId, transformInfo);
        if (unitInfo.IsHole)
        {
            levelHoles.Add(uniqueId);
        }

        PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(unitInfo);
        PropCtrl unitCtrl = GameObject.Instantiate<PropCtrl>(ResourceManager.Load<PropCtrl>(unitInfo.staticData.prefab));
        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranPropRoot);

            unitCtrl.Init(unitInfo);
            PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
        }
    }

    /// <summary>
    /// Units placed by the level pass false as the first RewardUnitInfo argument, and hole rewards
    /// pass true. Placed ones are registered in both unit dictionaries.
    /// </summary>
    void AddLevelRewardUnit(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        RewardUnitInfo unitInfo = new RewardUnitInfo(false,uniqueId, staticId, transformInfo);
        PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(unitInfo);
        RewardUnitCtrl unitCtrl = GameObject.Instantiate<RewardUnitCtrl>(ResourceManager.Load<RewardUnitCtrl>(unitInfo.staticData.prefab));
        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranPropRoot);

            unitCtrl.Init(unitInfo);
            PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
        }
    }

    void AddAIArea(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        AIAreaInfo unitInfo = new AIAreaInfo(uniqueId, staticId, transformInfo);
        PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(unitInfo);
        AIAreaCtrl unitCtrl = GameObject.Instantiate<AIAreaCtrl>(ResourceManager.Load<AIAreaCtrl>(unitInfo.staticData.prefab));
        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranMapRoot);

            unitCtrl.Init(unitInfo);
            PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
        }
    }

    /// <summary>
    /// Hole reward units are built but not put in the unit dictionaries here. The caller attaches
    /// them to their hole. The controller is returned even when instantiation gave null.
    /// </summary>
    RewardUnitCtrl AddHoleRewardUnit(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        RewardUnitInfo unitInfo = new RewardUnitInfo(true,uniqueId, staticId, transformInfo);
        RewardUnitCtrl unitCtrl = GameObject.Instantiate<RewardUnitCtrl>(ResourceManager.Load<RewardUnitCtrl>(unitInfo.staticData.prefab));
        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranPropRoot);

            unitCtrl.Init(unitInfo);
        }
        return unitCtrl;
    }

    /// <summary>
    /// The generated unique id is discarded and replaced with the id the model already holds for
    /// this marble, so scene objects and player data share one id.
    /// </summary>
    void AddPlayerMarble(int uniqueId, int staticId, UnitComponent_Transform transformInfo, int playerIndex, int marbleIndex, GamePlay_MarbleDetail marbleDetail)
    {
        // Relies on TotalMarbles following the same order as the list built in CreateLevel or
        // CreateLevel_Continue.
        uniqueId = playModel.componentPlayerInfo[playerIndex].TotalMarbles[marbleIndex].uniqueId;
        PlayerMarbleInfo unitInfo = new PlayerMarbleInfo(uniqueId, staticId, transformInfo, PVEPlayModel.GetInstance().GetPlayerByIndex(playerIndex), marbleDetail);

        //弹珠击杀
        if (playModel.componentPlayerInfo[playerIndex].IsSelfPlayer)
        {
            // For the player, KillerMarbles is checked against the marble index. For the opponent
            // it is checked against the unique id.
            unitInfo.componentMarbleState.ChangeIsKiller(playModel.componentPlayerInfo[playerIndex].KillerMarbles.Contains(marbleIndex));
        }
        else
        {
            unitInfo.componentMarbleState.ChangeIsKiller(playModel.componentPlayerInfo[playerIndex].KillerMarbles.Contains(uniqueId));
        }



        PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(unitInfo);
        PlayerMarbleCtrl unitCtrl = GameObject.Instantiate<PlayerMarbleCtrl>(ResourceManager.Load<PlayerMarbleCtrl>(unitInfo.staticData.prefab));
        if (unitCtrl != null)
        {
            SetGameUnitCtrlTransfom(unitCtrl, unitInfo.componentTransform, PVEPlaySceneCtrl.Instance.tranMarbleRoot[playerIndex]);

            unitCtrl.Init(unitInfo);
            PVEPlayModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
        }

    }

    /// <summary>
    /// Applies the stored position, Z-rotation euler and scale as local values under the given
    /// root, so positions in the level data are relative to that root.
    /// </summary>
    void SetGameUnitCtrlTransfom(GameUnitCtrl unitCtrl, UnitComponent_Transform componentTransform, Transform tranParent)
    {
        unitCtrl.transform.SetParent(tranParent);
        unitCtrl.transform.localPosition = componentTransform.CurrPos;
        unitCtrl.transform.localRotation = Quaternion.Euler(componentTransform.CurrEuler);
        unitCtrl.transform.localScale = componentTransform.CurrScale;
    }

    /// <summary>
    /// Destroys the GameObject of every controller in the model's controller dictionary and skips
    /// entries that are already null. The dictionary itself is not cleared.
    /// </summary>
    public void DestoryAllGameUnit()
    {
        foreach (var key in PVEPlayModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
        {
            if (PVEPlayModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key] != null && PVEPlayModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key].gameObject != null)
            {
                GameObject.Destroy(PVEPlayModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key].gameObject);
            }
        }
    }
    #endregion
    #endregion

}
