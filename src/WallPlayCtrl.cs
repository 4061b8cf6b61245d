/*
 * Runs one wall-mode level as a turn loop on the WallPlayCtrl singleton. StartGame builds the
 * level units and the first player marble, then may show found units, a level notice and a chain
 * of guide steps before the first control stage. In each round, pointer drags aim and launch the
 * current marble. WaitResult then waits for the model to report the end of movement,
 * CheckMarbleState rescores marbles by the point area they rest on, and NextRound either picks the
 * next marble or sends the game-over message. Scene objects are keyed by uniqueId in
 * WallPlayModel's unit dictionaries, and each removal here clears both the ctrl and the info
 * entry. Quit, relive, continue, back-round and marble reselection reuse the same round state, and
 * the server's game-over reply leads to the result window or the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FakeClient;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 墙壁游戏主控制器
/// </summary>
public class WallPlayCtrl : SingletonInstance<WallPlayCtrl>
{
    /// <summary>
    /// Snapshot of GamePlayCenter.SelfPlayerMarbles taken by Relive. Next restores it while
    /// isWallReplay is still set, and EndReSelectMarble mirrors reselections into it outside a
    /// replay.
    /// </summary>
    private List<int> originPlayerMarble = new List<int>(); //墙壁关卡中重开前的球
    /// <summary>
    /// Unique ids of the marbles that CheckMarbleState rescores. InitData refills it from
    /// SelfPlayer.TotalMarbles, and ContinueLevel appends the ids of the rebuilt player.
    /// </summary>
    private List<int> pointMarble = new List<int>();        //加分的球

    /// <summary>
    /// Launch force scale. PlayerCtrl overwrites it each round with the current marble's
    /// TotalMaxSpeed, and a full-length drag yields a force of exactly this magnitude.
    /// </summary>
    public float maxForceValue = 30;
    /// <summary>
    /// Only z is written, by Input_MouseAxis, as the aim angle in degrees handed to the aim
    /// indicator.
    /// </summary>
    public Vector3 mouseRotation = Vector3.zero;

    /// <summary>
    /// Receives CurrPlayerRoundIndex each time PlayerCtrl opens a control stage.
    /// </summary>
    public Action<int> onPlayerCtrl; //进入操作阶段

    /// <summary>
    /// Built by MakeSettleGetResource right before the game-over message and sent inside it.
    /// </summary>
    public GameSettle_GetResource settleGetResource; //结算数据

    /// <summary>
    /// Raised with a position and a signed point delta whenever a marble's score is recomputed,
    /// taken back on exit or rolled back; CheckMarbleState also reports zero deltas.
    /// </summary>
    public Action<Vector3, int> onGetPoint; //获得分数

    /// <summary>
    /// Collects BeAtkByTime of obstacles with beAtkType 1 or 2. InitData clears it before the map
    /// is built, and NextRound invokes it at the end of every round.
    /// </summary>
    private Action onNextRound; //切换到下一轮

    //等待效果展示(得分)时间
    private float waitEffectTime;

    /// <summary>
    /// Handle of the countdown started by SetWaitEffectTime, kept so that a new countdown can stop
    /// the previous one.
    /// </summary>
    private IEnumerator ieReduceWaitEffectTime;

    //每一轮单独信息
    private class RoundInfo
    {
        public int roundIndex;    //当前轮数
        public Vector3 originPos; //球的初始位置

        /// <summary>
        /// Captures where the controlled marble stood when its control stage began, so that
        /// BackRound can respawn the previous marble at that spot.
        /// </summary>
        public RoundInfo(Vector3 pos, int roundIndex)
        {
            this.roundIndex = roundIndex;
            originPos = pos;
        }
    }

    /// <summary>
    /// PlayerCtrl moves this into lastRoundInfo before replacing it. Both are null after
    /// InitRoundInfo, which disables BackRound.
    /// </summary>
    private RoundInfo currRoundInfo;     //当前轮信息
    private RoundInfo lastRoundInfo;     //上一轮信息

    /// <summary>
    /// Builds a single local player from SelfPlayerMarbles, turning each marble id into fresh
    /// detail data through BooksModel, and starts the level. It then records a level-begin
    /// analytics event, in the branch form or the little-game form depending on IsCurrLevelPlay.
    /// </summary>
    public void FakeStart()
    {
        List<GamePlay_PlayerInfo> players = new List<GamePlay_PlayerInfo>();
        GamePlay_PlayerInfo player = new GamePlay_PlayerInfo();
        player.playerId = GamePlayCenter.Instance.selfId;
        for (int i = 0, count = GamePlayCenter.Instance.SelfPlayerMarbles.Count; i < count; i++)
        {
            player.marbles.Add(GamePlay_MarbleDetail.CreateNewData(BooksModel.Instance.GetMarbleDetail(GamePlayCenter.Instance.SelfPlayerMarbles[i])));
        }
        players.Add(player);
        StartGame(GamePlayCenter.Instance.RegionLevelId, players);

        // 打点
        if (GamePlayCenter.Instance.IsCurrLevelPlay)
        {
            DataStatisticsMgr.Instance.Branch_LevelBegin(
                GamePlayCenter.Instance.RegionLevelId,
                GamePlayCenter.Instance.CurrGamePlayType,
                GamePlayCenter.Instance.SelfPlayerMarbles
            );
        }
        else
        {
            DataStatisticsMgr.Instance.LittleGame_LevelBegin(
                GamePlayCenter.Instance.CurrGamePlayType,
                WallPlayModel.Instance.CurrLevelIndex,
                GamePlayCenter.Instance.SelfPlayerMarbles);
        }
    }

    /// <summary>
    /// The order matters. The model must be initialised before InitData reads
    /// SelfPlayer.TotalMarbles, and InitData must clear onNextRound before CreateLevelMap lets
    /// obstacles subscribe. The aim indicator is created before any control stage can take input.
    /// Found units, level notice and FirstRound then run as callbacks of one another.
    /// </summary>
    public void StartGame(int regionLevelId, List<GamePlay_PlayerInfo> players)
    {
        WallPlayModel.Instance.InitData(regionLevelId, players);
        InitData();             //数据初始化
        CreateLevelMap();       //创建关卡内容
        CreateCtrlInfoItem();   //创建操作界面物品
        UIManager.OpenUIWindow<WallPlayWindow>();  //打开主界面
        //入场物品
        if (GamePlayCenter.Instance.NewFoundLevelUnits.Count > 0)
        {
            LevelUnitFoundCtrl.Instance.BeginShowUnitFound(GamePlayCenter.Instance.NewFoundLevelUnits, CheckLevelNotice);
        }
        else
        {
            CheckLevelNotice();
        }
    }


    //检查关卡公告
    private void CheckLevelNotice()
    {
        // Only an id present in the CFG_LevelNotice table opens the notice window; any other id
        // starts the first round at once.
        int noticeId = GamePlayCenter.Instance.CheckLevelNotice(GamePlayCenter.Instance.WallLevelData.levelId);
        if (SuperConfig.ConfigDataBase<CFG_LevelNotice>.Contains(noticeId))
        {
            ShowLevelNotice(noticeId);
        }
        else
        {
            FirstRound();
        }
    }

    //显示关卡公告
    private void ShowLevelNotice(int id)
    {
        // FirstRound is hooked to the window's close event, so play begins only after the player
        // dismisses the notice.
        UIData_LevelNotice data = new UIData_LevelNotice();
        data.id = id;
        data.onClose += FirstRound;
        UIManager.OpenUIWindow<LevelNoticeWindow>(data);
    }

    //数据初始化
    void InitData()
    {
        // Clears the replay and quit flags left by Relive or QuitGame in an earlier session. It
        // also resets the reward list, the round backups and the menu-input flag before the
        // point-marble list is rebuilt.
        GamePlayCenter.Instance.isWallReplay = false;
        GamePlayCenter.Instance.isWallQuit = false;
        LevelRewardUnit = new List<int>();
        onNextRound = null;
        PlayerInputInit();
        InitRoundInfo();
        //初始化加分球列表
        pointMarble.Clear();
        // Registers every marble of the self player for scoring in CheckMarbleState.
        for (int i = 0; i < WallPlayModel.Instance.SelfPlayer.TotalMarbles.Count; i++)
        {
            pointMarble.Add(WallPlayModel.Instance.SelfPlayer.TotalMarbles[i].uniqueId);
        }
    }

    //初始化关卡地图
    void CreateLevelMap()
    {
        // Units are created in the order decorate, map part, obstacle, prop, reward unit, and the
        // controlled marble is spawned last.
        LevelSceneData_Wall levelData = GamePlayCenter.Instance.WallLevelData;
        //创建基础信息
        AddGameUnit(
            levelData.decorate,
            levelData.decorateTran,
            GameUnitType.Decorate
        );
        AddGameUnit(
            levelData.mapPart,
            levelData.mapPartTran,
            GameUnitType.MapPart
        );
        AddGameUnit(
            levelData.obstacle,
            levelData.obstacleTran,
            GameUnitType.Obstacle
        );
        AddGameUnit(
            levelData.prop,
            levelData.propTran,
            GameUnitType.Prop
        );
        AddGameUnit(
            levelData.rewardUnit,
            levelData.rewardUnitTran,
            GameUnitType.RewardUnit
        );
        //只创建操作的球
        CreatePlayerCurrMarble(false);
    }

    //添加单位
    void AddGameUnit(List<int> units, List<LevelSceneData_Base.LevelTransform> trans, GameUnitType type, int playerIndex = 0, List<GamePlay_MarbleDetail> marbleDetail = null)
    {
        // The lists are parallel: units[i] is a static id placed with trans[i], and with
        // marbleDetail[i] for player marbles. An id of 0 marks an empty slot and is skipped
        // without shifting the index, so the lists stay aligned. For example, units {5,0,7} places
        // 5 with trans[0] and 7 with trans[2].
        for (int i = 0, count = units.Count; i < count; i++)
        {
            if (units[i] != 0)
            {
                //建立唯一编号
                int uniqueId = UniqueIdGener.GetUniqueId();
                //创建Transform信息
                Vector3 pos = new Vector3(trans[i].positionX, trans[i].positionY, 0);
                // Only z rotation and x/y scale come from the level data; positions lie on the z=0
                // plane.
                Vector3 euler = new Vector3(0, 0, trans[i].eulerZ);
                Vector3 scale = new Vector3(trans[i].scaleX, trans[i].scaleY, 1);
                UnitComponent_Transform unitComponent_Transform =
                    new UnitComponent_Transform(pos, euler, scale);
                //根据类型创建对应的控制器
                switch (type)
                {
                    case GameUnitType.Decorate: AddDecorate(uniqueId, units[i], unitComponent_Transform); break;
                    case GameUnitType.MapPart: AddMapPart(uniqueId, units[i], unitComponent_Transform); break;
                    case GameUnitType.Obstacle: AddObstacle(uniqueId, units[i], unitComponent_Transform); break;
                    case GameUnitType.Prop: AddProp(uniqueId, units[i], unitComponent_Transform); break;
                    case GameUnitType.RewardUnit: AddLevelRewardUnit(uniqueId, units[i], unitComponent_Transform); break;
                    case GameUnitType.PlayerMarble:
                        int j = i;
                        // For player marbles, AddPlayerMarble discards the generated uniqueId and
                        // uses the model's id for slot i instead.
                        AddPlayerMarble(uniqueId, units[i], unitComponent_Transform, playerIndex, j, marbleDetail[i]);
                        break;
                }
            }
        }
    }

    //创建对应单位控制器
    void AddDecorate(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        // Decorations are registered only in the ctrl dictionary, not in the info dictionary.
        DecorateInfo info = new DecorateInfo(uniqueId, staticId, transformInfo);
        DecorateCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<DecorateCtrl>(info.staticData.prefab));
        if (ctrl != null)
        {
            SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranDecorateRoot);
            ctrl.Init(info);
            WallPlayModel.Instance.componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        }
    }
    void AddObstacle(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        // Obstacles go into the info dictionary before instantiation and into the ctrl dictionary
        // after Init.
        ObstacleInfo info = new ObstacleInfo(uniqueId, staticId, transformInfo);
        //单位信息入字典
        WallPlayModel.Instance.componentLevelUnit.AddToGameUnitInfoDic(info);
        ObstacleCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<ObstacleCtrl>(info.staticData.prefab));
        SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranObstacleRoot);
        ctrl.Init(info);
        WallPlayModel.Instance.componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        // Obstacles whose beAtkType is 1 or 2 get BeAtkByTime called once per round through
        // onNextRound.
        if (ctrl.unitInfo.staticData.beAtkType == 1 || ctrl.unitInfo.staticData.beAtkType == 2)
        {
            onNextRound += ctrl.unitInfo.BeAtkByTime;
        }
    }

    void AddMapPart(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        // Map parts are what CheckMarbleState later looks up through a marble's standMapPartDic to
        // find point areas.
        MapPartInfo info = new MapPartInfo(uniqueId, staticId, transformInfo);
        WallPlayModel.Instance.componentLevelUnit.AddToGameUnitInfoDic(info);
        MapPartCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<MapPartCtrl>(info.staticData.prefab));
        SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranMapRoot);
        ctrl.Init(info);
        WallPlayModel.Instance.componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
    }

    void AddProp(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        PropInfo info = new PropInfo(uniqueId, staticId, transformInfo);
        //单位信息入字典
        WallPlayModel.Instance.componentLevelUnit.AddToGameUnitInfoDic(info);
        PropCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<PropCtrl>(info.staticData.prefab));
        if (ctrl != null)
        {
            SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranPropRoot);
            ctrl.Init(info);
            WallPlayModel.Instance.componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        }
    }

    /// <summary>
    /// Passes false as the first RewardUnitInfo argument, and places reward units under the prop
    /// root.
    /// </summary>
    void AddLevelRewardUnit(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        //当前无缓存
        RewardUnitInfo info = new RewardUnitInfo(false, uniqueId, staticId, transformInfo);
        //单位信息入字典
        WallPlayModel.Instance.componentLevelUnit.AddToGameUnitInfoDic(info);
        RewardUnitCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<RewardUnitCtrl>(info.staticData.prefab));
        if (ctrl != null)
        {
            SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranPropRoot);
            ctrl.Init(info);
            WallPlayModel.Instance.componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        }
    }

    //传入playerIndex=0为玩家自己
    PlayerMarbleCtrl AddPlayerMarble(int uniqueId, int staticId, UnitComponent_Transform transformInfo, int playerIndex, int marbleIndex, GamePlay_MarbleDetail marbleDetail)
    {
        // The incoming uniqueId is replaced by the id stored in the model for this marble slot, so
        // the scene object shares its id with pointMarble and the SelfPlayer lookups.
        uniqueId = WallPlayModel.Instance.componentPlayerInfo[playerIndex].TotalMarbles[marbleIndex].uniqueId;
        PlayerMarbleInfo info = new PlayerMarbleInfo(uniqueId, staticId, transformInfo, WallPlayModel.Instance.GetPlayerByIndex(playerIndex), marbleDetail);
        //单位信息入字典
        WallPlayModel.Instance.componentLevelUnit.AddToGameUnitInfoDic(info);
        PlayerMarbleCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<PlayerMarbleCtrl>(info.staticData.prefab));
        if (ctrl != null)
        {
            // Each player index has its own marble root under LittleGameSceneCtrl.
            SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranMarbleRoot[playerIndex]);
            ctrl.Init(info);
            WallPlayModel.Instance.componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        }
        return ctrl;
    }

    //物体Transform赋值
    void SetGameUnitCtrlTransfom(GameUnitCtrl unitCtrl, UnitComponent_Transform componentTransform, Transform tranParent)
    {
        // The parent is set first, so position, rotation and scale are applied relative to the
        // chosen root.
        unitCtrl.transform.SetParent(tranParent);
        unitCtrl.transform.localPosition = componentTransform.CurrPos;
        unitCtrl.transform.localRotation = Quaternion.Euler(componentTransform.CurrEuler);
        unitCtrl.transform.localScale = componentTransform.CurrScale;
    }

    /// <summary>
    /// Starts the control stage directly unless the pre-play guide chain takes over; in that case
    /// only the last guide step reaches PlayerCtrl.
    /// </summary>
    void FirstRound()
    {
        if (!CheckGuide_PrePlay())
        {
            PlayerCtrl();
        }
    }

    bool CheckGuide_PrePlay()
    {
        // True when CurrLevelGuideId is 60000 and guide 60001 is not in the one-time guide list.
        bool b = CanNextGuide(60001) && !SingletonInstance<GuideModel>.GetInstance().Guide.oneTimeGuide.Contains(60001);
        if (b)
        {
            Guide_60001();
        }
        return b;
    }
    bool CanNextGuide(int index)
    {
        // True only when CurrLevelGuideId equals index - 1. For example, step 60003 needs
        // CurrLevelGuideId 60002.
        return GuideModel.Instance.CurrLevelGuideId == index - 1;
    }
    /// <summary>
    /// Each guide step shows its guide and passes the next step as the completion callback, ending
    /// with PlayerCtrl after 60004. If any step's CanNextGuide check fails, the chain stops there
    /// without calling PlayerCtrl.
    /// </summary>
    void Guide_60001()
    {
        if (CanNextGuide(60001))
        {
            GuideCtrl.Instance.ShowGuide(60001, Guide_60002);
        }
    }
    void Guide_60002()
    {
        if (CanNextGuide(60002))
        {
            GuideCtrl.Instance.ShowGuide(60002, Guide_60003);
        }
    }
    void Guide_60003()
    {
        if (CanNextGuide(60003))
        {
            GuideCtrl.Instance.ShowGuide(60003, Guide_60004);
        }
    }
    void Guide_60004()
    {
        if (CanNextGuide(60004))
        {
            GuideCtrl.Instance.ShowGuide(60004, PlayerCtrl);
        }
    }

    //开始本轮控制阶段
    void PlayerCtrl()
    {
        //轮次信息备份
        if (currRoundInfo != null)
        {
            // The previous round is kept only when one exists, so after InitRoundInfo the first
            // round leaves lastRoundInfo null.
            lastRoundInfo = currRoundInfo;
        }
        // The marble must already be spawned, because its current position becomes this round's
        // respawn point for BackRound.
        currRoundInfo = new RoundInfo(WallPlayModel.Instance.GetCurrPlayerMarble().unitInfo.componentTransform.CurrPos, WallPlayModel.Instance.componentLevelInfo.CurrPlayerRoundIndex);
        // Force scaling follows the current marble's own speed cap.
        maxForceValue = WallPlayModel.Instance.GetCurrPlayerMarble().unitInfo.componentMarbleMove.TotalMaxSpeed;
        //切换状态
        WallPlayModel.Instance.ChangeGameState(WallPlayModel.WallPlayGameState.PlayerCtrl);
        //添加小游戏操作阶段输入事件
        AddPlayerCtrlStageInputEvent();
        if (onPlayerCtrl != null)
        {
            onPlayerCtrl(WallPlayModel.Instance.componentLevelInfo.CurrPlayerRoundIndex);
        }
    }

    //开始等待结果
    void WaitResult()
    {
        // Input is removed before the end-of-movement callback is registered, so a second launch
        // cannot start while the marble moves.
        WallPlayModel.Instance.ChangeGameState(WallPlayModel.WallPlayGameState.WaitResult);
        //移除小游戏操作阶段输入事件
        RemovePlayerCtrlStageInputEvent();
        // The true flag subscribes CheckEndWait, and CheckEndWait passes false to unsubscribe
        // itself.
        WallPlayModel.Instance.componentLevelInfo.SetOnWaitResultOver(CheckEndWait, true);
    }

    //玩家点击退出按钮
    public void QuitGame()
    {
        // Quitting clears the replay flag and counts as a loss whatever the points; the server
        // reply then routes to Back.
        GamePlayCenter.Instance.isWallReplay = false;
        GamePlayCenter.Instance.isWallQuit = true;
        SendGameOver(true);
    }

    //传入是否点击了退出按钮:是代表认输,一切都不计算在内，否则代表常规
    void SendGameOver(bool isQuite = false)
    {
        // This blocks only after GameOver has switched the state on the server reply; the state is
        // not changed here.
        if (WallPlayModel.Instance.CurrGameState == WallPlayModel.WallPlayGameState.GameOver) return;
        C2SGameOverWall msg = new C2SGameOverWall();
        //在退出的时候认为输
        if (isQuite)
        {
            msg.isWin = false;
        }
        else
        {
            // For a regular end, the model's IsLevelComplete alone decides the win.
            msg.isWin = WallPlayModel.Instance.IsLevelComplete();
        }
        msg.levelId = WallPlayModel.Instance.CurrLevelIndex;
        msg.playType = GamePlayCenter.Instance.CurrGamePlayType;
        msg.point = WallPlayModel.Instance.CurrPoint;
        // zoneId is filled only for branch level play.
        if (GamePlayCenter.Instance.IsCurrLevelPlay)
        {
            msg.zoneId = GamePlayCenter.Instance.ZoneId;
        }
        //传入是否点击了退出按钮:是代表认输,构造结算资源传参
        msg.isQuite = isQuite;
        // Settlement data must exist before it is attached to the message.
        MakeSettleGetResource(msg.isWin);
        msg.settleResource = settleGetResource;
        ClientMsgHandler.Instance.SendMsg_GameOverWall(msg);
    }

    /// <summary>
    /// Rewards collected through GetLevelRewardUnit pay out only on a win; a loss still gets a
    /// fresh resource object passed through SetData. For example, two FixedCoin units with
    /// rewardPara 100 and 50 give fixedCoin 150. Coin and energy values are truncated to int, so
    /// 2.7 adds 2, while CoinAdd keeps the fraction.
    /// </summary>
    void MakeSettleGetResource(bool isWin)
    {
        settleGetResource = new GameSettle_GetResource();

        if (isWin)
        {
            settleGetResource.levelRewardUnit = new GameSettle_GetResource_RewardUnit();
            for (int i = 0; i < LevelRewardUnit.Count; i++)
            {
                CFG_RewardUnit unit = SuperConfig.ConfigDataBase<CFG_RewardUnit>.Get(LevelRewardUnit[i]);
                switch ((LevelRewardUnitType)unit.rewardType)
                {
                    //球倍数加成在游戏中
                    case LevelRewardUnitType.MarbleMul: break;
                    //金币固定奖励
                    case LevelRewardUnitType.FixedCoin:
                        settleGetResource.levelRewardUnit.fixedCoin += (int)unit.rewardPara;
                        break;
                    //金币倍数奖励
                    case LevelRewardUnitType.CoinAdd:
                        settleGetResource.levelRewardUnit.coinAdd += unit.rewardPara;
                        break;
                    //回复体力
                    case LevelRewardUnitType.Energy:
                        settleGetResource.levelRewardUnit.fixedEnergy += (int)unit.rewardPara;
                        break;

                }
            }
        }
        settleGetResource.SetData();
    }

    //游戏结束
    public void GameOver(S2CAnsGameOverWall msg)
    {
        // The state becomes GameOver first, which makes SendGameOver and NextRound ignore later
        // calls.
        WallPlayModel.Instance.ChangeGameState(WallPlayModel.WallPlayGameState.GameOver);
        WallPlayModel.Instance.SetIsWin(msg.isWin);
        // A quit goes straight back to the main menu, skipping the result window and the
        // end-of-level analytics.
        if (msg.isQuite)
        {
            //点击退出按钮
            Back();
            return;
        }
        // The result window gets regionId from CurrLevelIndex, levelId from the wall level data,
        // and the final points as progress.
        UIData_WallGameOver uIData_WallGameOver = new UIData_WallGameOver();
        uIData_WallGameOver.playType = GamePlayCenter.Instance.CurrGamePlayType;
        if (GamePlayCenter.Instance.IsCurrLevelPlay)
        {
            uIData_WallGameOver.zoneId = GamePlayCenter.Instance.ZoneId;
        }
        uIData_WallGameOver.regionId = WallPlayModel.Instance.CurrLevelIndex;
        uIData_WallGameOver.levelId = GamePlayCenter.Instance.WallLevelData.levelId;
        uIData_WallGameOver.isWin = WallPlayModel.Instance.IsWin;
        uIData_WallGameOver.progress = WallPlayModel.Instance.CurrPoint;

        UIManager.OpenUIWindow<WallGameOverWindow>(uIData_WallGameOver);
        //打点
        if (GamePlayCenter.Instance.IsCurrLevelPlay)
        {
            // End analytics report the points against the region level's target.
            DataStatisticsMgr.Instance.Branch_LevelEnd_Wall(
                GamePlayCenter.Instance.RegionLevelId,
                WallPlayModel.Instance.CurrPoint,
                GamePlayCenter.Instance.WallRegionLevel.target
            );
        }
        else
        {
            DataStatisticsMgr.Instance.LittleGame_LevelEnd_Wall(
                GamePlayCenter.Instance.RegionLevelId,
                WallPlayModel.Instance.CurrPoint,
                GamePlayCenter.Instance.WallRegionLevel.target);
        }
    }

    /// <summary>
    /// 点击游戏结算界面的继续按钮，返回大厅
    /// </summary>
    public void Back()
    {
        // The registered callback runs when MainMenuModel raises onSceneInit. Only the little-game
        // path switches the navigation view to LittleGame.
        GamePlayCenter.Instance.isWallReplay = false;
        if (GamePlayCenter.Instance.IsCurrLevelPlay)
        {
            MainMenuModel.Instance.onSceneInit += () =>
            {
            };
        }
        else
        {
            MainMenuModel.Instance.onSceneInit += () =>
            {
                UIManager.GetUI<NavigationWindow>().ChangeCurrView(NavigationWindow.ViewType.LittleGame);
            };
        }
        PeripheralCenter.Instance.ChangeIgnoreMainMenuNoticeCount(1);
        BackToMain();
    }

    //直接返回大厅场景
    void BackToMain()
    {
        // Both wall windows are hidden by name before MainMenuStatus is entered.
        UIManager.HideUI("WallPlayWindow");
        UIManager.HideUI("WallGameOverWindow");
        ApplicationStatusManager.EnterStatus<MainMenuStatus>(true);
    }

    /// <summary>
    /// 点击关卡结算界面的下一个按钮，直接跳下一个关卡，直接站在大厅场景里
    /// </summary>
    public void Next()
    {
        // 如果当前关卡是从小游戏重玩真正关卡，则使用小游戏球
        if (GamePlayCenter.Instance.isWallReplay)
        {
            // A replayed level ran with the relive selection, so restoring Relive's snapshot puts
            // the earlier marble list back before moving on.
            GamePlayCenter.Instance.isWallReplay = false;
            GamePlayCenter.Instance.SetSelfPlayerMarble(originPlayerMarble.ToArray());
        }
        //判断是否是当前关卡的最后一关
        //如果是则直接返回大厅
        if (WallPlayModel.Instance.IsCurrLastLevel)
        {
            // On the last level Back handles the return, and no next-level callback is registered.
            Back();
            return;
        }
        //否则继续进入下一关关卡
        GamePlayCenter.Instance.isWallPlayNextLevel = true;
        // Runs once the main menu scene initialises. It hides navigation and creates the Wall
        // gameplay for CurrLevelIndex + 1. It then reapplies the marble list read just before
        // CreateGamePlay and enters LittleGameStatus; for example, after level 4 it starts level 5
        // with the same marbles.
        MainMenuModel.Instance.onSceneInit += () =>
        {
            UIManager.HideUI("NavigationWindow");
            List<int> marbles = GamePlayCenter.Instance.SelfPlayerMarbles;
            int level = WallPlayModel.Instance.CurrLevelIndex + 1;
            GamePlayCenter.Instance.CreateGamePlay(level, GamePlayType.Wall, false);
            GamePlayCenter.Instance.SetSelfPlayerMarble(marbles.ToArray());
            ApplicationStatusManager.EnterStatus<LittleGameStatus>(true);
        };
        PeripheralCenter.Instance.ChangeIgnoreMainMenuNoticeCount(1);
        BackToMain();
    }

    /// <summary>
    /// Writes each new id into originPlayerMarble at slot pos[i]. Pairs whose i is not below both
    /// originPlayerMarble.Count and marbleId.Count are skipped.
    /// </summary>
    void ChangeOriginPlayerMarble(List<int> pos, List<int> marbleId)
    {
        for (int i = 0; i < pos.Count; i++)
        {
            if (i < originPlayerMarble.Count && i < marbleId.Count)
            {
                originPlayerMarble[pos[i]] = marbleId[i];
            }
        }
    }

    //复活->由GameOverWindow调用
    public void Relive()
    {
        // Marks the next run as a replay and snapshots the current marbles before the prepare
        // window can change them, so that Next can restore them.
        GamePlayCenter.Instance.isWallReplay = true;
        UIManager.HideUI("WallGameOverWindow");
        //关卡重玩改变球
        originPlayerMarble.Clear();
        originPlayerMarble.AddRange(GamePlayCenter.Instance.SelfPlayerMarbles);
        // The prepare screen is initialised with the configured relive marble count.
        LittleGamePrepareCtrl.Instance.Init(PeripheralCenter.Instance.WallPlayCfg.reliveMarbleCount);
        UIManager.OpenUIWindow<LittleGamePrepareWindow>();

        //打点
        if (GamePlayCenter.Instance.IsCurrLevelPlay)
        {
            // Relive analytics send an ad event, carrying the level's lose count for branch play,
            // and then a relive event with points and target.
            int regionId = GamePlayCenter.Instance.RegionLevelId;
            int loseCount = PlayerMonitorModel.Instance.GetLevelLoseCount(regionId);
            DataStatisticsMgr.Instance.AD_ReliveRegionBranch(
                regionId,
                loseCount
            );
        }
        else
        {
            DataStatisticsMgr.Instance.AD_ReliveLittleGame(WallPlayModel.Instance.CurrLevelIndex, GamePlayCenter.Instance.CurrGamePlayType);
        }

        if (GamePlayCenter.Instance.IsCurrLevelPlay)
        {
            DataStatisticsMgr.Instance.Branch_LevelRelive_Wall(
                GamePlayCenter.Instance.RegionLevelId,
                WallPlayModel.Instance.CurrPoint,
                GamePlayCenter.Instance.WallRegionLevel.target);
        }
        else
        {
            DataStatisticsMgr.Instance.LittleGame_LevelRelive_Wall(
                GamePlayCenter.Instance.RegionLevelId,
                WallPlayModel.Instance.CurrPoint,
                GamePlayCenter.Instance.WallRegionLevel.target);
        }
    }

    /// <summary>
    /// Raised at the end of ContinueLevel, after the new control stage has begun.
    /// </summary>
    public event Action onContinueLevel;
    //继续游戏->通过广告调用
    public void ContinueLevel()
    {
        // Enters WaitResult with the second argument true before rebuilding. It rebuilds the self
        // player at index 0 from SelfPlayerMarbles with fresh detail data, appends their ids to
        // pointMarble, and spawns marble 0 at a random spawn point. InitRoundInfo drops the round
        // backups, so BackRound is unavailable in the first continued round.
        WallPlayModel.Instance.ChangeGameState(WallPlayModel.WallPlayGameState.WaitResult, true);
        InitRoundInfo();
        GamePlay_PlayerInfo player = new GamePlay_PlayerInfo();
        player.playerId = GamePlayCenter.Instance.selfId;
        for (int i = 0, count = GamePlayCenter.Instance.SelfPlayerMarbles.Count; i < count; i++)
        {
            player.marbles.Add(GamePlay_MarbleDetail.CreateNewData(BooksModel.Instance.GetMarbleDetail(GamePlayCenter.Instance.SelfPlayerMarbles[i])));
        }
        WallPlayModel.Instance.componentPlayerInfo[0] = new PlayComponent_PlayerInfo(player);
        for (int i = 0; i < WallPlayModel.Instance.SelfPlayer.TotalMarbles.Count; i++)
        {
            pointMarble.Add(WallPlayModel.Instance.SelfPlayer.TotalMarbles[i].uniqueId);
        }
        WallPlayModel.Instance.SetCurrPlayerMarbleIndex(0);
        CreatePlayerCurrMarble(false);
        PlayerCtrl();
        onContinueLevel?.Invoke();
    }

    /// <summary>
    /// 点击换一个球按钮，能被点击的前提是玩家当前处于控制环节
    /// </summary>
    public bool CanChangeMarble()
    {
        // The change button is allowed only during the control stage.
        if (WallPlayModel.Instance.CurrGameState == WallPlayModel.WallPlayGameState.PlayerCtrl)
        {
            return true;
        }
        return false;
    }

    public void ChangeMarble()
    {
        if (!CanChangeMarble()) return;
    }

    //次球复活
    public void Replay()
    {
    }

    //创建当前玩家操作的球
    public void CreatePlayerCurrMarble(bool backRound = false)
    {
        //目前默认为随机球位
        LevelSceneData_Wall levelData = GamePlayCenter.Instance.WallLevelData;
        // marbleTran01 must hold at least one entry. Random.Range with int bounds excludes the
        // maximum, so the index lies in [0, Count - 1], and an empty list cannot be indexed.
        LevelSceneData_Base.LevelTransform tran = levelData.marbleTran01[UnityEngine.Random.Range(0, levelData.marbleTran01.Count)];
        // With backRound set, the position comes from lastRoundInfo, which must then be non-null;
        // rotation and scale still come from the random entry.
        Vector3 pos = backRound ? lastRoundInfo.originPos : new Vector3(tran.positionX, tran.positionY, 0f);
        Vector3 euler = new Vector3(0, 0, tran.eulerZ);
        Vector3 scale = new Vector3(tran.scaleX, tran.scaleY, 1);
        UnitComponent_Transform unitComponent_Transform =
            new UnitComponent_Transform(pos, euler, scale);
        // Spawns the model's current marble for player 0, using its id, static id, detail data and
        // slot index.
        AddPlayerMarble(WallPlayModel.Instance.CurrPlayerMarble.uniqueId, WallPlayModel.Instance.CurrPlayerMarble.marbleDetail.staticId, unitComponent_Transform, 0, WallPlayModel.Instance.CurrPlayerMarbleIndex, WallPlayModel.Instance.CurrPlayerMarble.marbleDetail);
    }
    /// <summary>
    /// Overload used after reselection: the marble reappears at the given position, with rotation
    /// and scale taken from a random spawn entry.
    /// </summary>
    public void CreatePlayerCurrMarble(Vector3 pos)
    {
        LevelSceneData_Wall levelData = GamePlayCenter.Instance.WallLevelData;
        LevelSceneData_Base.LevelTransform tran = levelData.marbleTran01[UnityEngine.Random.Range(0, levelData.marbleTran01.Count)];
        Vector3 euler = new Vector3(0, 0, tran.eulerZ);
        Vector3 scale = new Vector3(tran.scaleX, tran.scaleY, 1);
        UnitComponent_Transform unitComponent_Transform =
            new UnitComponent_Transform(pos, euler, scale);
        AddPlayerMarble(WallPlayModel.Instance.CurrPlayerMarble.uniqueId, WallPlayModel.Instance.CurrPlayerMarble.marbleDetail.staticId, unitComponent_Transform, 0, WallPlayModel.Instance.CurrPlayerMarbleIndex, WallPlayModel.Instance.CurrPlayerMarble.marbleDetail);
    }

    void CheckEndWait()
    {
        // Unsubscribes first, so the wait-over notification triggers this handler only once per
        // launch.
        WallPlayModel.Instance.componentLevelInfo.SetOnWaitResultOver(CheckEndWait, false);
        //检查球状态
        CheckMarbleState();
        // Scoring runs before the delay is scheduled because CheckMarbleState may set
        // waitEffectTime, which the delay reads now. For example, any score change gives 2.0 + 0.3
        // = 2.3 seconds before NextRound.
        SingletonMono<IEManager>.Instance.DelayAction(NextRoundWaitTime, NextRound);
    }

    //检查球状态
    void CheckMarbleState()
    {
        // Recomputes a score for each registered marble that still has a scene ctrl and is not out
        // or dead. Only marbles listed in CurrRoundActivedMarble apply the difference. For
        // example, a marble stored at 3 that now rests on an area worth 5 reports +2 and stores 5,
        // while one that rolled off every point area reports -3.
        bool isPointChange = false;
        int totalPointChange = 0;
        //遍历加分列表
        for (int i = 0; i < pointMarble.Count; i++)
        {
            int uniqueId = pointMarble[i];
            if (WallPlayModel.Instance.componentLevelUnit.IsExistGameUnitCtrlDic(uniqueId))
            {
                //获取球
                PlayerMarbleCtrl marble = WallPlayModel.Instance.componentLevelUnit.GetFromGameUnitCtrlDic(uniqueId) as PlayerMarbleCtrl;
                if (marble != null && !marble.unitInfo.componentMarbleState.IsOutOrDie)
                {
                    //未出局或者死亡 
                    MapPartInfo highLayerPointArea = GetHighLayerPointArea(marble);
                    // A marble resting on no point area scores 0.
                    int point = highLayerPointArea != null ? GetPointByPointArea(highLayerPointArea.staticId) : 0;
                    //如果球本轮行动不是空值
                    if (WallPlayModel.Instance.componentLevelInfo.CurrRoundActivedMarble.Contains(uniqueId))
                    {
                        int lastPoint = marble.unitInfo.WallPoint;
                        int differPoint = point - lastPoint;
                        if (differPoint != 0)
                        {
                            isPointChange = true;
                        }
                        // The delta is reported even when it is 0.
                        onGetPoint?.Invoke(marble.transform.position, differPoint);
                        totalPointChange += differPoint;
                        marble.unitInfo.SetWallPoint(point);
                    }
                }
            }
        }
        //如果分数变化，设置结果展示时间
        if (isPointChange)
        {
            // A score change holds the next round for the 2-second effect on top of the 0.3-second
            // base.
            SetWaitEffectTime(2.0f);
        }
        // The active-marble set is cleared after scoring so the next round starts empty, and the
        // summed delta is applied to the total in one step.
        WallPlayModel.Instance.componentLevelInfo.ClearRoundActivedMarble();
        WallPlayModel.Instance.ChangePoint(totalPointChange);
    }

    /// <summary>
    /// Among the map parts the marble stands on whose static id is in the level's pointArea list,
    /// picks the one with the greatest layer. The comparison is strict and starts at 0, so a part
    /// with layer 0 is never chosen, and on a tie the first one iterated wins.
    /// </summary>
    MapPartInfo GetHighLayerPointArea(PlayerMarbleCtrl marble)
    {
        MapPartInfo info = null;
        int highLayer = 0;
        foreach (var idx in marble.unitInfo.standMapPartDic.Keys)
        {
            if (GamePlayCenter.Instance.WallRegionLevel.pointArea.Contains(marble.unitInfo.standMapPartDic[idx].mapInfo.staticId))
            {
                MapPartCtrl mapPart = WallPlayModel.Instance.componentLevelUnit.GetFromGameUnitCtrlDic(idx) as MapPartCtrl;
                if (mapPart.unitInfo.staticData.layer > highLayer)
                {
                    highLayer = mapPart.unitInfo.staticData.layer;
                    info = mapPart.unitInfo;
                }
            }
        }
        return info;
    }

    /// <summary>
    /// Among the point-area map parts the marble stands on, returns the first whose vertical centre
    /// lies within half its height of the marble, otherwise the one with the smallest remaining
    /// gap. Half height is the sprite's pixel height × 0.005 × y scale; for example, 200 px at
    /// scale 1 gives 1.0, so a distance of 1.4 leaves a gap of 0.4. Gaps of 999 or more are never
    /// picked.
    /// </summary>
    MapPartInfo GetNearestPointArea(PlayerMarbleCtrl marble)
    {
        MapPartInfo info = null;
        float maxdistance = 999;
        foreach (var idx in marble.unitInfo.standMapPartDic.Keys)
        {
            if (GamePlayCenter.Instance.WallRegionLevel.pointArea.Contains(marble.unitInfo.standMapPartDic[idx].mapInfo.staticId))
            {
                MapPartCtrl mapPart = WallPlayModel.Instance.componentLevelUnit.GetFromGameUnitCtrlDic(idx) as MapPartCtrl;
                float halfHeight = mapPart.spriteThis.sprite.rect.height * 0.005f * mapPart.unitInfo.componentTransform.CurrScale.y;
                float distance = marble.unitInfo.componentTransform.CurrPos.y - mapPart.unitInfo.componentTransform.CurrPos.y;
                if (distance < 0) distance = -distance;
                if (distance <= halfHeight) return mapPart.unitInfo;
                else
                {
                    if (distance - halfHeight < maxdistance)
                    {
                        maxdistance = distance - halfHeight;
                        info = mapPart.unitInfo;
                    }
                }
            }
        }
        return info;
    }

    /// <summary>
    /// Maps an area's position in pointArea to the value at the same position in pointAreaValue. An
    /// id that is not found yields index 0, and an index past the value list is clamped to its last
    /// entry; with 4 areas and 3 values, the fourth area scores pointAreaValue[2]. An empty value
    /// list cannot be indexed.
    /// </summary>
    int GetPointByPointArea(int areaStaticId)
    {
        int pointValueIndex = 0;
        for (int i = 0; i < GamePlayCenter.Instance.WallRegionLevel.pointArea.Count; i++)
        {
            if (areaStaticId == GamePlayCenter.Instance.WallRegionLevel.pointArea[i])
            {
                pointValueIndex = i;
                break;
            }
        }
        pointValueIndex = pointValueIndex < GamePlayCenter.Instance.WallRegionLevel.pointAreaValue.Count ? pointValueIndex : GamePlayCenter.Instance.WallRegionLevel.pointAreaValue.Count - 1;
        return GamePlayCenter.Instance.WallRegionLevel.pointAreaValue[pointValueIndex];
    }
    float NextRoundWaitTime
    {
        // Adds 0.3 seconds to whatever remains of the effect time.
        get { return waitEffectTime + 0.3f; }
    }

    /// <summary>
    /// Restarts the effect timer. Any previous countdown is stopped first so that only the new one
    /// writes waitEffectTime, and it reports each updated value through the callback.
    /// </summary>
    void SetWaitEffectTime(float value)
    {
        waitEffectTime = value;
        if (ieReduceWaitEffectTime != null)
        {
            SingletonMono<IEManager>.Instance.StopIE(ieReduceWaitEffectTime);
            ieReduceWaitEffectTime = null;
        }
        SingletonMono<IEManager>.Instance.StartTimeDownFrame(waitEffectTime, (float newValue) =>
        {
            waitEffectTime = newValue;
        }, out ieReduceWaitEffectTime);
    }

    void NextRound()
    {
        // A game-over reply that arrived during the delay ends the loop here.
        if (WallPlayModel.Instance.CurrGameState == WallPlayModel.WallPlayGameState.GameOver)
        {
            return;
        }

        // The round index advances before the next marble is chosen. GetNextCtrlMarble returns -1
        // when no marble is left, which sends a regular game over.
        WallPlayModel.Instance.componentLevelInfo.ChangePlayerRoundIndex(1);
        int nextCtrlMarble = WallPlayModel.Instance.GetNextCtrlMarble();
        if (nextCtrlMarble == -1)
        {
            //当前可操控球代表的玩家，没有球可以操作，说明当前玩家全塞进洞了，则游戏结束
            SendGameOver();
        }
        else
        {
            WallPlayModel.Instance.SetCurrPlayerMarbleIndex(nextCtrlMarble);
            CreatePlayerCurrMarble();
            PlayerCtrl();
        }
        // onNextRound runs after either branch, including the game-over one.
        if (onNextRound != null)
        {
            onNextRound();
        }
    }

    /// <summary>
    /// 判断当前处于控制阶段、轮数大于等于2，且上一轮信息有效时可返回上一球
    /// </summary>
    public bool CanBackRound()
    {
        // Going back needs the control stage, a round index above 1, and a last round with a lower
        // index. After BackRound, PlayerCtrl stores the abandoned round as lastRoundInfo: round 3
        // backed to 2 leaves last at 3 and current at 2. The check then fails, so only one step
        // back is possible until the next round begins.
        if (WallPlayModel.Instance.CurrGameState == WallPlayModel.WallPlayGameState.PlayerCtrl
                && WallPlayModel.Instance.componentLevelInfo.CurrPlayerRoundIndex > 1
                && lastRoundInfo != null
                && lastRoundInfo.roundIndex < currRoundInfo.roundIndex)
        {
            return true;
        }
        return false;
    }

    public void BackRound()
    {
        if (!CanBackRound())
        {
            return;
        }
        // State WaitResult and removed input keep a launch or a second back from interleaving with
        // the rebuild.
        WallPlayModel.Instance.ChangeGameState(WallPlayModel.WallPlayGameState.WaitResult);
        RemovePlayerCtrlStageInputEvent();
        WallPlayModel.Instance.componentLevelInfo.ChangePlayerRoundIndex(-1);
        // Takes the marble at the preceding slot index as the one the previous round controlled.
        int preCtrlMarble = WallPlayModel.Instance.CurrPlayerMarbleIndex - 1;   // 上一轮操控的球
        // 球死亡
        int marbleUniqueId = WallPlayModel.Instance.SelfPlayer.GetMarbleByIndex(preCtrlMarble).uniqueId;
        // The previous marble's state is reset in the player data, and its scene object is removed
        // from both dictionaries. The points it earned are then subtracted; for example, a marble
        // holding 4 points reports -4 and lowers the total by 4.
        WallPlayModel.Instance.SelfPlayer.ResetMarbleState(preCtrlMarble);
        PlayerMarbleCtrl killMarble = WallPlayModel.Instance.componentLevelUnit.GetFromGameUnitCtrlDic(marbleUniqueId) as PlayerMarbleCtrl;
        WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleUniqueId);
        WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitInfoDic(marbleUniqueId);
        // 减去预先加上的分数
        if (killMarble != null)
        {
            WallPlayModel.Instance.ChangePoint(-killMarble.unitInfo.WallPoint);
            // The rollback is reported with Vector3.back as the position.
            onGetPoint(Vector3.back, -killMarble.unitInfo.WallPoint);
            killMarble.enabled = false;
            GameObject.Destroy(killMarble.gameObject);
        }
        // 销毁当前球
        PlayerMarbleCtrl ctrl = WallPlayModel.Instance.GetCurrPlayerMarble();
        // The marble waiting in this round is destroyed too, and the previous one is respawned at
        // the position saved in lastRoundInfo.
        WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitCtrlDic(ctrl.unitInfo.uniqueId);
        WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitInfoDic(ctrl.unitInfo.uniqueId);
        ctrl.enabled = false;
        GameObject.Destroy(ctrl.gameObject);
        // 创建一下轮操控球
        WallPlayModel.Instance.SetCurrPlayerMarbleIndex(preCtrlMarble);
        CreatePlayerCurrMarble(true);
        PlayerCtrl();
    }

    void InitRoundInfo()
    {
        // Nulling both backups keeps CanBackRound false until two control stages have run.
        currRoundInfo = null;
        lastRoundInfo = null;
    }

    public bool CanReSelectMarble()
    {
        // Reselection is allowed only during the control stage.
        if (WallPlayModel.Instance.CurrGameState == WallPlayModel.WallPlayGameState.PlayerCtrl)
        {
            return true;
        }
        return false;
    }

    //可重选球列表
    public void BeginReselectMarble()
    {
        if (!CanReSelectMarble())
        {
            return;
        }

        // Builds the slot indices the player may replace: marbles no longer alive or flagged
        // isCurrRoundDone by PlayerPushMarble. For example, with slot 0 played, slot 1 current and
        // slot 2 dead, the list is {0, 2}.
        List<int> marbleIds = GamePlayCenter.Instance.SelfPlayerMarbles;

        List<int> marblePos = new List<int>();
        PlayComponent_PlayerInfo playerInfo = WallPlayModel.Instance.SelfPlayer;
        for (int i = 0; i < playerInfo.TotalMarbles.Count; i++)
        {
            if (!playerInfo.GetMarbleIsAliveByIndex(i) || playerInfo.TotalMarbles[i].isCurrRoundDone)
            {
                marblePos.Add(i);
            }
        }
        ReSelectMarbleCtrl.Instance.Init(marbleIds, marblePos);
        UIData_ReSelectMarble data = new UIData_ReSelectMarble();
        // EndReSelectMarble runs when the window closes.
        data.onClose += EndReSelectMarble;
        UIManager.OpenUIWindow<ReSelectMarbleWindow>(data);
    }

    /// <summary>
    /// Raised only after at least one marble was replaced and the current marble has been
    /// respawned.
    /// </summary>
    public event Action onEndReSelectMarble;
    public void EndReSelectMarble()
    {
        // Returns early outside the control stage. It also returns when every NewMarble entry is
        // -1, which leaves the round untouched.
        if (!CanReSelectMarble())
        {
            return;
        }

        List<int> pos = new List<int>();
        List<int> marbleId = new List<int>();
        // NewMarble holds one entry per slot, with -1 meaning unchanged. For example, {-1, 12, -1}
        // gives pos {1} and marbleId {12}.
        for (int i = 0; i < ReSelectMarbleModel.Instance.NewMarble.Length; i++)
        {
            if (ReSelectMarbleModel.Instance.NewMarble[i] != -1)
            {
                pos.Add(i);
                marbleId.Add(ReSelectMarbleModel.Instance.NewMarble[i]);
            }
        }
        if (pos.Count == 0)
        {
            return;
        }
        //替换球
        if (!GamePlayCenter.Instance.isWallReplay)
        {
            // Outside a replay, the snapshot follows the new choice as well.
            ChangeOriginPlayerMarble(pos, marbleId);
        }
        // The new ids reach GamePlayCenter and the model's self player before the current marble
        // is rebuilt, so the respawn uses the updated marble data.
        GamePlayCenter.Instance.ChangeSelfPlayerMarble(pos, marbleId);
        WallPlayModel.Instance.SelfPlayer.ChangeMarble(pos, marbleId);
        //切换为等待阶段
        WallPlayModel.Instance.ChangeGameState(WallPlayModel.WallPlayGameState.WaitResult);
        //移除小游戏操作阶段输入事件
        RemovePlayerCtrlStageInputEvent();
        //销毁当前球并记录位置
        PlayerMarbleCtrl marble = WallPlayModel.Instance.GetCurrPlayerMarble();
        // The position is read before destruction so the replacement appears where the old marble
        // stood. The PlayerCtrl that follows records a round with the same index, which keeps
        // CanBackRound false for this round.
        Vector3 currPos = marble.unitInfo.componentTransform.CurrPos;
        WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitCtrlDic(marble.unitInfo.uniqueId);
        WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitInfoDic(marble.unitInfo.uniqueId);
        marble.enabled = false;
        GameObject.Destroy(marble.gameObject);
        CreatePlayerCurrMarble(currPos);
        PlayerCtrl();
        if (onEndReSelectMarble != null)
        {
            onEndReSelectMarble();
        }
    }

    /// <summary>
    /// Acts only for the self player; other player ids are ignored. The marble's stored points are
    /// taken back, so 5 points send -5 to onGetPoint and the total, and its stored score resets to
    /// 0.
    /// </summary>
    public void MarbleOut(int playerId, int marbleId, bool isDead, int holeId)
    {
        if (WallPlayModel.Instance.IsSelfPlayerById(playerId))
        {
            PlayerMarbleInfo marbleInfo = WallPlayModel.Instance.componentLevelUnit.GetFromGameUnitInfoDic(marbleId) as PlayerMarbleInfo;
            //计算得分
            int point = marbleInfo.WallPoint;
            int lastPoint = 0 - point;
            if (onGetPoint != null)
            {
                onGetPoint(marbleInfo.componentTransform.CurrPos, lastPoint);
            }
            WallPlayModel.Instance.ChangePoint(lastPoint);
            marbleInfo.SetWallPoint(0);
            //把球从场景中移除
            ShowMarbleOutEffect(playerId, false, WallPlayModel.Instance.componentLevelUnit.TotalGameUnitCtrl[marbleId].transform.localPosition);
            WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
            WallPlayModel.Instance.componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);
            // With the ctrl entry removed, CheckMarbleState no longer scores this marble, since it
            // only scores marbles still in the ctrl dictionary.
            WallPlayModel.Instance.SelfPlayer.ChangeMarbleState(marbleId, MarbleState.Out);
        }
    }

    /// <summary>
    /// Spawns a text effect at the given local position under the prop root and destroys it after 1
    /// second. isDead chooses between the text keys, and isSelfGet chooses among the keys of the
    /// dead case.
    /// </summary>
    void ShowMarbleOutEffect(int playerId, bool isDead, Vector3 effectPos)
    {
        //处理出局的情报
        //是否是自己抢到的
        bool isSelfGet = false;
        UIItemMarbleOutEffect effect = GameObject.Instantiate(ResourceManager.Load<UIItemMarbleOutEffect>("killEffectItem"));
        if (effect != null)
        {
            if (!isDead)
            {
                effect.SetKillText("D_ETEX_jstt_00");
            }
            else
            {
                if (isSelfGet)
                {
                    effect.SetKillText("D_ETEX_kill_00");
                }
                else
                {
                    effect.SetKillText("D_ETEX_kill_01");
                }
            }
            effect.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
            effect.transform.localPosition = effectPos;
            SingletonMono<IEManager>.Instance.DelayAction(1.0f, () =>
            {
                // The null checks cover an effect that was already destroyed before the delay
                // ended.
                if (effect != null && effect.gameObject != null)
                {
                    GameObject.Destroy(effect.gameObject);
                }
            });
        }
    }

    /// <summary>
    /// Static ids of reward units collected this level. InitData replaces it with an empty list,
    /// and MakeSettleGetResource pays it out on a win.
    /// </summary>
    public List<int> LevelRewardUnit { get; private set; }

    public Action<CFG_RewardUnit, Vector3, int> onGetLevelRewardUnit;
    public void GetLevelRewardUnit(RewardUnitInfo unit)
    {
        // Reward types 3 and 4 are neither recorded nor announced.
        if (unit.staticData.rewardType == 4 || unit.staticData.rewardType == 3)
        {
            return;
        }
        LevelRewardUnit.Add(unit.staticId);
        // Listeners get the config row, the unit's position and 0.
        onGetLevelRewardUnit?.Invoke(unit.staticData, unit.componentTransform.CurrPos, 0);
    }

    #region 玩家的输入控制

    /// <summary>
    /// Accumulates time between drag vibrations. Starting at 1 lets the first change vibrate at
    /// once when the configured interval is about 1 second or less.
    /// </summary>
    private float shakeInterval = 1f;                                       //震动反馈间隔
    /// <summary>
    /// Starts at -1, so the first drag rate seen counts as a change.
    /// </summary>
    private float lastMouseDisRate = -1f;                                   //上一次震动反馈时的大小
    /// <summary>
    /// A screen-pixel margin computed once from Screen.height when the instance is created. A
    /// 2048-pixel-high screen gives 320, so presses within 320 px of the bottom or top edge do not
    /// start aiming.
    /// </summary>
    private float limitMouseCtrl = 160f / 1024f * Screen.height;            //点击开始瞄准的限制范围(左右上)
    /// <summary>
    /// Press and release are ignored while SetIsCtrlMenu has set isCtrlMenu.
    /// </summary>
    private bool PlayerInputEnable
    {
        get
        {
            return !isCtrlMenu;
        }
    }
    private bool isCtrlMenu;

    //鼠标交互的取消判定区
    private List<Vector2> cancelArea = new List<Vector2>();

    private void PlayerInputInit()
    {
        isCtrlMenu = false;
    }

    /// <summary>
    /// InitData resets this to false through PlayerInputInit.
    /// </summary>
    public void SetIsCtrlMenu(bool value)
    {
        isCtrlMenu = value;
    }

    /// <summary>
    /// Guards against registering the mouse handlers twice; removal resets it unconditionally.
    /// </summary>
    private bool isAddPlayerInputEvent = false;
    public void AddPlayerCtrlStageInputEvent()
    {
        if (isAddPlayerInputEvent)
        {
            return;
        }
        isAddPlayerInputEvent = true;
        AddMouseEvent();
    }

    public void RemovePlayerCtrlStageInputEvent()
    {
        isAddPlayerInputEvent = false;
        RemoveMouseEvent();
    }

    /// <summary>
    /// The launch is applied before WaitResult removes input and waits for the end of movement. The
    /// slot is then flagged done for this round, which BeginReselectMarble reads.
    /// </summary>
    public void PlayerPushMarble(Vector3 force)
    {
        WallPlayModel.Instance.GetCurrPlayerMarble().unitInfo.PlayerPushMarble(force);
        WaitResult();
        WallPlayModel.Instance.SelfPlayer.SetMarbleRoundDoneByIndex(WallPlayModel.Instance.CurrPlayerMarbleIndex);
    }

    #region 外部鼠标

    //鼠标按下时候的坐标
    private Vector2 originMousePos;
    //当前鼠标的坐标
    private Vector2 currMousePos;
    //鼠标拉伸的距离
    private float currMouseDis;
    //鼠标拉伸的距离占比
    protected float mouseDisRate;
    //鼠标力度的系数(发射速度/当前发射能拉动的最大值，二次平滑)
    protected float mouseForceRate;

    /// <summary>
    /// Set between an accepted press and its release. It blocks a second press and makes a release
    /// without a press do nothing.
    /// </summary>
    private bool isLeftMouseDown;
    /// <summary>
    /// The launch direction is the unit drag vector with both axes negated, so the marble moves
    /// opposite to the drag.
    /// </summary>
    protected Vector3 finallForceDir;

    private Vector3 clickScenePos;
    private Vector3 tarScenePos;
    private RaycastHit2D[] hits;

    /// <summary>
    /// Registers press and release on button 0; the per-frame axis handler is added only on an
    /// accepted press.
    /// </summary>
    private void AddMouseEvent()
    {
        PlayerInputMgr.Instance.SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left);
        PlayerInputMgr.Instance.SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left);
    }

    private void RemoveMouseEvent()
    {
        PlayerInputMgr.Instance.SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left, false);
        PlayerInputMgr.Instance.SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left, false);
    }

    //鼠标的坐标差
    private Vector2 MouseDir
    {
        get
        {
            // Screen-space drag vector from the press point to the current pointer.
            return currMousePos - originMousePos;
        }
    }

    private float MaxDragDis
    {
        get
        {
            // Drag length in screen pixels that yields full force, read from the app config.
            return SingletonInstance<AppCenter>.GetInstance().config.maxDragDis;
        }
    }

    /// <summary>
    /// Updates the pointer and may vibrate. When the drag rate differs from the last one, frame
    /// time accumulates in shakeInterval until it reaches the configured interval; it then resets
    /// to 0 and fires a drag vibration. The comparison uses mouseDisRate from the previous
    /// GetMouseDisRate, because callers compute the new rate afterwards.
    /// </summary>
    private void SetCurrMousePos(Vector2 pos)
    {
        if (currMousePos != pos)
        {
            currMousePos = pos;

            if (lastMouseDisRate != mouseDisRate)
            {
                lastMouseDisRate = mouseDisRate;

                shakeInterval += Time.deltaTime;
                if (shakeInterval >= GameConfigCtrl.Instance.shakeInterval)
                {
                    shakeInterval = 0f;

                    //震动反馈
                    ShakeMgr.Instance.Shake_CtrlDrag();
                }
            }
        }
    }

    /// <summary>
    /// Hook for subclasses, run after each rate update.
    /// </summary>
    public virtual void Input_MouseAxis_Extend() { }
    //每次更新鼠标位置时需要计算的值
    private void GetMouseDisRate()
    {
        // Distance is clamped to MaxDragDis, so the rate lies in [0, 1] and the force rate is its
        // square. With MaxDragDis 200, a 100-pixel drag gives rate 0.5, force rate 0.25 and, with
        // maxForceValue 30, a force of 7.5; a 300-pixel drag clamps to 1 and 30.
        currMouseDis = Vector2.Distance(currMousePos, originMousePos);
        //限制最大拉伸距离
        if (currMouseDis > MaxDragDis)
        {
            currMouseDis = MaxDragDis;
        }
        //鼠标拉伸占比
        mouseDisRate = currMouseDis / MaxDragDis;
        //鼠标力度系数
        mouseForceRate = Mathf.Pow(mouseDisRate, 2);

        //扩展
        Input_MouseAxis_Extend();
    }

    public event Action<Vector2> onInput_MouseDown_Left;
    private void Input_MouseDown_Left()
    {
        // A press is accepted only when input is enabled, the model is in the control stage, the
        // pointer is inside the vertical band and not over UI, and no press is already active.
        if (!PlayerInputEnable) return;
        if (!CheckInput_LeftMouseDown()) return;
        if (isLeftMouseDown) return;
        isLeftMouseDown = true;

        //初始化操作阶段
        originMousePos = Input.mousePosition;
        // Origin and current start equal, so the initial rate and force are 0, and the indicator
        // shows zero strength with the last rotation.
        SetCurrMousePos(originMousePos);
        GetMouseDisRate();

        ShowCtrlInfoItem(mouseRotation, mouseDisRate, mouseForceRate, mouseForceRate * maxForceValue, originMousePos);

        // Per-frame tracking starts only now and is removed on release.
        PlayerInputMgr.Instance.SetMouseAxisAction(Input_MouseAxis);

        if (onInput_MouseDown_Left != null)
        {
            onInput_MouseDown_Left(Input.mousePosition);
        }
    }

    public event Action<Vector2> onInput_MouseAxis;
    private void Input_MouseAxis()
    {
        SetCurrMousePos(Input.mousePosition);
        // The angle is refreshed before the rate, and both feed the indicator.
        mouseRotation.z = GetMouseAngle();
        GetMouseDisRate();

        ChangeCtrlInfoItem(mouseRotation, mouseDisRate, mouseForceRate, mouseForceRate * maxForceValue, currMousePos);

        if (onInput_MouseAxis != null)
        {
            onInput_MouseAxis(Input.mousePosition);
        }
    }

    //获取鼠标拉伸方向角度
    private float GetMouseAngle()
    {
        // Converts the drag vector to degrees and adds 90. A straight-down drag (0, -1) gives -90
        // + 90 = 0, and a drag to the right gives 90.
        return 180 / Mathf.PI * (Mathf.Atan2(MouseDir.y, MouseDir.x)) + 90f;
    }

    //清空上次的按下期间的数据
    private void ClearMouseInput()
    {
        // Ends an active press without launching: it unsubscribes tracking and hides the indicator
        // as not shot.
        if (!isLeftMouseDown) return;
        isLeftMouseDown = false;
        PlayerInputMgr.Instance.SetMouseAxisAction(Input_MouseAxis, false);

        HideCtrlInfoItem(false);
    }

    /// <summary>
    /// Subclass veto: returning false cancels the launch after the direction is computed.
    /// </summary>
    public virtual bool Input_MouseUp_Left_Extend() { return true; }
    public event Action onInput_MouseUp_Left;
    private void Input_MouseUp_Left()
    {
        //这里相当于没退，不要触发下面的了
        if (!PlayerInputEnable) return;
        // A release without an accepted press is ignored. Tracking stops before any cancel check,
        // and onInput_MouseUp_Left fires even for releases that are later cancelled.
        if (!isLeftMouseDown) return;
        isLeftMouseDown = false;
        PlayerInputMgr.Instance.SetMouseAxisAction(Input_MouseAxis, false);
        if (onInput_MouseUp_Left != null)
        {
            onInput_MouseUp_Left();
        }

        // A cancelled release hides the indicator without a shot.
        if (!CheckInput_LeftMouseUp())
        {
            HideCtrlInfoItem(false);
            return;
        }
        // For example, a drag of (0, -50) normalises to (0, -1) and flips to (0, 1), launching
        // upward.
        finallForceDir = MouseDir;
        finallForceDir = finallForceDir.normalized;
        finallForceDir.y = -finallForceDir.y;
        finallForceDir.x = -finallForceDir.x;

        if (!Input_MouseUp_Left_Extend())
        {
            HideCtrlInfoItem(false);
            return;
        }

        HideCtrlInfoItem(true);

        // The force magnitude is mouseForceRate × maxForceValue, for example 0.25 × 30 = 7.5 along
        // the flipped direction.
        PlayerPushMarble(finallForceDir * mouseForceRate * maxForceValue);
    }


    private bool CheckInput_LeftMouseDown()
    {
        if (!WallPlayModel.Instance.IsPlayerCtrlStage)
        {
            return false;
        }

        // Rejects presses inside the bottom or top margin of limitMouseCtrl pixels.
        if (Input.mousePosition.y < limitMouseCtrl || Input.mousePosition.y > Screen.height - limitMouseCtrl)
        {
            return false;
        }

        // This uses touch 0 when a touch exists, otherwise the mouse pointer (-1); presses over a
        // UI element do not start aiming.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            return false;
        }
        return true;
    }

    private bool CheckInput_LeftMouseUp()
    {
        // A launch needs the control stage, a release outside every cancel rectangle, and a force
        // rate of at least 0.01. Since the rate is squared, that means a drag of at least 10% of
        // MaxDragDis.
        if (WallPlayModel.Instance.IsPlayerCtrlStage)
        {
            if (IsInCancelArea(currMousePos))
            {
                return false;
            }
            if (mouseForceRate >= 0.01f)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsInCancelArea(Vector2 point)
    {
        // cancelArea holds pairs of minimum and maximum corners. A point on an edge counts as
        // inside, and a trailing unpaired entry is ignored.
        for (int i = 0; i < cancelArea.Count; i += 2)
        {
            if (cancelArea.Count > i + 1 && point.x >= cancelArea[i].x && point.x <= cancelArea[i + 1].x && point.y >= cancelArea[i].y && point.y <= cancelArea[i + 1].y)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces all cancel rectangles; null clears them and null entries are skipped. Each image
    /// becomes a rectangle of its rect size centred on its screen position, so a 100 × 60 image at
    /// (500, 300) gives corners (450, 270) and (550, 330).
    /// </summary>
    public void SetCancelArea(Image[] areas)
    {
        cancelArea.Clear();
        if (areas == null)
        {
            return;
        }

        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i] != null)
            {
                float width = areas[i].rectTransform.rect.width * 0.5f;
                float height = areas[i].rectTransform.rect.height * 0.5f;
                Vector2 pos = UITools.GetScreenPosByUI(areas[i].transform as RectTransform);
                cancelArea.Add(new Vector2(pos.x - width, pos.y - height));
                cancelArea.Add(new Vector2(pos.x + width, pos.y + height));
            }
        }
    }

    #endregion

    #region 创建角度提示物体

    protected CtrlInfoItem ctrlInfoItem;

    /// <summary>
    /// Created hidden under the prop root on each StartGame; the show, change and hide methods
    /// below need it to exist.
    /// </summary>
    public void CreateCtrlInfoItem()
    {
        ctrlInfoItem = GameObject.Instantiate(ResourceManager.Load<CtrlInfoItem>("CtrlInfoItem"));
        ctrlInfoItem.gameObject.SetActive(false);
        ctrlInfoItem.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
        ctrlInfoItem.transform.localPosition = Vector3.zero;
        ctrlInfoItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
        ctrlInfoItem.transform.localScale = Vector3.one;
    }

    //显示UI提示
    private Action<Vector2> onShowCtrlInfoItem;
    /// <summary>
    /// Null actions are ignored, and isAdd chooses between subscribing and unsubscribing.
    /// </summary>
    public void SetOnShowCtrlInfoItem(Action<Vector2> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onShowCtrlInfoItem += action;
        }
        else
        {
            onShowCtrlInfoItem -= action;
        }
    }
    /// <summary>
    /// Prepares the indicator with the current glove effect id and the current marble's aim line
    /// and quality, and moves it onto the marble before the first update. onCtrlStateChange
    /// receives false while aiming.
    /// </summary>
    public void ShowCtrlInfoItem(Vector3 rotation, float disRate, float forceRate, float forceValue, Vector2 originPos)
    {
        ctrlInfoItem.ShowCtrlReady(BooksModel.Instance.CurrEffectGlove.id);
        ctrlInfoItem.SetAimLine(WallPlayModel.Instance.GetCurrPlayerMarble().unitInfo.componentMarbleMove.MarbleAimLine,
            WallPlayModel.Instance.GetCurrPlayerMarble().unitInfo.staticData.marbleQuality);
        ctrlInfoItem.transform.localPosition = WallPlayModel.Instance.GetCurrPlayerMarble().unitInfo.componentTransform.CurrPos;
        ChangeCtrlInfoItem(rotation, disRate, forceRate, forceValue, originPos);
        if (onShowCtrlInfoItem != null)
        {
            onShowCtrlInfoItem(originPos);
        }
        if (onCtrlStateChange != null)
        {
            onCtrlStateChange(false);
        }
    }

    //改变提示UI
    private Action<Vector2, float, float> onChangeCtrlInfoItem;

    /// <summary>
    /// Same subscribe rule as SetOnShowCtrlInfoItem; listeners get the pointer position, the drag
    /// rate and the force rate.
    /// </summary>
    public void SetOnChangeCtrlInfoItem(Action<Vector2, float, float> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onChangeCtrlInfoItem += action;
        }
        else
        {
            onChangeCtrlInfoItem -= action;
        }
    }
    public void ChangeCtrlInfoItem(Vector3 dir, float disRate, float forceRate, float force, Vector2 currPos)
    {
        ctrlInfoItem.ChangeRotate(dir);
        // The fill fraction is force over the configured maximum shot velocity, for example 7.5 /
        // 30 = 0.25.
        float forcePercent = force / SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity;
        ctrlInfoItem.SetForceText(force);
        ctrlInfoItem.SetForceSprite(forcePercent);

        if (onChangeCtrlInfoItem != null)
        {
            onChangeCtrlInfoItem(currPos, disRate, forceRate);
        }
    }

    //隐藏UI提示
    private Action<bool> onHideCtrlInfoItem;
    /// <summary>
    /// Same subscribe rule; listeners learn whether the release ended in a shot.
    /// </summary>
    public void SetOnHideCtrlInfoItem(Action<bool> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onHideCtrlInfoItem += action;
        }
        else
        {
            onHideCtrlInfoItem -= action;
        }
    }
    /// <summary>
    /// A shot plays the indicator's shot display, and anything else hides it; onCtrlStateChange
    /// then receives true.
    /// </summary>
    public void HideCtrlInfoItem(bool isShot)
    {
        if (isShot)
        {
            ctrlInfoItem.ShowCtrlShot();
        }
        else
        {
            ctrlInfoItem.HideCtrl();
        }
        if (onHideCtrlInfoItem != null)
        {
            onHideCtrlInfoItem(isShot);
        }
        if (onCtrlStateChange != null)
        {
            onCtrlStateChange(true);
        }
    }

    #endregion

    //监听操作方式状态
    public Action<bool> onCtrlStateChange;

    #endregion
}
