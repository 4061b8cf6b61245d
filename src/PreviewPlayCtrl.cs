/*
 * Runs a two-player marble preview match on top of the PreviewPlayModel singleton. It builds the
 * level's decorations, map parts, obstacles, props and both players' marbles from GamePlayCenter's
 * preview level data, and records each unit's info and controller in the model's
 * componentLevelUnit. StartGame either builds everything or clears the model data and rebuilds
 * only the marbles, and both paths end by handing the turn to the self AI. A round runs
 * PlayerCtrl, then PlayerPushMarble and WaitResult; CheckEndWait fires when the level reports the
 * result is over, and NextRound starts the next turn and ticks the subscribed obstacles, until
 * GameOver stops the cycle. The CtrlInfoItem aiming widget is created once, and its show, change
 * and hide calls also notify their own subscriber lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreviewPlayCtrl : SingletonInstance<PreviewPlayCtrl>
{
    /// <summary>
    /// AddObstacle fills this with BeAtkByTime of obstacles whose beAtkType is 1 or 2, and
    /// NextRound invokes it after each finished shot. Nothing here removes these handlers, so each
    /// create call adds to them. ResetGame does not re-add obstacles, so a reset leaves the
    /// subscriptions as they were.
    /// </summary>
    private Action onNextRound;

    public float maxForceValue = 30f;

    #region 上层会用的属性和方法

    /// <summary>
    /// 玩家操作时
    /// </summary>
    public Action<bool> onCtrlStateChange;

    /// <summary>
    /// The self player (selfId, SelfPlayerMarbles) is added first and the other player second, and
    /// StartGame receives the list in that order. Each marble gets its detail from CreateNewData on
    /// the stored marble value.
    /// </summary>
    public void FakeStart(bool isCreate)
    {
        List<GamePlay_PlayerInfo> players = new List<GamePlay_PlayerInfo>();

        GamePlay_PlayerInfo selfPlayerInfo = new GamePlay_PlayerInfo();
        selfPlayerInfo.playerId = SingletonInstance<GamePlayCenter>.GetInstance().selfId;
        int initMarbleCount = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles.Count;
        for (int i = 0; i < initMarbleCount; i++)
        {
            selfPlayerInfo.marbles.Add(GamePlay_MarbleDetail.CreateNewData(SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles[i]));
        }
        players.Add(selfPlayerInfo);

        GamePlay_PlayerInfo otherPlayerInfo = new GamePlay_PlayerInfo();
        otherPlayerInfo.playerId = SingletonInstance<GamePlayCenter>.GetInstance().otherId;
        initMarbleCount = SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles.Count;
        for (int i = 0; i < initMarbleCount; i++)
        {
            otherPlayerInfo.marbles.Add(GamePlay_MarbleDetail.CreateNewData(SingletonInstance<GamePlayCenter>.GetInstance().OtherPlayerMarbles[i]));
        }
        players.Add(otherPlayerInfo);
        StartGame(players, isCreate);
    }

    /// <summary>
    /// With isCreate true, the model data, the whole map and the aiming widget are built. With
    /// false, the model data is cleared and only the marbles are rebuilt. The reset path relies on
    /// an earlier create call, because ResetGame uses ctrlInfoItem and leaves the existing map
    /// units alone. Either way the turn then goes to PlayerCtrl.
    /// </summary>
    public void StartGame(List<GamePlay_PlayerInfo> players, bool isCreate)
    {
        if (isCreate)
        {
            SingletonInstance<PreviewPlayModel>.GetInstance().InitData(players);
            CreateLevelMap();
            CreateCtrlInfoItem();
        }
        else
        {
            SingletonInstance<PreviewPlayModel>.GetInstance().ClearData(players);
            ResetGame();
        }

        PlayerCtrl();
    }

    /// <summary>
    /// Returns the marbles to their start layout while the decorations, map parts, obstacles and
    /// props stay in place.
    /// </summary>
    private void ResetGame()
    {
        //隐藏操作箭头
        HideCtrlInfoItem(false);

        //移除玩家当前弹珠的unit
        int marbleId = SingletonInstance<PreviewPlayModel>.GetInstance().CurrPlayerMarble.uniqueId;
        // Entries are removed by unique id. AddPlayerMarble later takes the same ids from the
        // model, so the rebuilt marbles register under the same keys.
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);

        //移除对手的弹珠的unit
        for (int i = 0; i < SingletonInstance<PreviewPlayModel>.GetInstance().OtherPlayer.TotalMarbles.Count; i++)
        {
            int otherMarbleId = SingletonInstance<PreviewPlayModel>.GetInstance().OtherPlayer.TotalMarbles[i].uniqueId;
            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitCtrlDic(otherMarbleId);
            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.RemoveFromGameUnitInfoDic(otherMarbleId);
        }

        //清除所有弹珠重新设置
        List<Transform> childs = new List<Transform>();
        // Children are collected first and destroyed afterwards, so the destruction does not shift
        // the indices being read. DestroyImmediate removes them at once, before the new marbles
        // are parented under the same two roots.
        int childCount = PreviewPlayItem.Instance.tranMarbleRoot[0].childCount;
        for (int i = 0; i < childCount; i++)
        {
            childs.Add(PreviewPlayItem.Instance.tranMarbleRoot[0].GetChild(i));
        }
        childCount = PreviewPlayItem.Instance.tranMarbleRoot[1].childCount;
        for (int i = 0; i < childCount; i++)
        {
            childs.Add(PreviewPlayItem.Instance.tranMarbleRoot[1].GetChild(i));
        }
        for (int i = 0; i < childs.Count; i++)
        {
            GameObject.DestroyImmediate(childs[i].gameObject);
        }
        childs.Clear();

        //重新添加弹珠
        LevelSceneData_Preview levelSceneData = SingletonInstance<GamePlayCenter>.GetInstance().PreviewLevelData;
        List<int> marbles = new List<int>();
        List<GamePlay_MarbleDetail> marbleDetail = new List<GamePlay_MarbleDetail>();
        // Each marble is rebuilt from its staticId with a fresh detail, placed at marbleTran01 for
        // player 0 and marbleTran02 for player 1, the same layout CreateLevelMap uses.
        for (int j = 0; j < SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[0].TotalMarbles.Count; j++)
        {
            int staticId = SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[0].TotalMarbles[j].marbleDetail.staticId;
            marbles.Add(staticId);
            marbleDetail.Add(GamePlay_MarbleDetail.CreateNewData(staticId));
        }
        AddGameUnit(marbles, levelSceneData.marbleTran01, GameUnitType.PlayerMarble, 0, marbleDetail);

        List<int> marbles2 = new List<int>();
        List<GamePlay_MarbleDetail> marbleDetail2 = new List<GamePlay_MarbleDetail>();
        for (int j = 0; j < SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[1].TotalMarbles.Count; j++)
        {
            int staticId = SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[1].TotalMarbles[j].marbleDetail.staticId;
            marbles2.Add(staticId);
            marbleDetail2.Add(GamePlay_MarbleDetail.CreateNewData(staticId));
        }
        AddGameUnit(marbles2, levelSceneData.marbleTran02, GameUnitType.PlayerMarble, 1, marbleDetail2);
    }

    /// <summary>
    /// 地图初始化
    /// </summary>
    private void CreateLevelMap()
    {
        LevelSceneData_Preview levelSceneData = SingletonInstance<GamePlayCenter>.GetInstance().PreviewLevelData;

        // Cleared before refilling, so repeated create calls do not append a second set of start
        // transforms.
        marbleTrans.Clear();
        for (int i = 0; i < levelSceneData.marbleTran02.Count; i++)
        {
            marbleTrans.Add(LevelSceneData_Base.LevelTransform.Copy(levelSceneData.marbleTran02[i]));
        }

        // Map units are added before the marbles. Obstacles added here are the ones that subscribe
        // to onNextRound.
        AddGameUnit(levelSceneData.decorate, levelSceneData.decorateTran, GameUnitType.Decorate);
        AddGameUnit(levelSceneData.mapPart, levelSceneData.mapPartTran, GameUnitType.MapPart);
        AddGameUnit(levelSceneData.obstacle, levelSceneData.obstacleTran, GameUnitType.Obstacle);
        AddGameUnit(levelSceneData.prop, levelSceneData.propTran, GameUnitType.Prop);


        List<int> marbles = new List<int>();
        List<GamePlay_MarbleDetail> marbleDetail = new List<GamePlay_MarbleDetail>();
        for (int j = 0; j < SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[0].TotalMarbles.Count; j++)
        {
            int staticId = SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[0].TotalMarbles[j].marbleDetail.staticId;
            marbles.Add(staticId);
            marbleDetail.Add(GamePlay_MarbleDetail.CreateNewData(staticId));
        }
        AddGameUnit(marbles, levelSceneData.marbleTran01, GameUnitType.PlayerMarble, 0, marbleDetail);

        List<int> marbles2 = new List<int>();
        List<GamePlay_MarbleDetail> marbleDetail2 = new List<GamePlay_MarbleDetail>();
        for (int j = 0; j < SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[1].TotalMarbles.Count; j++)
        {
            int staticId = SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[1].TotalMarbles[j].marbleDetail.staticId;
            marbles2.Add(staticId);
            marbleDetail2.Add(GamePlay_MarbleDetail.CreateNewData(staticId));
        }
        AddGameUnit(marbles2, levelSceneData.marbleTran02, GameUnitType.PlayerMarble, 1, marbleDetail2);
    }

    /// <summary>
    /// Holds what LevelTransform.Copy returns for each of the second player's start transforms,
    /// refilled in CreateLevelMap.
    /// </summary>
    private List<LevelSceneData_Base.LevelTransform> marbleTrans = new List<LevelSceneData_Base.LevelTransform>();

    /// <summary>
    /// Pairs units[i] with trans[i] by index, so trans needs at least as many entries as units; for
    /// PlayerMarble, marbleDetail must too. A staticId of 0 marks an empty slot: it is skipped but
    /// still uses up its transform, so later units keep their positions. Example: a transform with
    /// positionX 2, positionY -1, eulerZ 90 and scale 1.5 gives position (2,-1,0), euler (0,0,90)
    /// and scale (1.5,1.5,1).
    /// </summary>
    private void AddGameUnit(List<int> units, List<LevelSceneData_Base.LevelTransform> trans, GameUnitType type, int playerIndex = 0, List<GamePlay_MarbleDetail> marbleDetail = null)
    {
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i] == 0)
            {
                continue;
            }

            // An id is drawn for every non-empty slot, including marbles, where AddPlayerMarble
            // replaces it with the model's id.
            int localId = UniqueIdGener.GetUniqueId();
            Vector3 currPos = new Vector3(trans[i].positionX, trans[i].positionY, 0);
            Vector3 currEuler = new Vector3(0, 0, trans[i].eulerZ);
            Vector3 currScale = new Vector3(trans[i].scaleX, trans[i].scaleY, 1);
            UnitComponent_Transform componentTransform = new UnitComponent_Transform(currPos, currEuler, currScale);

            switch (type)
            {
                case GameUnitType.Decorate:
                    AddDecorate(localId, units[i], componentTransform);
                    break;
                case GameUnitType.MapPart:
                    AddMapPart(localId, units[i], componentTransform);
                    break;
                case GameUnitType.Obstacle:
                    AddObstacle(localId, units[i], componentTransform);
                    break;
                case GameUnitType.Prop:
                    AddProp(localId, units[i], componentTransform);
                    break;
                case GameUnitType.PlayerMarble:
                    {
                        // j carries the slot index into AddPlayerMarble as the marble's index in
                        // the player's TotalMarbles.
                        int j = i;
                        AddPlayerMarble(localId, units[i], componentTransform, playerIndex, j, marbleDetail[i]);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Decorations only get a controller entry, with no info entry, and nothing is registered when
    /// instantiation returns null.
    /// </summary>
    private void AddDecorate(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        DecorateInfo decorateInfo = new DecorateInfo(uniqueId, staticId, transformInfo);

        //创建控制器
        DecorateCtrl decorateCtrl = GameObject.Instantiate(ResourceManager.Load<DecorateCtrl>(decorateInfo.staticData.prefab));
        if (decorateCtrl != null)
        {
            SetGameUnitCtrlTransfom(decorateCtrl, decorateInfo.componentTransform, PreviewPlayItem.Instance.tranDecorateRoot);
            decorateCtrl.Init(decorateInfo);

            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(decorateCtrl);
        }
    }

    private void AddObstacle(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        // The info is registered before the controller is created and parented under
        // tranObstacleRoot.
        ObstacleInfo obstacleInfo = new ObstacleInfo(uniqueId, staticId, transformInfo);

        //记录信息对象
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(obstacleInfo);

        //创建控制器
        ObstacleCtrl obstacleCtrl = GameObject.Instantiate(ResourceManager.Load<ObstacleCtrl>(obstacleInfo.staticData.prefab));
        SetGameUnitCtrlTransfom(obstacleCtrl, obstacleInfo.componentTransform, PreviewPlayItem.Instance.tranObstacleRoot);
        obstacleCtrl.Init(obstacleInfo);

        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(obstacleCtrl);

        //其他部分
        if (obstacleCtrl.unitInfo.staticData.beAtkType == 1 || obstacleCtrl.unitInfo.staticData.beAtkType == 2)
        {
            onNextRound += obstacleCtrl.unitInfo.BeAtkByTime;
        }
    }

    private void AddMapPart(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        // Map parts follow the same register-then-instantiate path as obstacles, parented under
        // tranMapRoot.
        MapPartInfo mapPartInfo = new MapPartInfo(uniqueId, staticId, transformInfo);

        //记录信息对象
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(mapPartInfo);

        //创建控制器
        MapPartCtrl mapPartCtrl = GameObject.Instantiate(ResourceManager.Load<MapPartCtrl>(mapPartInfo.staticData.prefab));
        SetGameUnitCtrlTransfom(mapPartCtrl, mapPartInfo.componentTransform, PreviewPlayItem.Instance.tranMapRoot);
        mapPartCtrl.Init(mapPartInfo);

        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(mapPartCtrl);
    }

    private void AddProp(int uniqueId, int staticId, UnitComponent_Transform transformInfo)
    {
        // The info is always registered, but the controller is positioned, initialised and
        // registered only when instantiation returns non-null.
        PropInfo mapPartInfo = new PropInfo(uniqueId, staticId, transformInfo);

        //记录信息对象
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(mapPartInfo);

        //创建控制器
        PropCtrl mapPartCtrl = GameObject.Instantiate(ResourceManager.Load<PropCtrl>(mapPartInfo.staticData.prefab));
        if (mapPartCtrl != null)
        {
            SetGameUnitCtrlTransfom(mapPartCtrl, mapPartInfo.componentTransform, PreviewPlayItem.Instance.tranPropRoot);
            mapPartCtrl.Init(mapPartInfo);

            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(mapPartCtrl);
        }
    }

    private PlayerMarbleCtrl AddPlayerMarble(int uniqueId, int staticId, UnitComponent_Transform transformInfo, int playerIndex, int marbleIndex, GamePlay_MarbleDetail marbleDetail)
    {
        // The generated id passed in is overwritten with the id stored in the model for this
        // player and marble index. This keeps marble ids stable across resets, which ResetGame
        // depends on when it removes entries by id.
        uniqueId = SingletonInstance<PreviewPlayModel>.GetInstance().componentPlayerInfo[playerIndex].TotalMarbles[marbleIndex].uniqueId;

        //设置Info
        PlayerMarbleInfo playerMarbleInfo = new PlayerMarbleInfo(uniqueId, staticId, transformInfo,
            SingletonInstance<PreviewPlayModel>.GetInstance().GetPlayerByIndex(playerIndex),
            marbleDetail);
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitInfoDic(playerMarbleInfo);

        //创建控制器
        PlayerMarbleCtrl playerMarbleCtrl = GameObject.Instantiate(ResourceManager.Load<PlayerMarbleCtrl>(playerMarbleInfo.staticData.prefab));

        if (playerMarbleCtrl != null)
        {
            // The marble is parented under its own player's root, which ResetGame clears by index.
            SetGameUnitCtrlTransfom(playerMarbleCtrl, playerMarbleInfo.componentTransform, PreviewPlayItem.Instance.tranMarbleRoot[playerIndex]);
            playerMarbleCtrl.Init(playerMarbleInfo);

            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.AddToGameUnitCtrlDic(playerMarbleCtrl);
        }


        // May return null when instantiation fails; the info entry has been registered either way.
        return playerMarbleCtrl;
    }

    /// <summary>
    /// The controller is parented first so the following local values are relative to the new root.
    /// Rotation is built from Euler angles in degrees.
    /// </summary>
    private void SetGameUnitCtrlTransfom(GameUnitCtrl unitCtrl, UnitComponent_Transform componentTransform, Transform tranParent)
    {
        unitCtrl.transform.SetParent(tranParent);
        unitCtrl.transform.localPosition = componentTransform.CurrPos;
        unitCtrl.transform.localRotation = Quaternion.Euler(componentTransform.CurrEuler);
        unitCtrl.transform.localScale = componentTransform.CurrScale;
    }

    #endregion

    /// <summary>
    /// Switches the model to the PlayerCtrl state and lets the self AI act for this turn.
    /// </summary>
    void PlayerCtrl()
    {
        SingletonInstance<PreviewPlayModel>.GetInstance().ChangeGameState(PreviewPlayModel.PreviewPlayGameState.PlayerCtrl, false);
        SingletonInstance<PreviewPlayModel>.GetInstance().selfAI.DoAI();
    }
    void WaitResult()
    {
        SingletonInstance<PreviewPlayModel>.GetInstance().ChangeGameState(PreviewPlayModel.PreviewPlayGameState.WaitResult, false);
        // Subscribes CheckEndWait so the end of the result wait moves on to the next round.
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelInfo.SetOnWaitResultOver(CheckEndWait, true);
    }

    /// <summary>
    /// The early return makes repeated calls do nothing. Otherwise the AI is stopped and
    /// CheckEndWait unsubscribed before the state changes, so a pending result wait cannot start
    /// another round.
    /// </summary>
    public void GameOver()
    {
        if (SingletonInstance<PreviewPlayModel>.GetInstance().CurrGameState == PreviewPlayModel.PreviewPlayGameState.GameOver)
        {
            return;
        }

        SingletonInstance<PreviewPlayModel>.GetInstance().selfAI.StopAI();
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelInfo.SetOnWaitResultOver(CheckEndWait, false);
        SingletonInstance<PreviewPlayModel>.GetInstance().ChangeGameState(PreviewPlayModel.PreviewPlayGameState.GameOver, false);
    }

    void CheckEndWait()
    {
        // Unsubscribes itself first, so each WaitResult leads to exactly one NextRound.
        SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelInfo.SetOnWaitResultOver(CheckEndWait, false);
        NextRound();
    }

    void NextRound()
    {
        // Checked again here because the game can end during the wait.
        if (SingletonInstance<PreviewPlayModel>.GetInstance().CurrGameState == PreviewPlayModel.PreviewPlayGameState.GameOver)
        {
            return;
        }

        // The turn is handed back before the obstacle handlers run.
        PlayerCtrl();

        if (onNextRound != null)
        {
            onNextRound();
        }

    }

    /// <summary>
    /// 直接使用传入的力来推动当前弹珠
    /// </summary>
    public void PlayerPushMarble(Vector3 force)
    {
        // The force goes unchanged to the current marble's info, and WaitResult then waits for the
        // outcome of the shot.
        SingletonInstance<PreviewPlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.PlayerPushMarble(force);

        WaitResult();
    }

    #region Ctrl CtrlInfoItem
    protected CtrlInfoItem ctrlInfoItem;

    public void CreateCtrlInfoItem()
    {
        // Must run before the show, change and hide methods, which all use ctrlInfoItem. The
        // widget starts inactive under the prop root with an identity local transform.
        ctrlInfoItem = GameObject.Instantiate(ResourceManager.Load<CtrlInfoItem>("CtrlInfoItem"));
        ctrlInfoItem.gameObject.SetActive(false);
        ctrlInfoItem.transform.SetParent(PreviewPlayItem.Instance.tranPropRoot);
        ctrlInfoItem.transform.localPosition = Vector3.zero;
        ctrlInfoItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
        ctrlInfoItem.transform.localScale = Vector3.one;
    }

    private Action<Vector2> onShowCtrlInfoItem;
    /// <summary>
    /// A null action is ignored. isAdd false removes a handler that was added earlier. The change
    /// and hide setters below work the same way.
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

    public void ShowCtrlInfoItem(Vector3 rotation, float disRate, float forceRate, float forceValue, Vector2 originPos)
    {
        // The ready display uses the glove currently selected in BooksModel.
        ctrlInfoItem.ShowCtrlReady(SingletonInstance<BooksModel>.GetInstance().CurrEffectGlove.id);

        // The aim line and the marble quality both come from the current player's marble.
        ctrlInfoItem.SetAimLine(SingletonInstance<PreviewPlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.componentMarbleMove.MarbleAimLine,
            SingletonInstance<PreviewPlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.staticData.marbleQuality);

        // Moves the widget to the current marble's position, applied as a local position under its
        // parent.
        ctrlInfoItem.transform.localPosition = SingletonInstance<PreviewPlayModel>.GetInstance().GetCurrPlayerMarble().unitInfo.componentTransform.CurrPos;

        // The rotation argument is passed on as the direction.
        ChangeCtrlInfoItem(rotation, disRate, forceRate, forceValue, originPos);

        if (onShowCtrlInfoItem != null)
        {
            onShowCtrlInfoItem(originPos);
        }

        // Sends false while aiming; HideCtrlInfoItem sends true.
        if(onCtrlStateChange != null)
        {
            onCtrlStateChange(false);
        }
    }

    private Action<Vector2, float, float> onChangeCtrlInfoItem;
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

    public void ChangeCtrlInfoItem(Vector3 dir, float disRate,float forceRate, float force, Vector2 currPos)
    {
        ctrlInfoItem.ChangeRotate(dir);
        // Example: force 15 with maxShotVelocity 30 gives 0.5 for the force sprite, while the text
        // shows 15.
        float percent = force / SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity;
        ctrlInfoItem.SetForceText(force);
        ctrlInfoItem.SetForceSprite(percent);

        if(onChangeCtrlInfoItem != null)
        {
            onChangeCtrlInfoItem(currPos, disRate, forceRate);
        }
    }

    private Action<bool> onHideCtrlInfoItem;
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
    /// isShot true switches to the shot display and false hides the widget; ResetGame passes false.
    /// Either way listeners are told, and onCtrlStateChange receives true.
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

        if(onHideCtrlInfoItem != null)
        {
            onHideCtrlInfoItem(isShot);
        }

        if (onCtrlStateChange != null)
        {
            onCtrlStateChange(true);
        }
    }

    #endregion
}
