/*
 * Runs one circle-marble match: it builds the level from scene data, takes the player's drag on
 * the screen as a shot, waits for the physics to settle and then scores the round. StartGame
 * creates the model data, the map units, the opponent's marbles and the aim indicator. It then
 * runs optional notices and guides, and that chain ends in PlayerCtrl, which opens a round and
 * turns on mouse input. A release calls PlayerPushMarble, which moves the state to WaitResult.
 * When the wait ends, CheckMarbleState decides between the next round, the next marble, losing
 * control HP or ending the game. Undo (BackRound), reselecting a marble, reviving and leaving all
 * act on the same CirclePlayModel singleton state and on the two RoundInfo snapshots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CirclePlayCtrl : SingletonInstance<CirclePlayCtrl>
{
    /// <summary>
    /// Pool of spawn transforms copied from marbleTran02 at map creation; GetRandomMarbleTran
    /// removes each entry it hands out, so marbles placed from the pool don't share a spot until it
    /// runs dry.
    /// </summary>
    private List<LevelSceneData_Base.LevelTransform> marbleTrans = new();

    /// <summary>
    /// Scale for a shot's speed: force = direction * mouseForceRate * maxForceValue. PlayerCtrl
    /// overwrites it each round with the current marble's TotalMaxSpeed, so 30 holds only until the
    /// first round starts.
    /// </summary>
    public float maxForceValue = 30f;

    /// <summary>
    /// Only z is ever written, in Input_MouseAxis, and it is handed to the aim indicator as its
    /// rotation.
    /// </summary>
    public Vector3 mouseRotation = Vector3.zero;

    /// <summary>
    /// Seconds collected toward the next drag vibration. It starts at 1 so the first change in drag
    /// strength can vibrate at once when the configured interval is 1 second or less.
    /// </summary>
    private float shakeInterval = 1f;
    /// <summary>
    /// Starts at -1, a value mouseDisRate can't take because it is never negative, so the first
    /// comparison in SetCurrMousePos always differs.
    /// </summary>
    private float lastMouseDisRate = -1f;
    /// <summary>
    /// Height of the top and bottom screen bands where a press can't start a drag. It is read from
    /// Screen.height once, when the object is built; on a 1280-pixel-high screen it is 0.15625 *
    /// 1280 = 200 pixels.
    /// </summary>
    private float limitMouseCtrl = 0.15625f * Screen.height;
    /// <summary>
    /// Screen rectangles stored as flat pairs, lower-left corner then upper-right corner;
    /// SetCancelArea fills it and IsInCancelArea reads it two entries at a time.
    /// </summary>
    private List<Vector2> cancelArea = new();

    /// <summary>
    /// Counts calls to PlayerCtrl since FirstRound set it to 0. It is separate from the model's
    /// CurrPlayerRoundIndex, which BackRound can lower; this count only goes up.
    /// </summary>
    private int roundIndex;
    public Action<int> onPlayerCtrl;
    public GameSettle_GetResource settleGetResource;
    /// <summary>
    /// Marbles knocked off the map during the current shot. PlayerCtrl resets it, and
    /// CheckMarbleState and the delayed callback in MarbleReadyToOut add to it; if it stays at 0,
    /// the round costs control HP.
    /// </summary>
    private int outMarbleCount;
    /// <summary>
    /// Callbacks run once per round after NextRound has started the new round. InitData clears them
    /// before CreateLevelMap, so only obstacles of the current map are subscribed.
    /// </summary>
    private Action onNextRound;
    /// <summary>
    /// Snapshot of the round now being played; PlayerCtrl moves it into lastRoundInfo before making
    /// a new one, so BackRound can undo one shot.
    /// </summary>
    private RoundInfo currRoundInfo;
    private RoundInfo lastRoundInfo;

    /// <summary>
    /// Records where the shot marble stood, which marble it was and the model's round number, plus
    /// two outcomes that CheckMarbleState sets after the shot: whether the marble reached the core
    /// area and whether HP was lost.
    /// </summary>
    private class RoundInfo
    {
        public int roundIndex;
        public bool enterCoreArea;
        public bool isLoseHp;
        public Vector3 originPos;
        public int marbleIndex;

        public RoundInfo(Vector3 pos, int marbleIndex, int roundIndex)
        {
            originPos = pos;
            this.marbleIndex = marbleIndex;
            this.roundIndex = roundIndex;
        }
    }

    /// <summary>
    /// Builds the two players and starts the match. The local player goes first in the list and
    /// takes marble details from BooksModel; the opponent goes second and is built from two
    /// parallel lists of ids and levels, indexed by the same i. CreateLevelMap later reads the
    /// opponent from componentPlayerInfo[1]. The statistics call depends on whether this is a level
    /// play or a little game.
    /// </summary>
    public void FakeStart()
    {
        List<GamePlay_PlayerInfo> infos = new();

        var player = new GamePlay_PlayerInfo();
        player.playerId = SingletonInstance<GamePlayCenter>.GetInstance().selfId;
        for (int i = 0, length = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles.Count; i < length; i++)
        {
            player.marbles.Add(GamePlay_MarbleDetail.CreateNewData(
                SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles[i])));
        }

        infos.Add(player);

        player = new GamePlay_PlayerInfo();
        player.playerId = SingletonInstance<GamePlayCenter>.GetInstance().otherId;
        for (int i = 0, length = SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles.Count; i < length; i++)
        {
            {
                int marbleId = SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles[i];
                int level = SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarblesLevel[i];

                player.marbles.Add(GamePlay_MarbleDetail.CreateNewData(marbleId, level));
            }
        }

        infos.Add(player);

        // StartGame runs before the statistics call, so the level begin event is sent after the
        // map and window are already set up.
        StartGame(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId, infos);

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            //打点
            SingletonInstance<DataStatisticsMgr>.GetInstance().Branch_LevelBegin(
                SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId,
                SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType,
                SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles);
        }
        else
        {
            //打点
            SingletonInstance<DataStatisticsMgr>.GetInstance().LittleGame_LevelBegin(
                SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType,
                SingletonInstance<CirclePlayModel>.GetInstance().CurrLevelIndex,
                SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles);
        }
    }

    /// <summary>
    /// Order matters here: the model must be filled before InitData and CreateLevelMap read it, and
    /// InitData clears onNextRound before obstacles subscribe to it. The first round is not started
    /// directly. It starts at the end of a callback chain: the unit-found display, then
    /// CheckLevelNotice, then an optional notice window, then FirstRound.
    /// </summary>
    public void StartGame(int regionLevelId, List<GamePlay_PlayerInfo> players)
    {
        SingletonInstance<CirclePlayModel>.GetInstance().InitData(regionLevelId, players);
        InitData();
        CreateLevelMap();
        CreateCtrlInfoItem();
        
        UIManager.OpenUIWindow<CirclePlayWindow>();

        //显示新地图解锁通知
        if(SingletonInstance<GamePlayCenter>.GetInstance().NewFoundLevelUnits.Count > 0)
        {
            SingletonInstance<LevelUnitFoundCtrl>.GetInstance().BeginShowUnitFound(
                SingletonInstance<GamePlayCenter>.GetInstance().NewFoundLevelUnits,
                CheckLevelNotice
                );
        }
        else
        {
            CheckLevelNotice();
        }
    }

    /// <summary>
    /// Looks up the notice id for this level. If the id has a config row, FirstRound waits until
    /// the notice window closes; otherwise the first round starts at once.
    /// </summary>
    private void CheckLevelNotice()
    {
        //显示本关卡通知
        int noticeId = SingletonInstance<GamePlayCenter>.GetInstance().CheckLevelNotice(SingletonInstance<GamePlayCenter>.GetInstance().CircleLevelData.levelId);
        if (SuperConfig.ConfigDataBase<CFG_LevelNotice>.Contains(noticeId))
        {
            ShowLevelNotice(noticeId);
        }
        else
        {
            FirstRound();
        }
    }

    private void ShowLevelNotice(int id)
    {
        UIManager.OpenUIWindow<LevelNoticeWindow>(new UIData_LevelNotice()
        {
            id = id,
            onClose = FirstRound
        });
    }

    /// <summary>
    /// Resets per-match state: the replay and quit flags, the list of collected reward units, the
    /// per-round obstacle callbacks, the menu input lock and both round snapshots.
    /// </summary>
    private void InitData()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().isCircleReplay = false;
        SingletonInstance<GamePlayCenter>.GetInstance().isCircleQuit = false;
        LevelRewardUnit = new List<int>();
        onNextRound = null;
        PlayerInputInit();
        InitRoundInfo();
    }

    /// <summary>
    /// Places the units in a fixed order: decorations, map parts, obstacles, props, reward units,
    /// the local player's already-shot marbles, the current marble and then the opponent's marbles.
    /// The already-shot marbles and the opponent's marbles both draw from the same random pool, so
    /// the ones created first get first pick.
    /// </summary>
    private void CreateLevelMap()
    {
        LevelSceneData_Circle levelData = SingletonInstance<GamePlayCenter>.GetInstance().CircleLevelData;

        // The pool is rebuilt from a copy of each level transform, so taking entries from it never
        // changes the level data.
        marbleTrans.Clear();

        for (int i = 0; i < levelData.marbleTran02.Count; i++)
        {
            marbleTrans.Add(LevelSceneData_Base.LevelTransform.Copy(levelData.marbleTran02[i]));
        }

        //装饰物
        AddGameUnit(levelData.decorate, levelData.decorateTran, GameUnitType.Decorate);

        //地图
        AddGameUnit(levelData.mapPart, levelData.mapPartTran, GameUnitType.MapPart);

        //障碍物
        AddGameUnit(levelData.obstacle, levelData.obstacleTran, GameUnitType.Obstacle);

        //道具
        AddGameUnit(levelData.prop, levelData.propTran, GameUnitType.Prop);

        //关卡奖励单元
        AddGameUnit(levelData.rewardUnit, levelData.rewardUnitTran, GameUnitType.RewardUnit);

        //已经弹出的弹珠
        CreatePlayerOutMarbles();

        //我方当前弹珠
        CreatePlayerCurrMarble();

        //敌方弹珠
        List<int> allMarbles = new List<int>();
        List<LevelSceneData_Base.LevelTransform> allMarblesTran = new List<LevelSceneData_Base.LevelTransform>();
        List<GamePlay_MarbleDetail> allMarblesDetail = new();
        for (int i = 0; i < SingletonInstance<CirclePlayModel>.GetInstance().componentPlayerInfo[1].TotalMarbles.Count; i++)
        {
            allMarbles.Add(SingletonInstance<CirclePlayModel>.GetInstance().componentPlayerInfo[1].TotalMarbles[i].marbleDetail.staticId);
            allMarblesDetail.Add(SingletonInstance<CirclePlayModel>.GetInstance().componentPlayerInfo[1].TotalMarbles[i].marbleDetail);
        }

        // Each opponent marble gets its own pool transform. With 6 marbles and 4 pool entries
        // left, the last 2 both fall back to marbleTran02[0] through the catch in
        // GetRandomMarbleTran.
        for (int i = 0; i < allMarbles.Count; i++)
        {
            allMarblesTran.Add(GetRandomMarbleTran());
        }


        // Player index 1 selects componentPlayerInfo[1] and tranMarbleRoot[1] in AddPlayerMarble.
        AddGameUnit(allMarbles, allMarblesTran, GameUnitType.PlayerMarble, 1, allMarblesDetail);
    }

    /// <summary>
    /// Turns parallel id and transform lists into units. trans and marbleDetail are read at the
    /// same index i as units, so each must be at least as long as units. marbleDetail is needed
    /// only for PlayerMarble.
    /// </summary>
    private void AddGameUnit(List<int> units, List<LevelSceneData_Base.LevelTransform> trans, GameUnitType type, int playerIndex = 0, List<GamePlay_MarbleDetail> marbleDetail = null)
    {
        for (int i = 0; i < units.Count; i++)
        {
            // An id of 0 marks an empty slot; it is skipped, but the index still advances, so
            // later ids keep their matching transforms.
            if (units[i] == 0) continue;

            int id = UniqueIdGener.GetUniqueId();
            Vector3 pos = new Vector3(trans[i].positionX, trans[i].positionY, 0);
            Vector3 euler = new Vector3(0, 0, trans[i].eulerZ);
            Vector3 scale = new Vector3(trans[i].scaleX, trans[i].scaleY, 1);

            UnitComponent_Transform unitTran = new UnitComponent_Transform(pos, euler, scale);

            switch (type)
            {
                case GameUnitType.Decorate:
                    AddDecorate(id, units[i], unitTran);
                    break;
                case GameUnitType.MapPart:
                    AddMapPart(id, units[i], unitTran);
                    break;
                case GameUnitType.Obstacle:
                    AddObstacle(id, units[i], unitTran);
                    break;
                case GameUnitType.Prop:
                    AddProp(id, units[i], unitTran);
                    break;
                case GameUnitType.RewardUnit:
                    AddLevelRewardUnit(id, units[i], unitTran);
                    break;
                case GameUnitType.PlayerMarble:
                    int _i = i;
                    AddPlayerMarble(id, units[i], unitTran, playerIndex, _i, marbleDetail[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// Decorations go only into the ctrl dictionary, not the info dictionary, so scans of
    /// TotalGameUnitInfo such as CheckMarbleState never see them.
    /// </summary>
    private void AddDecorate(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        DecorateInfo info = new DecorateInfo(uniqueId, staticId, transformInfo);

        DecorateCtrl decorateCtrl = GameObject.Instantiate(ResourceManager.Load<DecorateCtrl>(info.staticData.prefab));
        if (decorateCtrl != null)
        {
            SetGameUnitCtrlTransfom(decorateCtrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranDecorateRoot);

            decorateCtrl.Init(info);

            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(decorateCtrl);
        }
    }

    /// <summary>
    /// Registers the info before the ctrl, then positions the ctrl under the obstacle root and
    /// initialises it with that info.
    /// </summary>
    private void AddObstacle(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        ObstacleInfo info = new ObstacleInfo(uniqueId, staticId, transformInfo);

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);

        ObstacleCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<ObstacleCtrl>(info.staticData.prefab));

        SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranObstacleRoot);

        ctrl.Init(info);

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(ctrl);

        //按时间攻击的障碍物每回合调用一次攻击
        if (ctrl.unitInfo.staticData.beAtkType == 1 || ctrl.unitInfo.staticData.beAtkType == 2)
        {
            // Obstacles whose beAtkType is 1 or 2 get their BeAtkByTime run once at the start of
            // every later round through onNextRound.
            onNextRound += ctrl.unitInfo.BeAtkByTime;
        }
    }

    private void AddMapPart(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        MapPartInfo info = new MapPartInfo(uniqueId, staticId, transformInfo);

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);

        MapPartCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<MapPartCtrl>(info.staticData.prefab));

        SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranMapRoot);

        ctrl.Init(info);

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
    }

    private void AddProp(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        PropInfo info = new PropInfo(uniqueId, staticId, transformInfo);

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);

        PropCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<PropCtrl>(info.staticData.prefab));

        if (ctrl != null)
        {
            SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranPropRoot);

            ctrl.Init(info);

            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        }
    }

    private void AddLevelRewardUnit(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        RewardUnitInfo info = new RewardUnitInfo(false, uniqueId, staticId, transformInfo);

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);

        RewardUnitCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<RewardUnitCtrl>(info.staticData.prefab));

        if (ctrl != null)
        {
            SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranPropRoot);

            ctrl.Init(info);

            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        }
    }

    /// <summary>
    /// The uniqueId passed in is replaced by the id the model already holds for this player's
    /// marble index. A marble then keeps the same id each time it is created again, and Relive and
    /// BackRound can find its ctrl by TotalMarbles[i].uniqueId. Returns the ctrl so callers can set
    /// its circle index.
    /// </summary>
    private PlayerMarbleCtrl AddPlayerMarble(int uniqueId, int staticId, UnitComponent_Transform transformInfo, int playerIndex, int marbleIndex, GamePlay_MarbleDetail marbleDetail)
    {
        uniqueId = SingletonInstance<CirclePlayModel>.GetInstance().componentPlayerInfo[playerIndex].TotalMarbles[marbleIndex].uniqueId;

        PlayerMarbleInfo info = new PlayerMarbleInfo(uniqueId, staticId, transformInfo, SingletonInstance<CirclePlayModel>.GetInstance().GetPlayerByIndex(playerIndex),marbleDetail);

        // The core area from the region level is handed to the marble info before registration;
        // the same coreArea later decides IsStandOnMap in CheckMarbleState.
        info.SetIgnoreMap(SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.coreArea);

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);

        PlayerMarbleCtrl ctrl = GameObject.Instantiate(ResourceManager.Load<PlayerMarbleCtrl>(info.staticData.prefab));

        if (ctrl != null)
        {
            SetGameUnitCtrlTransfom(ctrl, info.componentTransform, LittleGameSceneCtrl.Instance.tranMarbleRoot[playerIndex]);

            ctrl.Init(info);

            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(ctrl);
        }

        return ctrl;
    }

    /// <summary>
    /// 设置unitCtrl的transfrom相关信息
    /// </summary>
    /// <param name="unitCtrl"></param>
    /// <param name="componentTransform"></param>
    /// <param name="tranParent"></param>
    private void SetGameUnitCtrlTransfom(GameUnitCtrl unitCtrl, UnitComponent_Transform componentTransform, Transform tranParent)
    {
        // SetParent keeps the world position, so the three local values below are what actually
        // place the unit relative to its root.
        unitCtrl.transform.SetParent(tranParent);

        unitCtrl.transform.localPosition = componentTransform.CurrPos;
        unitCtrl.transform.localRotation = Quaternion.Euler(componentTransform.CurrEuler);
        unitCtrl.transform.localScale = componentTransform.CurrScale;
    }

    /// <summary>
    /// Starts counting rounds from zero. If guide 40001 is due, the guide chain starts PlayerCtrl
    /// when it finishes; otherwise control starts at once.
    /// </summary>
    private void FirstRound()
    {
        roundIndex = 0;
        if (!CheckGuide_PrePlay())
        {
            PlayerCtrl();
        }
    }

    #region -- Guide --

    /// <summary>
    /// The guide runs only when the previous guide id is 40000 and 40001 is not in the one-time
    /// list. The result tells FirstRound whether the guide has taken over starting the round.
    /// </summary>
    private bool CheckGuide_PrePlay()
    {
        bool can = CanNextGuide(40001) && !SingletonInstance<GuideModel>.GetInstance().Guide.oneTimeGuide.Contains(40001);
        if (can)
        {
            Guide_40001();
        }
        return can;
    }

    /// <summary>
    /// A guide step is due only when the current level guide id is exactly one less; for example,
    /// 40003 is due only while CurrLevelGuideId is 40002.
    /// </summary>
    private bool CanNextGuide(int index)
    {
        return SingletonInstance<GuideModel>.GetInstance().CurrLevelGuideId == index - 1;
    }

    /// <summary>
    /// Each step shows its guide and passes the next step as the completion callback; the last step
    /// passes PlayerCtrl. A step whose CanNextGuide check fails shows nothing and does not call the
    /// next one.
    /// </summary>
    private void Guide_40001()
    {
        if (CanNextGuide(40001))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(40001, Guide_40002);
        }
    }

    private void Guide_40002()
    {
        if (CanNextGuide(40002))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(40002, Guide_40003);
        }
    }

    private void Guide_40003()
    {
        if (CanNextGuide(40003))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(40003, Guide_40004);
        }
    }

    private void Guide_40004()
    {
        if (CanNextGuide(40004))
        {
            SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(40004, PlayerCtrl);
        }
    }
    #endregion

    /// <summary>
    /// Opens a round: rotates the round snapshots, records where the current marble stands, resets
    /// the knock-out count, sets the PlayerCtrl state, turns on input, loads this marble's max
    /// speed and notifies listeners with the local round count. GetCurrPlayerMarble must already
    /// return a ctrl here, so callers create the current marble first.
    /// </summary>
    private void PlayerCtrl()
    {
        // On the first round there is nothing to keep, so lastRoundInfo stays null and
        // CanBackRound returns false.
        if(currRoundInfo != null)
        {
            lastRoundInfo = currRoundInfo;
        }

        currRoundInfo = new RoundInfo(
            SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.componentTransform.CurrPos,
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex,
			SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.CurrPlayerRoundIndex);

        outMarbleCount = 0;

        SingletonInstance<CirclePlayModel>.GetInstance().ChangeGameState(CirclePlayModel.CirclePlayGameState.PlayerCtrl);

        AddPlayerCtrlStageInputEvent();

        maxForceValue = SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.componentMarbleMove.TotalMaxSpeed;
		
        roundIndex++;
        onPlayerCtrl?.Invoke(roundIndex);
    }

    /// <summary>
    /// Ends the aiming phase after a shot: input is removed so another drag can't start, and
    /// CheckEndWait is registered to run when the model reports that the wait is over.
    /// </summary>
    private void WaitResult()
    {
        SingletonInstance<CirclePlayModel>.GetInstance().ChangeGameState(CirclePlayModel.CirclePlayGameState.WaitResult);

        RemovePlayerCtrlStageInputEvent();

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.SetOnWaitResultOver(CheckEndWait, true);
    }

    /// <summary>
    /// Sets the quit flag and sends a game over with isQuite set, which always counts as a loss.
    /// </summary>
    public void QuitGame()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().isCircleQuit = true;
        SendGameOver(true);
    }

    /// <summary>
    /// Builds the game-over message and settlement. The guard stops a send once GameOver(msg) has
    /// set the GameOver state. A normal ending is a win only when the level is complete and the
    /// player still has a marble that isn't out.
    /// </summary>
    private void SendGameOver(bool isQuite = false)
    {
        if (SingletonInstance<CirclePlayModel>.GetInstance().CurrGameState == CirclePlayModel.CirclePlayGameState.GameOver)
            return;

        C2SGameOverCircle msg = new C2SGameOverCircle();

        if (isQuite) msg.isWin = false;
        else msg.isWin = SingletonInstance<CirclePlayModel>.GetInstance().IsLevelComplete() && !SingletonInstance<CirclePlayModel>.GetInstance().IsPlayerAllMarbleOut();

        msg.levelId = SingletonInstance<CirclePlayModel>.GetInstance().CurrLevelIndex;
        msg.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
            msg.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;

        msg.isQuite = isQuite;

        MakeSettleGetResource(msg.isWin);
        msg.settleResource = settleGetResource;

        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_GameOverCircle(msg);
    }

    /// <summary>
    /// Always creates a fresh settlement object. Reward units count only on a win. FixedCoin and
    /// Energy add their parameter truncated to int, and CoinAdd adds it unrounded; for example, two
    /// FixedCoin units with parameter 50 give fixedCoin 100. MarbleMul adds nothing at this point.
    /// </summary>
    private void MakeSettleGetResource(bool isWin)
    {
        settleGetResource = new GameSettle_GetResource();

        //关卡奖励单元
        if (isWin)
        {
            settleGetResource.levelRewardUnit = new GameSettle_GetResource_RewardUnit();
            for (int i = 0; i < LevelRewardUnit.Count; i++)
            {
                CFG_RewardUnit v = SuperConfig.ConfigDataBase<CFG_RewardUnit>.Get(LevelRewardUnit[i]);
                switch ((LevelRewardUnitType)v.rewardType)
                {
                    case LevelRewardUnitType.MarbleMul:
                        break;
                    case LevelRewardUnitType.FixedCoin:
                        settleGetResource.levelRewardUnit.fixedCoin += (int)v.rewardPara;
                        break;
                    case LevelRewardUnitType.CoinAdd:
                        settleGetResource.levelRewardUnit.coinAdd += v.rewardPara;
                        break;
                    case LevelRewardUnitType.Energy:
                        settleGetResource.levelRewardUnit.fixedEnergy += (int)v.rewardPara;
                        break;
                }
            }
        }

        settleGetResource.SetData();
    }

    /// <summary>
    /// Handles the server's reply. The state and the win flag are set first, so any later
    /// SendGameOver returns at once. A quit goes straight back to the menu; otherwise the result
    /// window opens and the end statistics are sent with the opponent's alive and total marble
    /// counts.
    /// </summary>
    public void GameOver(S2CAnsGameOverCircle msg)
    {
        SingletonInstance<CirclePlayModel>.GetInstance().ChangeGameState(CirclePlayModel.CirclePlayGameState.GameOver);
        SingletonInstance<CirclePlayModel>.GetInstance().SetIsWin(msg.isWin);

        if (msg.isQuite)
        {
            Back();
        }
        else
        {
            UIData_CircleGameOver data = new UIData_CircleGameOver();
            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
            if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
                data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
            data.regionId = SingletonInstance<CirclePlayModel>.GetInstance().CurrLevelIndex;
            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().CircleLevelData.levelId;
            data.isWin = SingletonInstance<CirclePlayModel>.GetInstance().IsWin;

            UIManager.OpenUIWindow<CircleGameOverWindow>(data);

            int otherAlive = SingletonInstance<CirclePlayModel>.GetInstance().OtherPlayer.GetAliveMarbles().Count;
            int otherCount = SingletonInstance<CirclePlayModel>.GetInstance().OtherPlayer.TotalMarbles.Count;
            if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
            {
                //打点
                SingletonInstance<DataStatisticsMgr>.GetInstance().Branch_LevelEnd_Circle(
                    SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId,
                    otherAlive,
                    otherCount,
                    SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.CurrPlayerRoundIndex);
            }
            else
            {
                //打点
                SingletonInstance<DataStatisticsMgr>.GetInstance().LittleGame_LevelEnd_Circle(
                    SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId,
                    otherAlive,
                    otherCount,
                    SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.CurrPlayerRoundIndex);
            }
        }
    }

    /// <summary>
    /// Clears the replay flag, queues a handler on the main menu's onSceneInit event, bumps the
    /// count of main menu notices to skip and leaves the match. For a little game, the handler
    /// switches the navigation window to the little game view.
    /// </summary>
    public void Back()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().isCircleReplay = false;
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
            {
            };
        }
        else
        {
            SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
            {
                UIManager.GetUI<NavigationWindow>().ChangeCurrView(NavigationWindow.ViewType.LittleGame);
            };
        }

        SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(1);

        BackToMain();
    }

    /// <summary>
    /// Hides both match windows by name and then changes the application status to the main menu.
    /// </summary>
    private void BackToMain()
    {
        UIManager.HideUI("CirclePlayWindow");
        UIManager.HideUI("CircleGameOverWindow");

        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }

    /// <summary>
    /// Goes to the next level through the main menu. After the last level it falls back to Back.
    /// Otherwise it sets the next-level flag and queues a handler that hides the navigation window,
    /// creates the next level and re-enters the little game status.
    /// </summary>
    public void Next()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().isCircleReplay)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().isCircleReplay = false;
        }

        if(SingletonInstance<CirclePlayModel>.GetInstance().IsCurrLastLevel)
        {
            Back();
            return;
        }

        SingletonInstance<GamePlayCenter>.GetInstance().isCirclePlayNextLevel = true;

        SingletonInstance<MainMenuModel>.GetInstance().onSceneInit += () =>
        {
            UIManager.HideUI("NavigationWindow");

            // The self marble list is read before CreateGamePlay and applied again after it, so
            // the next level keeps the same marble lineup.
            List<int> oldPlayerMarble = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles;
            // CurrLevelIndex is read when the handler runs, not when Next is called.
            int nextLevel = SingletonInstance<CirclePlayModel>.GetInstance().CurrLevelIndex + 1;

            //创建下一关
            SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(nextLevel, GamePlayType.Circle);

            SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(oldPlayerMarble.ToArray());

            ApplicationStatusManager.EnterStatus<LittleGameStatus>();
        };

        SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(1);

        BackToMain();
    }

    public event Action onContinueLevel;
    /// <summary>
    /// 原地复活
    /// </summary>
    public void Relive()
    {
        // Revives in place after a loss. The local player's marbles are removed and reset, the
        // first marble is placed again with full control HP and a round starts. The opponent's
        // marbles are left where they are. The replay flag and statistics show that this was a
        // revive.
        SingletonInstance<GamePlayCenter>.GetInstance().isCircleReplay = true;

        UIManager.HideUI("CircleGameOverWindow");

        SingletonInstance<CirclePlayModel>.GetInstance().ChangeGameState(CirclePlayModel.CirclePlayGameState.WaitResult, true);

        // Clearing both snapshots keeps BackRound from undoing into the round before the revive.
        InitRoundInfo();

        //销毁所有弹珠
        PlayComponent_PlayerInfo player = SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer;
        PlayComponent_LevelUnit levelUnit = SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit;
        // Only marbles that still have a ctrl are destroyed; marbles already removed by MarbleOut
        // are skipped by the null check.
        for (int i = 0; i < player.TotalMarbles.Count; i++)
        {
            int id = player.TotalMarbles[i].uniqueId;
            PlayerMarbleCtrl ctrl = levelUnit.GetFromGameUnitCtrlDic(id) as PlayerMarbleCtrl;
            if (ctrl != null)
            {
                ctrl.enabled = false;
                levelUnit.RemoveFromGameUnitCtrlDic(id);
                levelUnit.RemoveFromGameUnitInfoDic(id);
                GameObject ctrlObj = ctrl.gameObject;
                // The component is destroyed at once so it does no more updates in this frame; its
                // GameObject is then destroyed through the normal delayed Destroy.
                UnityEngine.Object.DestroyImmediate(ctrl);
                GameObject.Destroy(ctrlObj);
            }
        }

        // Every marble is reset before index 0 becomes current and HP is set to the region's
        // maxCtrlHp; CreatePlayerCurrMarble then reads index 0.
        player.ResetMarbleState();
        SingletonInstance<CirclePlayModel>.GetInstance().SetCurrPlayerMarbleIndex(0);
        SingletonInstance<CirclePlayModel>.GetInstance().ChangeCtrlHp(SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.maxCtrlHp);


        //生成当前弹珠
        CreatePlayerCurrMarble();

        PlayerCtrl();

        onContinueLevel?.Invoke();

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            int levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
            int loseCount = SingletonInstance<PlayerMonitorModel>.GetInstance().GetLevelLoseCount(levelId);
            //打点
            SingletonInstance<DataStatisticsMgr>.GetInstance().AD_ReliveRegionBranch(levelId, loseCount);
        }
        else
        {
            //打点
            SingletonInstance<DataStatisticsMgr>.GetInstance().AD_ReliveLittleGame(
                SingletonInstance<CirclePlayModel>.GetInstance().CurrLevelIndex,
                SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType);
        }

        // The revive statistics use the opponent's alive and total marble counts, as the game-over
        // statistics do.
        int otherAlive = SingletonInstance<CirclePlayModel>.GetInstance().OtherPlayer.GetAliveMarbles().Count;
        int otherCount = SingletonInstance<CirclePlayModel>.GetInstance().OtherPlayer.TotalMarbles.Count;
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            //打点
            SingletonInstance<DataStatisticsMgr>.GetInstance().Branch_LevelRelive_Circle(
                SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId,
                otherAlive,
                otherCount,
                SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.CurrPlayerRoundIndex);
        }
        else
        {
            //打点
            SingletonInstance<DataStatisticsMgr>.GetInstance().LittleGame_LevelRelive_Circle(
                SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId,
                otherAlive,
                otherCount,
                SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.CurrPlayerRoundIndex);
        }
    }

    public void Replay()
    {

    }

    /// <summary>
    /// Puts back the local marbles that are alive and have already finished their turn this round,
    /// each at a random pool transform, and records each one's list index as its circle index.
    /// </summary>
    private void CreatePlayerOutMarbles()
    {
        LevelSceneData_Circle levelData = SingletonInstance<GamePlayCenter>.GetInstance().CircleLevelData;

        for (int index = 0; index < SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.TotalMarbles.Count; index++)
        {
            int index_marble = index;
            MarbleInfo marble = SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.TotalMarbles[index_marble];
            if(SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.GetMarbleIsAliveByIndex(index_marble) && marble.isCurrRoundDone)
            {
                LevelSceneData_Base.LevelTransform tran = GetRandomMarbleTran();

                Vector3 pos = new Vector3(tran.positionX, tran.positionY, 0);
                Vector3 euler = new Vector3(0, 0, tran.eulerZ);
                Vector3 scale = new Vector3(tran.scaleX, tran.scaleY, 1);

                UnitComponent_Transform unitTran = new UnitComponent_Transform(pos, euler, scale);

                AddPlayerMarble(marble.uniqueId, marble.marbleDetail.staticId, unitTran, 0, index_marble, marble.marbleDetail).unitInfo.SetCircleCtrlIndex(index_marble);
            }
        }
    }

    /// <summary>
    /// Spawns the current marble at a transform picked at random from marbleTran01. Unlike the
    /// pool, this set keeps its entries, so the same spot can come up again.
    /// </summary>
    public void CreatePlayerCurrMarble()
    {
        LevelSceneData_Circle levelData = SingletonInstance<GamePlayCenter>.GetInstance().CircleLevelData;

        LevelSceneData_Base.LevelTransform tran = levelData.marbleTran01[Random.Range(0, levelData.marbleTran01.Count)];

        Vector3 pos = new Vector3(tran.positionX, tran.positionY, 0);
        Vector3 euler = new Vector3(0, 0, tran.eulerZ);
        Vector3 scale = new Vector3(tran.scaleX, tran.scaleY, 1);

        UnitComponent_Transform unitTran = new UnitComponent_Transform(pos, euler, scale);

        AddPlayerMarble(
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.uniqueId,
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.marbleDetail.staticId,
            unitTran, 0,
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex,
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.marbleDetail).unitInfo.SetCircleCtrlIndex(SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex);
    }

    /// <summary>
    /// Used after reselecting a marble: the new marble keeps the given position but takes its
    /// rotation and scale from a random marbleTran01 entry.
    /// </summary>
    public void CreatePlayerCurrMarble(Vector3 pos)
    {
        LevelSceneData_Circle levelData = SingletonInstance<GamePlayCenter>.GetInstance().CircleLevelData;

        LevelSceneData_Base.LevelTransform tran = levelData.marbleTran01[Random.Range(0, levelData.marbleTran01.Count)];

        Vector3 euler = new Vector3(0, 0, tran.eulerZ);
        Vector3 scale = new Vector3(tran.scaleX, tran.scaleY, 1);

        UnitComponent_Transform unitTran = new UnitComponent_Transform(pos, euler, scale);

        AddPlayerMarble(
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.uniqueId,
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.marbleDetail.staticId,
            unitTran, 0,
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex,
            SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.marbleDetail).unitInfo.SetCircleCtrlIndex(SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex);
    }

    /// <summary>
    /// Takes a random pool transform out of the pool. When the pool is empty, Random.Range(0, 0)
    /// returns 0, indexing throws, and the catch returns the first level transform, so several
    /// marbles can share that spot.
    /// </summary>
    private LevelSceneData_Base.LevelTransform GetRandomMarbleTran()
    {
        try
        {
            int index = Random.Range(0, marbleTrans.Count);

            LevelSceneData_Base.LevelTransform tran = marbleTrans[index];

            marbleTrans.RemoveAt(index);

            return tran;
        }
        catch
        {
            return SingletonInstance<GamePlayCenter>.GetInstance().CircleLevelData.marbleTran02[0];
        }
    }

    public event Action<PlayerMarbleCtrl> onSelfMarbleOut;

    /// <summary>
    /// 弹珠出圈
    /// </summary>
    public void MarbleOut(int playerId, int marbleId, bool isDead, int holeId)
    {
        // An opponent marble that leaves adds a hit, shows the effect at its ctrl's position, is
        // marked Out and is removed. The position is read before the removal calls, because it
        // comes from the ctrl dictionary.
        if (!SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.IsMyMarble(marbleId))
        {
            HitOtherMarble();
            ShowMarbleOutEffect(playerId, false, SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.TotalGameUnitCtrl[marbleId].transform.localPosition, holeId);
            SingletonInstance<CirclePlayModel>.GetInstance().OtherPlayer.ChangeMarbleState(marbleId, MarbleState.Out);
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);
        }
        else
        {
            PlayerMarbleCtrl ctrl = SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.GetFromGameUnitCtrlDic(marbleId) as PlayerMarbleCtrl;

            // For the local player, holeId -1 only clears the marble's round-done flag and leaves
            // it alive; any other hole marks it Out. Either way its unit is removed, and listeners
            // get the ctrl afterwards.
            if (holeId == -1)
                SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.SetMarbleRoundDoneByIndex(ctrl.unitInfo.CircleCtrlIndex, false);
            else
                SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.ChangeMarbleState(marbleId, MarbleState.Out);

            ShowMarbleOutEffect(playerId, false, ctrl.unitInfo.componentTransform.CurrPos, holeId);
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);

            onSelfMarbleOut?.Invoke(ctrl);
        }
    }

    /// <summary>
    /// Spawns the knock-out effect under the prop root at the given local position, picks one of
    /// two texts by whether holeId is -1 and destroys the effect after 1 second.
    /// </summary>
    private void ShowMarbleOutEffect(int playerId, bool isDead, Vector3 effectPos, int holeId)
    {
        UIItemMarbleOutEffect effect 
            = GameObject.Instantiate(ResourceManager.Load<UIItemMarbleOutEffect>("killEffectItem"));
        if(effect != null)
        {
            effect.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
            effect.transform.localPosition = effectPos;
            effect.SetKillText(holeId == -1 ? "D_ETEX_jstt_02" : "D_ETEX_jstt_00");
            effect.SetKillTextTransfor(new Vector3(0, 0.5f, 0), new Vector3(0.3f, 0.3f, 1));

            // The null check in the delayed callback covers an effect that was destroyed during
            // the second, for example by a scene change.
            SingletonMono<IEManager>.Instance.DelayAction(1f, () =>
            {
                if(effect != null && effect.gameObject != null)
                GameObject.Destroy(effect.gameObject);
            });
        }
    }

    /// <summary>
    /// Unregisters itself first, so it runs only once per shot even if the model signals the end of
    /// the wait again.
    /// </summary>
    private void CheckEndWait()
    {
        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.SetOnWaitResultOver(CheckEndWait, false);

        CheckMarbleState();
    }

    /// <summary>
    /// Scores a finished shot. Unit ids are collected first and OutOfMap is called afterwards, so
    /// the dictionary is not changed while it is being enumerated. The branches are checked in
    /// order: no current marble, current marble on the core area, level complete, and otherwise the
    /// HP rule.
    /// </summary>
    private void CheckMarbleState()
    {
        //计算滚出地图边缘弹珠数量
        List<int> outedMarbleId = new List<int>();

        // Finds player marbles other than the current one that no longer stand on the map; this
        // covers the opponent's marbles and the local player's marbles placed earlier.
        foreach (var item in SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo.Keys)
        {
            if (SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo[item].unitType == GameUnitType.PlayerMarble
                && item != SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.uniqueId
                && !(SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo[item] as PlayerMarbleInfo).IsStandOnMap(SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.coreArea))
            {
                outedMarbleId.Add(item);
            }
        }

        // The existence check skips an id whose unit is no longer in the info dictionary by the
        // time its turn comes.
        for (int i = 0; i < outedMarbleId.Count; i++)
        {
            if (SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.IsExistGameUnitInfoDic(outedMarbleId[i]))
            {
                (SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.TotalGameUnitInfo[outedMarbleId[i]] as PlayerMarbleInfo).OutOfMap();
            }
        }

        // Adds to any count already made by the delayed MarbleReadyToOut callbacks of this shot.
        outMarbleCount += outedMarbleId.Count;

        // Knocking out two or more marbles in one shot passes +1 to ChangeCtrlHp; for example, a
        // shot that removes 2 marbles gives this and also avoids the loss below.
        if (outMarbleCount > 1)
        {
            SingletonInstance<CirclePlayModel>.GetInstance().ChangeCtrlHp(1, true);
        }

        bool playerMarbleInMap = (outMarbleCount == 0);

        PlayerMarbleCtrl circleMarbleCtrl = SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble();
        // With no current marble ctrl, this branch calls PlayerMarbleOut, which hands over to the
        // next marble.
        if (circleMarbleCtrl == null) //当前弹珠不存在，玩家出局
        {
            PlayerMarbleOut();
        }
        else if (circleMarbleCtrl.unitInfo.IsStandOnMap(SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.coreArea)) //当前弹珠进入核心区域，结束本轮
        {
            currRoundInfo.enterCoreArea = true;
            PlayerMarbleEnterCoreArea();
        }
        else if (SingletonInstance<CirclePlayModel>.GetInstance().IsLevelComplete())
        {
            SendGameOver(false);
        }
        else //当前弹珠不在界内
        {
            // If nothing was knocked out, the shot costs 1 HP and is recorded for BackRound.
            // Reaching exactly 0 ends the game; otherwise play goes on. If something was knocked
            // out, the next round starts with no loss.
            if (playerMarbleInMap)
            {
                SingletonInstance<CirclePlayModel>.GetInstance().ChangeCtrlHp(-1, true);
                currRoundInfo.isLoseHp = true;

                if(SingletonInstance<CirclePlayModel>.GetInstance().CurrCtrlHP == 0)
                {
                    SendGameOver(false);
                }
                else
                {
                    NextRound();
                }
            }
            else
            {
                NextRound();
            }
        }
    }

    /// <summary>
    /// Does nothing once the game is over. Otherwise it moves the model's round index forward by
    /// one, opens the round, and only then runs the per-round obstacle callbacks, so they act on
    /// the new round.
    /// </summary>
    private void NextRound()
    {
        if (SingletonInstance<CirclePlayModel>.GetInstance().CurrGameState == CirclePlayModel.CirclePlayGameState.GameOver)
            return;

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.ChangePlayerRoundIndex(1, false);
        PlayerCtrl();
        onNextRound?.Invoke();
    }

    /// <summary>
    /// Allows one step back only while aiming, after round 1, with a previous snapshot from an
    /// earlier round. Example: in round 3, last.roundIndex is 2, so undo is allowed. After the
    /// undo, PlayerCtrl makes last.roundIndex 3 and current 2, so 3 &lt; 2 fails and a second undo
    /// is refused.
    /// </summary>
    public bool CanBackRound()
    {
        if(SingletonInstance<CirclePlayModel>.GetInstance().CurrGameState == CirclePlayModel.CirclePlayGameState.PlayerCtrl
            && SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.CurrPlayerRoundIndex > 1
            && lastRoundInfo != null
            && lastRoundInfo.roundIndex < currRoundInfo.roundIndex)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Undoes the last shot. It restores the HP lost in that shot, lowers the round index and moves
    /// the shot marble back to where it stood. If that shot had reached the core area, the marble
    /// created next is destroyed and the earlier marble becomes current again.
    /// </summary>
    public void BackRound()
    {
        if (!CanBackRound())
            return;

        SingletonInstance<CirclePlayModel>.GetInstance().ChangeGameState(CirclePlayModel.CirclePlayGameState.WaitResult);

        RemovePlayerCtrlStageInputEvent();

        if(lastRoundInfo.isLoseHp)
        {
            SingletonInstance<CirclePlayModel>.GetInstance().ChangeCtrlHp(1);
        }

        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.ChangePlayerRoundIndex(-1, false);

        // Example: marble 0 reached the core area in round 2, so marble 1 became current in round
        // 3. Undo picks index 0, moves marble 0 back to its origin and destroys marble 1's ctrl.
        int marbleIndex = lastRoundInfo.enterCoreArea ? lastRoundInfo.marbleIndex : SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex;
        int id = SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.GetMarbleByIndex(marbleIndex).uniqueId;

        PlayerMarbleCtrl ctrl = SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.GetFromGameUnitCtrlDic(id) as PlayerMarbleCtrl;
        // Both the model position and the GameObject position are set; the model value is what
        // PlayerCtrl records and what IsStandOnMap checks.
        ctrl.unitInfo.componentTransform.ChangeCurrPos(lastRoundInfo.originPos, true);
        ctrl.gameObject.transform.localPosition = lastRoundInfo.originPos;

        if (lastRoundInfo.enterCoreArea)
        {
            PlayerMarbleCtrl currCtrl = SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble();
            if(currCtrl != null)
            {
                SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(currCtrl.unitInfo.uniqueId);
                SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(currCtrl.unitInfo.uniqueId);
                currCtrl.enabled = false;
                GameObject.Destroy(currCtrl.gameObject);

                SingletonInstance<CirclePlayModel>.GetInstance().SetCurrPlayerMarbleIndex(marbleIndex);
            }
        }

        // Clears the round state of the restored marble so it can be shot again, and then opens
        // the round again.
        SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.ResetMarbleState(marbleIndex);
        PlayerCtrl();
    }

    /// <summary>
    /// Clearing both snapshots makes CanBackRound false until two rounds have opened.
    /// </summary>
    private void InitRoundInfo()
    {
        currRoundInfo = null;
        lastRoundInfo = null;
    }

    /// <summary>
    /// Reselecting is allowed only while the player is aiming.
    /// </summary>
    public bool CanReSelectMarble()
    {
        if (SingletonInstance<CirclePlayModel>.GetInstance().CurrGameState == CirclePlayModel.CirclePlayGameState.PlayerCtrl)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the reselect window. Marbles that are dead or have already finished this round are
    /// passed by list index as excluded. Closing the window runs EndReSelectMarble.
    /// </summary>
    public void BeginReselectMarble()
    {
        if (!CanReSelectMarble())
            return;

        List<int> originPlayerMarble = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles;
        List<int> excludeMarbles = new List<int>();
        PlayComponent_PlayerInfo player = SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer;

        for (int i = 0; i < player.TotalMarbles.Count; i++)
        {
            if(!player.GetMarbleIsAliveByIndex(i) || player.TotalMarbles[i].isCurrRoundDone)
            {
                excludeMarbles.Add(i);
            }
        }

        SingletonInstance<ReSelectMarbleCtrl>.GetInstance().Init(originPlayerMarble, excludeMarbles);

        UIManager.OpenUIWindow<ReSelectMarbleWindow>(new UIData_ReSelectMarble()
        {
            onClose = EndReSelectMarble
        });
    }

    public event Action onEndReSelectMarble;
    public void EndReSelectMarble()
    {
        if (!CanReSelectMarble())
        {
            return;
        }

        List<int> replaceMarbles = new();
        List<int> replaceGeneIds = new();
        // A NewMarble entry of -1 leaves that slot as it is; any other value replaces the marble
        // at that index. For example, [-1, 7, -1] gives slot 1 with new id 7.
        for (int i = 0; i < SingletonInstance<ReSelectMarbleModel>.GetInstance().NewMarble.Length; i++)
        {
            if (SingletonInstance<ReSelectMarbleModel>.GetInstance().NewMarble[i] != -1)
            {
                replaceMarbles.Add(i);
                replaceGeneIds.Add(SingletonInstance<ReSelectMarbleModel>.GetInstance().NewMarble[i]);
            }
        }

        // If nothing changed, the current marble and round stay as they are.
        if (replaceMarbles.Count == 0)
            return;

        //重设玩家弹珠序列
        SingletonInstance<GamePlayCenter>.GetInstance().ChangeSelfPlayerMarble(replaceMarbles, replaceGeneIds);
        // Both the selection in GamePlayCenter and the model's player marbles are updated, so the
        // next level started by Next and the current match agree.
        SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.ChangeMarble(replaceMarbles, replaceGeneIds);

        //销毁当前弹珠，开始下一轮
        SingletonInstance<CirclePlayModel>.GetInstance().ChangeGameState(CirclePlayModel.CirclePlayGameState.WaitResult);
        RemovePlayerCtrlStageInputEvent();

        // The current marble's position is saved before its ctrl is destroyed, so the replacement
        // appears in the same place.
        PlayerMarbleCtrl circleMarbleCtrl = SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble();
        Vector3 pos = circleMarbleCtrl.unitInfo.componentTransform.CurrPos;
        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(circleMarbleCtrl.unitInfo.uniqueId);
        SingletonInstance<CirclePlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(circleMarbleCtrl.unitInfo.uniqueId);
        circleMarbleCtrl.enabled = false;
        GameObject.Destroy(circleMarbleCtrl.gameObject);

        CreatePlayerCurrMarble(pos);
        // Opening the round again puts this round's snapshot into lastRoundInfo with an equal
        // round index, so CanBackRound stays false until the next round.
        PlayerCtrl();

        onEndReSelectMarble?.Invoke();
    }

    private void HitOtherMarble()
    {
        SingletonInstance<CirclePlayModel>.GetInstance().ChangeHitMarbleCount(1);
    }

    private void PlayerMarbleOut()
    {
        PlayerMarbleEnterCoreArea();
    }

    /// <summary>
    /// Marks the current marble's turn as done and asks for the next usable marble, where -1 means
    /// none is left. If the level is complete or no marble is left, the game ends. Otherwise the
    /// next marble is created before NextRound, because PlayerCtrl needs it.
    /// </summary>
    private void PlayerMarbleEnterCoreArea()
    {
        SingletonInstance<CirclePlayModel>.GetInstance().SelfPlayer.SetMarbleRoundDoneByIndex(SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarbleIndex, true);
        int nextMarble = SingletonInstance<CirclePlayModel>.GetInstance().GetNextCtrlMarble();

        if (SingletonInstance<CirclePlayModel>.GetInstance().IsLevelComplete()) //本关已结束
        {
            if (nextMarble != -1)
                SingletonInstance<CirclePlayModel>.GetInstance().SetCurrPlayerMarbleIndex(nextMarble);
            SendGameOver();
        }
        else if(nextMarble == -1) //无弹珠可用
        {
            SendGameOver();
        }
        else //开始下一轮
        {
            SingletonInstance<CirclePlayModel>.GetInstance().SetCurrPlayerMarbleIndex(nextMarble);
            CreatePlayerCurrMarble();
            
            NextRound();
        }
    }

    /// <summary>
    /// Flags a marble as about to leave and, after 0.3 seconds, knocks it off the map and counts it
    /// toward this shot, unless it was already marked out or dead in the meantime.
    /// </summary>
    public void MarbleReadyToOut(PlayerMarbleInfo marble)
    { 
        marble.componentMarbleState.SetReadyToOut(true);
        SingletonMono<IEManager>.Instance.DelayAction(0.3f, () =>
        {
            if (marble != null && !marble.componentMarbleState.IsOutOrDie)
            {
                marble.componentMarbleState.SetReadyToOut(false);
                outMarbleCount += 1;
                marble.OutOfMap();
            }
        });
    }

    /// <summary>
    /// Static ids of reward units collected this match; InitData resets it and
    /// MakeSettleGetResource sums it on a win.
    /// </summary>
    public List<int> LevelRewardUnit
    {
        get; private set;
    }

    public Action<CFG_RewardUnit, Vector3, int> onGetLevelRewardUnit;
    /// <summary>
    /// Reward types 3 and 4 are neither recorded nor announced. Other types are added to the list
    /// and reported to listeners with their position.
    /// </summary>
    public void GetLevelRewardUnit(RewardUnitInfo unit)
    {
        if (unit.staticData.rewardType == 4 || unit.staticData.rewardType == 3) return;
        LevelRewardUnit.Add(unit.staticId);
        onGetLevelRewardUnit?.Invoke(unit.staticData, unit.componentTransform.CurrPos, 0);
    }

    #region -- input --

    /// <summary>
    /// Set from outside while a menu is open; it blocks both press and release handling without
    /// removing the registered handlers.
    /// </summary>
    private bool isCtrlMenu;
    private bool isAddPlayerInputEvent;

    private bool PlayerInputEnable
    {
        get
        {
            return !isCtrlMenu;
        }
    }

    private void PlayerInputInit()
    {
        isCtrlMenu = false;
    }

    public void SetIsCtrlMenu(bool value)
    {
        isCtrlMenu = value;
    }


    /// <summary>
    /// The flag makes repeated calls harmless, so the mouse handlers are registered only once per
    /// aiming phase.
    /// </summary>
    public void AddPlayerCtrlStageInputEvent()
    {
        if (isAddPlayerInputEvent)
            return;

        isAddPlayerInputEvent = true;

        AddMouseEvent();
    }

    /// <summary>
    /// Always unregisters, even if nothing was registered, and clears the flag so the next
    /// PlayerCtrl registers again.
    /// </summary>
    public void RemovePlayerCtrlStageInputEvent()
    {
        isAddPlayerInputEvent = false;

        RemoveMouseEvent();
    }

    /// <summary>
    /// Applies the force to the current marble and moves straight to the waiting phase.
    /// </summary>
    public void PlayerPushMarble(Vector3 force)
    {
        SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.PlayerPushMarble(force);
        WaitResult();
    }

    #region 鼠标Input
    /// <summary>
    /// Only the left button (0) is used. Registration and removal pass the same handlers with true
    /// or false.
    /// </summary>
    private void AddMouseEvent()
    {
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left, true);
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left, true);
    }

    private void RemoveMouseEvent()
    {
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left, false);
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left, false);
    }

    #region -- 左键 --

    /// <summary>
    /// Screen-pixel vector from the press point to the current pointer position.
    /// </summary>
    private Vector2 MouseDir
    {
        get
        {
            return currMousePos - originMousePos;
        }
    }

    //拖动最大距离
    private float MaxDragDis
    {
        // Read from the app config on each access; the drag distance is clamped to this value
        // before it becomes a force.
        get { return SingletonInstance<AppCenter>.GetInstance().config.maxDragDis; }
    }

    /// <summary>
    /// Updates the pointer and vibrates now and then while the drag strength changes. mouseDisRate
    /// still holds the value from the previous GetMouseDisRate call here, because that method runs
    /// after this one.
    /// </summary>
    private void SetCurrMousePos(Vector2 pos)
    {
        if (currMousePos != pos)
        {
            currMousePos = pos;

            if (lastMouseDisRate != mouseDisRate)
            {
                lastMouseDisRate = mouseDisRate;

                // Time counts only in frames where the strength changed, so holding the pointer
                // still never vibrates.
                shakeInterval += Time.deltaTime;

                if (shakeInterval >= GameConfigCtrl.Instance.shakeInterval)
                {
                    shakeInterval = 0;
                    SingletonInstance<ShakeMgr>.GetInstance().Shake_CtrlDrag();
                }
            }
        }
    }

    /// <summary>
    /// Empty hook called after each recomputation of drag strength.
    /// </summary>
    public virtual void Input_MouseAxis_Extend()
    {

    }

    /// <summary>
    /// Turns drag length into strength. The distance is clamped to MaxDragDis, divided by it and
    /// squared. Example: MaxDragDis 200 and a 100-pixel drag give disRate 0.5 and forceRate 0.25,
    /// which is 7.5 when maxForceValue is 30.
    /// </summary>
    private void GetMouseDisRate()
    {
        currMouseDis = Vector2.Distance(currMousePos, originMousePos);

        if (currMouseDis > MaxDragDis)
        {
            currMouseDis = MaxDragDis;
        }

        mouseDisRate = currMouseDis / MaxDragDis;

        mouseForceRate = Mathf.Pow(mouseDisRate, 2);

        Input_MouseAxis_Extend();
    }

    public event Action<Vector2> onInput_MouseDown_Left;
    /// <summary>
    /// Starts a drag when input is not locked, the press passes the position checks and no drag is
    /// in progress. It shows the aim indicator at zero strength and registers the per-frame axis
    /// handler until release.
    /// </summary>
    private void Input_MouseDown_Left()
    {
        if (!PlayerInputEnable)
            return;

        if (!CheckInput_LeftMouseDown()) return;

        if (isLeftMouseDown)
            return;

        isLeftMouseDown = true;

        originMousePos = Input.mousePosition;
        SetCurrMousePos(originMousePos);

        GetMouseDisRate();

        ShowCtrlInfoItem(mouseRotation, mouseDisRate, mouseForceRate, mouseForceRate * maxForceValue, originMousePos);

        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, true);

        onInput_MouseDown_Left?.Invoke(Input.mousePosition);
    }

    public event Action<Vector2> onInput_MouseAxis;    
    /// <summary>
    /// Runs every frame while the button is held; it updates the angle and strength and then
    /// refreshes the indicator.
    /// </summary>
    private void Input_MouseAxis()
    {
        SetCurrMousePos(Input.mousePosition);

        mouseRotation.z = GetMouseAngle();
        GetMouseDisRate();

        ChangeCtrlInfoItem(mouseRotation, mouseDisRate, mouseForceRate, mouseForceRate * maxForceValue, currMousePos);
        onInput_MouseAxis?.Invoke(Input.mousePosition);
    }

    /// <summary>
    /// Converts the drag direction to degrees with the radians-to-degrees factor and adds 90. A
    /// drag straight down, (0, -1), gives -90 + 90 = 0; a drag to the right gives 90.
    /// </summary>
    private float GetMouseAngle()
    {
        return 57.29578f * Mathf.Atan2(MouseDir.y, MouseDir.x) + 90;
    }

    /// <summary>
    /// Ends a drag without shooting: it unregisters the axis handler and hides the indicator as
    /// cancelled.
    /// </summary>
    private void ClearMouseInput()
    {
        if (!isLeftMouseDown) return;

        isLeftMouseDown = false;
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, false);
        HideCtrlInfoItem(false);
    }

    /// <summary>
    /// Hook that can veto a shot after validation; returning false hides the indicator as
    /// cancelled.
    /// </summary>
    public virtual bool Input_MouseUp_Left_Extend()
    {
        return true;
    }

    public event Action onInput_MouseUp_Left;
    /// <summary>
    /// Stops the drag and notifies listeners before checking validity. A release in a cancel area,
    /// or with too little force, hides the indicator without shooting.
    /// </summary>
    private void Input_MouseUp_Left()
    {
        if (!PlayerInputEnable)
            return;

        if (!isLeftMouseDown) return;

        isLeftMouseDown = false;

        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, false);

        onInput_MouseUp_Left?.Invoke();

        if (!CheckInput_LeftMouseUp())
        {
            HideCtrlInfoItem(false);
            return;
        }

        // The normalised drag vector is negated on both axes, so the marble flies opposite to the
        // pull. A pull down and to the left shoots it up and to the right.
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

        // The shot's speed uses the squared rate, so half the maximum drag gives a quarter of
        // maxForceValue.
        PlayerPushMarble(finallForceDir * mouseForceRate * maxForceValue);
    }

    protected float mouseForceRate;
    protected float mouseDisRate;

    private Vector2 originMousePos;
    private Vector2 currMousePos;
    private float currMouseDis;

    private bool isLeftMouseDown;

    /// <summary>
    /// A press counts only during the aiming stage, outside the top and bottom bands of
    /// limitMouseCtrl pixels, and when it is not over UI.
    /// </summary>
    private bool CheckInput_LeftMouseDown()
    {
        if (!SingletonInstance<CirclePlayModel>.GetInstance().IsPlayerCtrlStage)
            return false;

        if (Input.mousePosition.y < limitMouseCtrl ||
            Input.mousePosition.y > Screen.height - limitMouseCtrl)
            return false;

        // The pointer-over-UI check uses touch 0 when a touch exists, otherwise the mouse pointer
        // (-1); a press over any UI element never starts a drag.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            return false;

        return true;
    }

    /// <summary>
    /// mouseForceRate must be at least 0.01, so drags shorter than 10% of MaxDragDis (0.1 squared
    /// is 0.01) are ignored.
    /// </summary>
    private bool CheckInput_LeftMouseUp()
    {
        if (SingletonInstance<CirclePlayModel>.GetInstance().IsPlayerCtrlStage && !IsInCancelArea(currMousePos) && mouseForceRate >= 0.01f)
            return true;

        return false;
    }

    /// <summary>
    /// Tests the point against each stored pair of corners, edges included; a trailing entry
    /// without a partner is skipped.
    /// </summary>
    private bool IsInCancelArea(Vector2 point)
    {
        for (int i = 0; i < cancelArea.Count; i+=2)
        {
            if (cancelArea.Count > i+1 && point.x >= cancelArea[i].x && point.x <= cancelArea[i+1].x && point.y >= cancelArea[i].y && point.y <= cancelArea[i + 1].y)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the cancel rectangles from UI images; a null array leaves none, and null entries
    /// are skipped.
    /// </summary>
    public void SetCancelArea(Image[] areas)
    {
        cancelArea.Clear();

        if (areas == null)
            return;

        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i] != null)
            {
                //左下
                float halfMoveWidth = areas[i].rectTransform.rect.width * 0.5f;
                float halfMoveHeight = areas[i].rectTransform.rect.height * 0.5f;
                // Each rectangle is centred on the image's screen position and spans half its rect
                // width and height on each side.
                Vector2 screenPos = UITools.GetScreenPosByUI(areas[i].transform as RectTransform);
                cancelArea.Add(new Vector2(screenPos.x - halfMoveWidth, screenPos.y - halfMoveHeight));
                cancelArea.Add(new Vector2(screenPos.x + halfMoveWidth, screenPos.y + halfMoveHeight));
            }
        }
    }

    #endregion



    /// <summary>
    /// Creates the aim indicator hidden under the prop root; ShowCtrlInfoItem moves it to the
    /// current marble on each press.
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

    /// <summary>
    /// The shot direction from the last release, normalised and flipped.
    /// </summary>
    protected Vector3 finallForceDir;

    protected CtrlInfoItem ctrlInfoItem;
    /// <summary>
    /// Called with false when aiming starts and with true when the indicator hides.
    /// </summary>
    public Action<bool> onCtrlStateChange;
    private Action<Vector2> onShowCtrlInfoItem;
    private Action<Vector2, float, float> onChangeCtrlInfoItem;
    private Action<bool> onHideCtrlInfoItem;

    /// <summary>
    /// Adds or removes a listener; a null action is ignored.
    /// </summary>
    public void SetOnShowCtrlInfoItem(Action<Vector2> action, bool isAdd)
    {
        if (action == null) return;

        if (isAdd) onShowCtrlInfoItem += action;
        else onShowCtrlInfoItem -= action;
    }

    /// <summary>
    /// Prepares the indicator for a new drag with the current glove effect and the marble's aim
    /// line, puts it on the marble, applies the first values and tells listeners that aiming
    /// started.
    /// </summary>
    public void ShowCtrlInfoItem(Vector3 rotation, float disRate, float forceRate, float forceValue, Vector2 originPos)
    {
        ctrlInfoItem.ShowCtrlReady(SingletonInstance<BooksModel>.GetInstance().CurrEffectGlove.id);

        ctrlInfoItem.SetAimLine(SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.componentMarbleMove.MarbleAimLine, 
            SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.staticData.marbleQuality);

        ctrlInfoItem.transform.localPosition = SingletonInstance<CirclePlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.componentTransform.CurrPos;

        ChangeCtrlInfoItem(rotation, disRate, forceRate, forceValue, originPos);

        onShowCtrlInfoItem?.Invoke(originPos);
        onCtrlStateChange?.Invoke(false);
    }

    public void SetOnChangeCtrlInfoItem(Action<Vector2, float, float> action, bool isAdd)
    {
        if (action == null) return;

        if (isAdd) onChangeCtrlInfoItem += action;
        else onChangeCtrlInfoItem -= action;
    }

    /// <summary>
    /// Rotates the indicator and shows the force. The bar fills relative to the config's
    /// maxShotVelocity, not this marble's maximum; for example, a force of 15 with maxShotVelocity
    /// 30 fills half.
    /// </summary>
    public void ChangeCtrlInfoItem(Vector3 dir, float disRate, float forceRate, float force, Vector2 currPos)
    {
        ctrlInfoItem.ChangeRotate(dir);

        float maxForceValue =
             SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity;
        float forceProgress = force / maxForceValue;

        ctrlInfoItem.SetForceText(force);
        ctrlInfoItem.SetForceSprite(forceProgress);

        onChangeCtrlInfoItem?.Invoke(currPos, disRate, forceRate);
    }

    public void SetOnHideCtrlInfoItem(Action<bool> action, bool isAdd)
    {
        if (action == null) return;

        if (isAdd) onHideCtrlInfoItem += action;
        else onHideCtrlInfoItem -= action;
    }

    /// <summary>
    /// Shows the shot or cancel animation on the indicator, then tells listeners how the drag ended
    /// and that aiming is over.
    /// </summary>
    public void HideCtrlInfoItem(bool isShot)
    {
        if (isShot)
            ctrlInfoItem.ShowCtrlShot();
        else
            ctrlInfoItem.HideCtrl();

        onHideCtrlInfoItem?.Invoke(isShot);
        onCtrlStateChange?.Invoke(true);
    }

    #endregion
    #endregion
}
