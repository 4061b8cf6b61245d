/*
 * Runs a two-player marble level editor that can switch into a test match and back.
 * Editor-authored unit lists or a stored level are loaded into the LevelEditorModel singleton and
 * instantiated under the scene roots of LevelEditorSceneCtrl, with colliders turned off while
 * editing. StartGame checks that both sides have a marble, re-enables colliders, registers stage
 * callbacks, writes dragged positions back into unit data, swaps to the match window and starts
 * the first round after a delay. GameOver destroys every spawned unit, resets the model and
 * rebuilds the scene from the editor lists. Player marble entries must be added to the model
 * before their scene units, because marble spawning reads TotalMarbles by list index.
 */
using LitJson;
using MoreMountains.NiceVibrations;
using SuperConfig;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class LevelEditorCtrl : GamePlayCtrlBase
{
    /// <summary>
    /// Lazily created singleton; GetInstance checks it twice around a lock on lockObj so that two
    /// threads racing on the first call still build one controller.
    /// </summary>
    private static LevelEditorCtrl instance;
    /// <summary>
    /// The first call builds the controller around LevelEditorModel's singleton, so the model
    /// passed to the base class and the LevelEditorModel.GetInstance() calls in this class refer to
    /// the same object.
    /// </summary>
    public static LevelEditorCtrl GetInstance()
    {
        if (instance == null)
        {
            lock (lockObj)
            {
                if (instance == null)
                {
                    instance = new LevelEditorCtrl(LevelEditorModel.GetInstance());
                }
            }
        }
        return instance;
    }

    public LevelEditorCtrl(GamePlayModelBase modelBase) : base(modelBase) { }

    /// <summary>
    /// Resetting first means the editor window opens onto a model that holds the two fresh players
    /// and no units.
    /// </summary>
    public void StartEditor()
    {
        //重置LevelEditorModel
        ResetData();

        //UI
        UIManager.OpenUIWindow<LevelEditorWindow>();
    }

    /// <summary>
    /// Builds the player list with selfId first and otherId second; the rest of the class passes
    /// player index 0 and 1 for the first and second marble lists, and CheckCanStartGame tells the
    /// sides apart by comparing owner ids with selfId.
    /// </summary>
    private void ResetData()
    {
        List<GamePlay_PlayerInfo> playerInfos = new List<GamePlay_PlayerInfo>();

        GamePlay_PlayerInfo player01 = new GamePlay_PlayerInfo();
        player01.playerId = SingletonInstance<GamePlayCenter>.GetInstance().selfId;
        playerInfos.Add(player01);

        GamePlay_PlayerInfo player02 = new GamePlay_PlayerInfo();
        player02.playerId = SingletonInstance<GamePlayCenter>.GetInstance().otherId;
        playerInfos.Add(player02);

        LevelEditorModel.GetInstance().InitData(playerInfos);
    }

    /// <summary>
    /// Order matters: base start, model level data, colliders, stage callbacks, control info item,
    /// position fix, window swap, then the first round 0.5 seconds later.
    /// </summary>
    public override void StartGame()
    {
        //弹珠数量为0不让游戏开始
        if (!CheckCanStartGame())
        {
            // Returns before base.StartGame, so no stage changes and the editor window stays open.
            CustomDebug.LogBlue("关卡数据过少");
            return;
        }
        base.StartGame();
        // Assigned before CreateCtrlInfoItem is called below.
        tranCtrlInfoRoot = LevelEditorSceneCtrl.Instance.tranPropRoot;
        //初始化数据
        LevelEditorModel.GetInstance().SetLevelData();

        // All Add methods except AddDecorate switch colliders off while editing; this turns on the
        // collider of every unit in the ctrl dictionary, decorations included.
        ActiveAllGameUnitCollider();

        RegisteredGamePlayStageEvent();

        //生成 显示操作
        CreateCtrlInfoItem();

        // Copies each unit's current scene localPosition into its unit data, so a unit moved in
        // the editor starts the match where it is shown rather than where it was spawned.
        FixAllGameUnitPos();

        UIManager.HideUI("LevelEditorWindow");
        UIManager.OpenUIWindow<PVPGamePlayWindow>();

        SingletonMono<IEManager>.Instance.DelayAction(0.5f, FirstRound);
    }

    /// <summary>
    /// A match needs one marble owned by the local player and one owned by anyone else. Any player
    /// marble whose owner id is not selfId counts as an enemy marble.
    /// </summary>
    bool CheckCanStartGame()
    {
        // Example: two marbles both owned by selfId leave has_EnemyMarble false and the result is
        // false; a model with no units at all also gives false. Units that are not player marbles
        // are ignored.
        bool has_SelfMarble = false;
        bool has_EnemyMarble = false;

        //检测关卡的关卡数据
        foreach (int key in LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitInfo.Keys)
        {
            if (LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitInfo[key].unitType == GameUnitType.PlayerMarble)
            {
                // A unit typed PlayerMarble is cast to PlayerMarbleInfo to reach its owner.
                if((LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitInfo[key]as PlayerMarbleInfo).ownerPlayer.PlayerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId)
                    has_SelfMarble = true;
                else
                    has_EnemyMarble = true;
            }
        }

        return has_SelfMarble && has_EnemyMarble;
    }

    /// <summary>
    /// The stage guard makes a second call while already in GameOver do nothing, so the base
    /// teardown and the editor rebuild run once per match.
    /// </summary>
    public override void SendGameOver()
    {
        //防止结束多次导致拉起多余的数据
        if (LevelEditorModel.GetInstance().componentLevelStage.CurrGamePlayStage
                                        == GamePlayStage.GameOver)
            return;

        base.SendGameOver();
        GameOver();
    }

    /// <summary>
    /// Tears down the match and returns to edit mode; DestoryAllGameUnit also calls ResetData, so
    /// LoadEditorLevel adds marbles to a freshly initialised pair of players.
    /// </summary>
    public override void GameOver()
    {
        if (LevelEditorModel.GetInstance().componentLevelStage.CurrGamePlayStage
                                        == GamePlayStage.GameOver)
            return;
        base.GameOver();

        //销毁所有物体
        DestoryAllGameUnit();

        //打开编辑器面板，UI
        UIManager.HideUI("PVPGamePlayWindow");
        UIManager.OpenUIWindow<LevelEditorWindow>();
        // Rebuilds the scene from the editor lists, which this method leaves untouched, so the
        // layout that was tested comes back for further editing.
        LoadEditorLevel();
    }

    /// <summary>
    /// Called from every StartGame; each of the three stages gets an enter and a leave callback.
    /// </summary>
    public void RegisteredGamePlayStageEvent()
    {
        //关键内容进入  玩家自由弹弹珠
        playModel.componentLevelStage.SetOnStageEnter(GamePlayStage.SelfCtrl, OnSelfCtrlEnter);
        playModel.componentLevelStage.SetOnStageLeave(GamePlayStage.SelfCtrl, OnSelfCtrlLeave);

        //关键内容进入
        playModel.componentLevelStage.SetOnStageEnter(GamePlayStage.OtherCtrl, OnOtherCtrlEnter);
        playModel.componentLevelStage.SetOnStageLeave(GamePlayStage.OtherCtrl, OnOtherCtrlLeave);

        //等待世界演算的结果
        playModel.componentLevelStage.SetOnStageEnter(GamePlayStage.WaitResult, OnWaitEResultEnter);
        playModel.componentLevelStage.SetOnStageLeave(GamePlayStage.WaitResult, OnWaitEResultLeave);
    }

    /// <summary>
    /// True only when both the app debug mode and the selfAI config flag are set.
    /// </summary>
    bool IsSelfAI
    {
        get
        {
            if (SingletonInstance<AppCenter>.GetInstance().debugMod && GameConfigCtrl.Instance.selfAI)
                return true;
            return false;
        }
    }
    /// <summary>
    /// When IsSelfAI is true the self AI takes the turn and input events are not added.
    /// </summary>
    public void OnSelfCtrlEnter()
    {
        //我方是电脑 则自己先指定一个
        if (IsSelfAI)
        {
            LevelEditorModel.GetInstance().selfAI.DoAI();
            return;
        }

        //激活拖拽,如果已经注册则不注册
        AddPlayerCtrlStageInputEvent();
    }
    /// <summary>
    /// Input is removed whenever the self turn ends, whether or not it was added.
    /// </summary>
    void OnSelfCtrlLeave()
    {
        RemovePlayerCtrlStageInputEvent();
    }

    /// <summary>
    /// The other side is always played by enemyAI during editor test matches.
    /// </summary>
    void OnOtherCtrlEnter()
    {
        LevelEditorModel.GetInstance().enemyAI.DoAI();
    }
    /// <summary>
    /// Also removes player input, matching the self-turn leave callback.
    /// </summary>
    void OnOtherCtrlLeave()
    {
        RemovePlayerCtrlStageInputEvent();
    }

    /// <summary>
    /// Both WaitResult callbacks are empty; the stage passes without any editor-specific work.
    /// </summary>
    void OnWaitEResultEnter()
    {
    }
    void OnWaitEResultLeave()
    {

    }

    /// <summary>
    /// Marble entries are appended to each player first, one per list element in list order, and
    /// only then are scene units spawned, because AddPlayerMarbleFromLevel looks up TotalMarbles at
    /// the same index. Units are spawned in the order decorations, map parts, obstacles, props, AI
    /// areas, reward units, then each player's marbles.
    /// </summary>
    public void LoadEditorLevel()
    {
        //玩家弹珠生成
        for(int i= 0; i < LevelEditorModel.GetInstance().LevelEditorMarbles01.Count;i++)
        {
            // An element with staticId 0 still gets a MarbleInfo here even though AddGameUnit
            // skips it. Example: staticIds [5, 0, 7] give three entries, and the units spawned for
            // i = 0 and i = 2 take the uniqueIds of TotalMarbles[0] and [2], so indices stay
            // aligned.
            LevelEditorModel.GetInstance().AddPlayerMarble(0, 
                new MarbleInfo(MarbleState.Normal, false, UniqueIdGener.GetUniqueId(),
                GamePlay_MarbleDetail.CreateNewData(LevelEditorModel.GetInstance().LevelEditorMarbles01[i].staticId)));
        }
        for (int i = 0; i < LevelEditorModel.GetInstance().LevelEditorMarbles02.Count; i++)
        {
            LevelEditorModel.GetInstance().AddPlayerMarble(1,
                new MarbleInfo(MarbleState.Normal, false, UniqueIdGener.GetUniqueId(),
                GamePlay_MarbleDetail.CreateNewData(LevelEditorModel.GetInstance().LevelEditorMarbles02[i].staticId)));
        }
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorDecorate, GameUnitType.Decorate, 0);
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorMaps, GameUnitType.MapPart, 0);
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorObstacles, GameUnitType.Obstacle, 0);
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorProps, GameUnitType.Prop, 0);
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorAIArea, GameUnitType.AIArea, 0);
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorRewardUnits, GameUnitType.RewardUnit, 0);
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorMarbles01, GameUnitType.PlayerMarble, 0);
        AddGameUnit(LevelEditorModel.GetInstance().LevelEditorMarbles02, GameUnitType.PlayerMarble, 1);
    }

    /// <summary>
    /// DestoryAllGameUnit clears the scene and resets the players first; circle and wall levels are
    /// converted into the normal layout so one spawning path serves all three types.
    /// </summary>
    public void LoadLevel(int levelId,GamePlayType type = GamePlayType.PVE)
    {
        DestoryAllGameUnit();
        LevelSceneData_Normal levelData = null; 
        if(type == GamePlayType.PVE)
        {
            levelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetNormalLevel(levelId);
        }
        else if(type == GamePlayType.Circle)
        {
            levelData = LevelSceneData_Normal.CopyFormCircleLevel(SingletonInstance<LevelSceneDataMgr>.GetInstance().GetCircleLevel(levelId));
        }
        else if(type == GamePlayType.Wall)
        {
            levelData = LevelSceneData_Normal.CopyFormWallLevel(SingletonInstance<LevelSceneDataMgr>.GetInstance().GetWallLevel(levelId));
        }

        //玩家弹珠生成
        for (int i = 0; i < levelData.marbleTran01.Count; i++)
        {
            LevelEditorModel.GetInstance().AddPlayerMarble(0,
                new MarbleInfo(MarbleState.Normal, false, UniqueIdGener.GetUniqueId(),
                GamePlay_MarbleDetail.CreateNewData(SuperConfig.ConfigDataBase<CFG_Marble>.All[0].id)));
        }
        for (int i = 0; i < levelData.marbleTran02.Count; i++)
        {
            LevelEditorModel.GetInstance().AddPlayerMarble(1,
                new MarbleInfo(MarbleState.Normal, false, UniqueIdGener.GetUniqueId(),
                GamePlay_MarbleDetail.CreateNewData(SuperConfig.ConfigDataBase<CFG_Marble>.All[0].id)));
        }
        AddGameUnit(levelData.decorate, levelData.decorateTran, GameUnitType.Decorate, 0);
        AddGameUnit(levelData.mapPart, levelData.mapPartTran, GameUnitType.MapPart, 0);
        AddGameUnit(levelData.obstacle, levelData.obstacleTran, GameUnitType.Obstacle, 0);
        AddGameUnit(levelData.prop, levelData.propTran, GameUnitType.Prop, 0);
        AddGameUnit(levelData.rewardUnit, levelData.rewardUnitTran, GameUnitType.RewardUnit, 0);
        AddGameUnit(levelData.aiArea, levelData.aiAreaTran, GameUnitType.AIArea, 0);

        // Static ids are read back from the player entries just added, giving lists as long as
        // marbleTran01 and marbleTran02 so that index i lines up with TotalMarbles[i].
        List<int> tempMarble01StaticID = new List<int>();
        for (int i = 0; i < LevelEditorModel.GetInstance().componentPlayerInfo[0].TotalMarbles.Count; i++)
        {
            tempMarble01StaticID.Add(LevelEditorModel.GetInstance().componentPlayerInfo[0].TotalMarbles[i].marbleDetail.staticId); 
        }
        List<int> tempMarble02StaticID = new List<int>();
        for (int i = 0; i < LevelEditorModel.GetInstance().componentPlayerInfo[1].TotalMarbles.Count; i++)
        {
            tempMarble02StaticID.Add(LevelEditorModel.GetInstance().componentPlayerInfo[1].TotalMarbles[i].marbleDetail.staticId);
        }
        AddGameUnit(tempMarble01StaticID, levelData.marbleTran01, GameUnitType.PlayerMarble, 0);
        AddGameUnit(tempMarble02StaticID, levelData.marbleTran02, GameUnitType.PlayerMarble, 1);
    }

    //物体创建
    public void AddGameUnit(List<int> units, List<LevelSceneData_Base.LevelTransform> trans, GameUnitType type,int playerIndex = 0)
    {
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i] == 0)
                continue;
            int uniqueId = UniqueIdGener.GetUniqueId();
            UnitComponent_Transform transformInfo = new UnitComponent_Transform(new Vector3((float)trans[i].positionX, (float)trans[i].positionY, 0), new Vector3(0, 0, (float)trans[i].eulerZ), new Vector3((float)trans[i].scaleX, (float)trans[i].scaleY, 1));

            switch (type)
            {
                case GameUnitType.Decorate:
                    AddDecorate(uniqueId, units[i], transformInfo);
                    break;
                case GameUnitType.MapPart:
                    AddMapPart(uniqueId, units[i], transformInfo);
                    break;
                case GameUnitType.Obstacle:
                    AddObstacle(uniqueId, units[i], transformInfo);
                    break;
                case GameUnitType.Prop:
                    AddProp(uniqueId, units[i], transformInfo);
                    break;
                case GameUnitType.RewardUnit:
                    AddLevelRewardUnit(uniqueId, units[i], transformInfo);
                    break;
                case GameUnitType.PlayerMarble:
                    // The list position is passed so that the marble takes the uniqueId of the
                    // player marble entry at the same index.
                    int index_E = i;
                    AddPlayerMarbleFromLevel(uniqueId, units[i], transformInfo, playerIndex, index_E);
                    break;
                case GameUnitType.AIArea:
                    AddAIArea(uniqueId, units[i], transformInfo);
                    break;
            }
        }
    }
    /// <summary>
    /// Same as the overload above, but each LevelEditorGameUnit carries its own pos, euler and
    /// scale.
    /// </summary>
    public void AddGameUnit(List<LevelEditorGameUnit> units, GameUnitType type, int playerIndex = 0)
    {
        for (int i = 0; i < units.Count; i++)
        {
            int staticId = units[i].staticId;
            // Skipping keeps i advancing, which preserves the index match with TotalMarbles used
            // for marbles.
            if (staticId == 0)
                continue;
            int uniqueId = UniqueIdGener.GetUniqueId();
            // Position, rotation and scale are used as stored, without the z flattening of the
            // other overload.
            UnitComponent_Transform transformInfo = new UnitComponent_Transform(units[i].pos, units[i].euler, units[i].scale);
            switch (type)
            {
                case GameUnitType.Decorate:
                    AddDecorate(uniqueId, staticId, transformInfo);
                    break;
                case GameUnitType.MapPart:
                    AddMapPart(uniqueId, staticId, transformInfo);
                    break;
                case GameUnitType.Obstacle:
                    AddObstacle(uniqueId, staticId, transformInfo);
                    break;
                case GameUnitType.Prop:
                    AddProp(uniqueId, staticId, transformInfo);
                    break;
                case GameUnitType.RewardUnit:
                    AddLevelRewardUnit(uniqueId, staticId, transformInfo);
                    break;
                case GameUnitType.PlayerMarble:
                    int index_E = i;
                    AddPlayerMarbleFromLevel(uniqueId, staticId, transformInfo, playerIndex, index_E);
                    break;
                case GameUnitType.AIArea:
                    AddAIArea(uniqueId, staticId, transformInfo);
                    break;
            }
        }
    }

    /// <summary>
    /// Every Add method follows the same steps: register the info in the model, instantiate the
    /// prefab named by its static data, parent and place it, initialise it, register the ctrl and
    /// hook the destroy callback. Decorations are the only units whose collider is not switched off
    /// here.
    /// </summary>
    public void AddDecorate(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        //生成数据
        DecorateInfo info = new DecorateInfo(uniqueId, staticId, transformInfo);
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        //实例化
        DecorateCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<DecorateCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranDecorateRoot);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
        }
    }
    public void AddMapPart(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        //生成数据
        MapPartInfo info = new MapPartInfo(uniqueId, staticId, transformInfo);
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        //实例化
        MapPartCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<MapPartCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranMapRoot);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
            // The collider stays off while editing; ActiveAllGameUnitCollider turns it back on
            // when a match starts.
            unitCtrl.ActiveCollider(false);
        }
    }
    public void AddObstacle(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        //生成数据
        ObstacleInfo info = new ObstacleInfo(uniqueId, staticId, transformInfo);
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        //实例化
        ObstacleCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<ObstacleCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranObstacleRoot);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
            // Obstacles whose beAtkType is 1 or 2 subscribe BeAtkByTime to
            // onChangePlayerRoundIndex, so they are notified each time the active player index
            // changes.
            if (info.staticData.beAtkType == 1 || info.staticData.beAtkType == 2)
            {
                LevelEditorModel.GetInstance().componentLevelInfo.onChangePlayerRoundIndex += info.BeAtkByTime;
            }
            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
            unitCtrl.ActiveCollider(false);
        }
    }
    public void AddProp(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        //生成数据
        PropInfo info = new PropInfo(uniqueId, staticId, transformInfo);
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        //实例化
        PropCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<PropCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranPropRoot);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
            unitCtrl.ActiveCollider(false);
        }
    }
    public void AddLevelRewardUnit(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        //生成数据
        RewardUnitInfo info = new RewardUnitInfo(false,uniqueId, staticId, transformInfo);
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        //实例化
        RewardUnitCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<RewardUnitCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranPropRoot);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
            unitCtrl.ActiveCollider(false);
        }
    }
    public void AddAIArea(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        //生成数据
        AIAreaInfo info = new AIAreaInfo(uniqueId, staticId, transformInfo);
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        //实例化
        AIAreaCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<AIAreaCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranMapRoot);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);

            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
            unitCtrl.ActiveCollider(false);
        }
   
    }

    public void AddPlayerMarbleFromLevel(int uniqueId, int staticId, UnitComponent_Transform transformInfo, int playerIndex, int marbleIndex)
    {
        // The incoming uniqueId is replaced by the id of the player marble entry at marbleIndex,
        // so the scene unit and the player's marble share one id; AddPlayerMarble must already
        // have run for that index.
        uniqueId = LevelEditorModel.GetInstance().componentPlayerInfo[playerIndex].TotalMarbles[marbleIndex].uniqueId;

        PlayerMarbleInfo info = new PlayerMarbleInfo(uniqueId, staticId, transformInfo, LevelEditorModel.GetInstance().GetPlayerByIndex(playerIndex), GamePlay_MarbleDetail.CreateNewData(staticId));
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        //实例化
        PlayerMarbleCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<PlayerMarbleCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranMarbleRoot[playerIndex]);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
            unitCtrl.ActiveCollider(false);
        }
    }
    /// <summary>
    /// Unlike AddPlayerMarbleFromLevel, this creates the player marble entry itself, appending a
    /// MarbleInfo with the caller's uniqueId, so no earlier AddPlayerMarble call is needed.
    /// </summary>
    public void AddPlayerMarbleFromEditor(int uniqueId, int staticId, UnitComponent_Transform transformInfo, int playerIndex)
    {
        PlayerMarbleInfo info = new PlayerMarbleInfo(uniqueId, staticId, transformInfo, LevelEditorModel.GetInstance().GetPlayerByIndex(playerIndex), GamePlay_MarbleDetail.CreateNewData(staticId));
        LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(info);
        LevelEditorModel.GetInstance().AddPlayerMarble(playerIndex, new MarbleInfo(MarbleState.Normal, false, uniqueId, GamePlay_MarbleDetail.CreateNewData(staticId)));
        //实例化
        PlayerMarbleCtrl unitCtrl = GameObject.Instantiate(ResourceManager.Load<PlayerMarbleCtrl>(info.staticData.prefab));
        if (unitCtrl != null)
        {
            //挂接放位置
            SetGameUnitCtrlTransfom(unitCtrl, info.componentTransform, LevelEditorSceneCtrl.Instance.tranMarbleRoot[playerIndex]);
            //执行初始化
            unitCtrl.Init(info);
            //加入管理
            LevelEditorModel.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(unitCtrl);
            //增加销毁回调
            unitCtrl.SetOnDestroy(RemoveOnDestory);
            unitCtrl.ActiveCollider(false);
        }
    }

    /// <summary>
    /// 物体删除
    /// </summary>
    void RemoveOnDestory(int uniqueId)
    {
        // Model entries are removed only when the stage is None; when units are destroyed in any
        // other stage their entries stay until ResetData reinitialises the players.
        if (LevelEditorModel.GetInstance().componentLevelStage.CurrGamePlayStage == GamePlayStage.None)
            LevelEditorModel.GetInstance().RemoveGameUnit(uniqueId);
    }

    /// <summary>
    /// Values are applied as local position, rotation and scale relative to the new parent, with
    /// rotation built from Euler angles.
    /// </summary>
    public void SetGameUnitCtrlTransfom(GameUnitCtrl unitCtrl, UnitComponent_Transform componentTransform, Transform tranParent)
    {
        unitCtrl.transform.SetParent(tranParent);
        unitCtrl.transform.localPosition = componentTransform.CurrPos;
        unitCtrl.transform.localRotation = Quaternion.Euler(componentTransform.CurrEuler);
        unitCtrl.transform.localScale = componentTransform.CurrScale;
    }

    //删除所有物体
    public void DestoryAllGameUnit()
    {
        // GameObject.Destroy is deferred by Unity until the end of the current frame, so the
        // destroy callbacks of these units run after this loop finishes.
        foreach (int key in LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
        {
            if (LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key] != null && LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key].gameObject != null)
                GameObject.Destroy(LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key].gameObject);
        }

        // Cleared so that the next StartGame creates a new control info item.
        if (ctrlInfoItem != null && ctrlInfoItem.gameObject != null)
        {
            GameObject.Destroy(ctrlInfoItem.gameObject);
            ctrlInfoItem = null;
        }

        // Leaves the model with two fresh players after every full teardown.
        ResetData();
    }

    public void ActiveAllGameUnitCollider()
    {
        foreach (int key in LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
        {
            LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key].ActiveCollider(true);
        }
    }

    public void FixAllGameUnitPos()
    {
        foreach (int key in LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Keys)
        {
            // Reads the scene transform, so it reflects any dragging done since the unit was
            // spawned.
            LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key].unitInfo.componentTransform.ChangeCurrPos(LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl[key].transform.localPosition, true);
        }
    }

    /// <summary>
    /// A static field initialiser, so the lock object exists before GetInstance first locks on it.
    /// </summary>
    private static object lockObj = new object();
}
