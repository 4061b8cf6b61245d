/*
 * Models one player-owned marble and routes its events to whichever game mode is active. Pushes
 * from players, map parts and props are forwarded to subscribed delegates. BeginMove, EndMove,
 * BeOut and BeKilled keep the marble's state, its owner's record and the mode's active-marble list
 * in step. Map parts and AI areas report contact through the Add/Remove methods, and each change
 * re-derives the top part, the friction part, the per-frame map force and the area flags. After a
 * one-second grace period, a change may also declare the marble out. MapPartDetail pairs a part id
 * with the force settings read from its config.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMarbleInfo : GameUnitInfo
{
    public PlayComponent_PlayerInfo ownerPlayer;//对应的玩家
    public int CircleCtrlIndex { get; private set; }
    public int WallPoint { get; private set; }
    public CFG_Marble staticData;//弹珠静态数据

    public GamePlay_MarbleDetail marbleDetail;//弹珠数据

    public UnitComponent_MarbleMove componentMarbleMove;//弹珠移动组合
    public UnitComponent_MarbleState componentMarbleState;//弹珠状态组合

    //弹珠所在的地图部件列表
    public Dictionary<int, MapPartDetail> standMapPartDic = new Dictionary<int, MapPartDetail>();
    //弹珠忽略的方向的地图id
    private int ignoreFictionMapId = -1;
    /// <summary>
    /// Subscribers receive every force from PlayerPushMarble, MapAddForceToMarble and the per-frame
    /// map force. With no subscriber, the force is dropped.
    /// </summary>
    private System.Action<Vector3> onGetForce;
    private System.Action<float> onPropAddVelocityToMarble;
    /// <summary>
    /// The highest-layer part the marble touches, or null when it touches none. Only
    /// CheckCurrMapPart sets it.
    /// </summary>
    public MapPartDetail CurrMapPart { get; private set; }
    /// <summary>
    /// The part whose friction and force apply. It can differ from CurrMapPart because the ignored
    /// map (or, in jump play for non-player marbles, the safe map) is skipped.
    /// </summary>
    public MapPartDetail FirctionMapPart { get; private set; }

    //一开始，弹珠会从他所在的大地图部件山掉下来
    private float firstCheckCurrMapTime = -1;

    //弹珠经过的区域列表
    private Dictionary<int, AIAreaCtrl> standAIAreaDic = new Dictionary<int, AIAreaCtrl>();
    public bool IsInSafeArea { get; private set; }
    public bool IsInDirArea { get; private set; }

    //弹珠移动被中断。
    private MarbleState beforeMoveState;

    private System.Action onEndMove;
    private System.Action onForceEndMove;

    /// <summary>
    /// Sets a uniform MARBLE_SCALE on the transform and marks the marble with willBlockWay, then
    /// loads its config row by staticId and builds its components.
    /// </summary>
    public PlayerMarbleInfo(int uniqueId, int staticId, UnitComponent_Transform tran,PlayComponent_PlayerInfo playerId, GamePlay_MarbleDetail detail) : base(uniqueId, staticId, tran)
    {
        tran.SetCurrScale(new Vector3(ConstData.MARBLE_SCALE, ConstData.MARBLE_SCALE, ConstData.MARBLE_SCALE));
        this.willBlockWay = true; 
        this.marbleDetail = detail;
        this.ownerPlayer = playerId;
        this.unitType = GameUnitType.PlayerMarble;
        Init();
    }

    private void Init()
    {
        InitField();
        InitComponent();
    }

    private void InitField()
    {
        staticData = SuperConfig.ConfigDataBase<CFG_Marble>.Get(staticId);
    }

    private void InitComponent()
    {
        // Only the local player's marble gets the glove effect from BooksModel; every other
        // marble's move component gets null.
        if (ownerPlayer.PlayerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId)
        {
            componentMarbleMove = new UnitComponent_MarbleMove(this.marbleDetail, SingletonInstance<BooksModel>.GetInstance().CurrEffectGlove);
        }
        else
        {
            componentMarbleMove = new UnitComponent_MarbleMove(this.marbleDetail, null);
        }

        componentMarbleState = new UnitComponent_MarbleState();
    }

    /// <summary>
    /// 设置在第几个轨道的数组里。
    /// </summary>
    /// <param name="index"></param>
    public void SetCircleCtrlIndex(int index)
    {
        CircleCtrlIndex = index;
    }

    public void SetWallPoint(int index)
    {
        WallPoint = index;
    }

    /// <summary>
    /// 选中
    /// </summary>
    public void Selected()
    {
        this.componentMarbleState.SetSelected(true);
    }

    /// <summary>
    /// 取消选中
    /// </summary>
    public void NotSelected()
    {
        this.componentMarbleState.SetSelected(false);
    }

    /// <summary>
    /// 玩家推弹珠。
    /// </summary>
    /// <param name="force"></param>
    public void PlayerPushMarble(Vector3 force)
    {
        // Player and map pushes take the same path through GetForce; only the caller differs.
        GetForce(force);
    } 
    /// <summary>
    /// 地图推弹珠
    /// </summary>
    /// <param name="force"></param>
    public void MapAddForceToMarble(Vector3 force)
    {
        GetForce(force);
    }
    /// <summary>
    /// Null actions are ignored. Adding the same action twice subscribes it twice, and one removal
    /// drops one copy.
    /// </summary>
    public void SetOnGetForce(System.Action<Vector3> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onGetForce += action;
        }
        else
        {
            onGetForce -= action;
        }
    }
    public void GetForce(Vector3 force)
    {
        if (onGetForce != null)
        {
            onGetForce(force);
        }
    }
    public void SetOnPropAddVelocityToMarble(System.Action<float> action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onPropAddVelocityToMarble += action;
        }
        else
        {
            onPropAddVelocityToMarble -= action;
        }
    }
    /// <summary>
    /// The rate is passed unchanged to subscribers; nothing happens when none are attached.
    /// </summary>
    public void PropAddVelocityToMarble(float rate)
    {
        if (onPropAddVelocityToMarble != null)
        {
            onPropAddVelocityToMarble(rate);
        }
    }



    /// <summary>
    /// 地图摩擦改变
    /// </summary>
    /// <param name="value"></param>
    public void GetMapFirction(float value)
    {
        componentMarbleMove.ChangeMapFirction(value, true);
    }


    /// <summary>
    /// 弹珠准备成为杀手弹珠。
    /// </summary>
    public void ReadyToBeKiller()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            // Only the normal game keeps a ready-to-be-killer list; in other modes this call does
            // nothing.
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.AddToReadyToBeKiller(this.uniqueId);
        }
    }

    /// <summary>
    /// 通过杀人区域被杀人者击中，即攻击者
    /// </summary>
    public void HitByKiller()
    {
        // OutOfMap and EnterHole use this flag to decide whether leaving counts as killed or out.
        // EndMove clears it.
        componentMarbleState.ChangeIsHitByKiller(true);
    }

    public void ClearHitByKiller()
    {
        componentMarbleState.ChangeIsHitByKiller(false);
    }

    /// <summary>
    /// 开始移动
    /// </summary>
    public void BeginMove()
    {
        componentMarbleMove.ChangeIsMove(true);

        //状态改变
        componentMarbleState.ChangeCurrState(MarbleState.Active);

       // This is read after the component switches to Active but before
       // ownerPlayer.ChangeMarbleState below, so it captures the owner's pre-move state. Moving
       // the owner update above this line would make EndMove restore Active.
       beforeMoveState = ownerPlayer.GetMarbleByUniqueId(uniqueId).currState;

        // At most one mode branch runs, checked in this order. The same chain appears in EndMove,
        // BeOut and BeKilled, so a new mode must be added to each.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelInfo.AddActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
        {
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelInfo.AddActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.AddActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
        {
            SingletonInstance<WallPlayModel>.GetInstance().componentLevelInfo.AddActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsPreviewPlay)
        {
            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelInfo.AddActiveMarble(uniqueId);
        }
        ownerPlayer.ChangeMarbleState(uniqueId, MarbleState.Active);

    }

    public void SetOnEndMove(System.Action action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onEndMove += action;
        }
        else
        {
            onEndMove -= action;
        }
    }
    /// <summary>
    /// 结束移动
    /// </summary>
    public void EndMove()
    {
        componentMarbleMove.ChangeIsMove(false);

        // A marble that went out or died while moving keeps that state. Otherwise, both the
        // component and the owner return to the state saved by BeginMove, which is the enum's
        // default if BeginMove never ran.
        if (!componentMarbleState.IsOutOrDie)
        {
            componentMarbleState.ChangeCurrState(beforeMoveState);
            ownerPlayer.ChangeMarbleState(uniqueId, beforeMoveState);
        }

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
        {
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
        {
            SingletonInstance<WallPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsPreviewPlay)
        {
            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }

        // Because the flag is cleared here, a killer hit only counts until the marble stops; a
        // later fall is treated as out, not killed.
        this.ClearHitByKiller();

        // onEndMove fires last, after the state, the active list and the killer flag are settled.
        if (onEndMove != null)
        {
            onEndMove();
        }
    }

    public void SetOnForceEndMove(System.Action action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onForceEndMove += action;
        }
        else
        {
            onForceEndMove -= action;
        }
    }
    private void ForceEndMove()
    {
        // EndMove runs first, so onEndMove subscribers fire before onForceEndMove ones.
        this.EndMove();
        if (onForceEndMove != null)
        {
            onForceEndMove();
        }
    }

    public void OutOfMap()
    {
        // Same split as EnterHole but without a hole, so holeId stays at its default of -1.
        if (this.componentMarbleState.IsHitByKiller)
        {
            this.BeKilled();//被杀
        }
        else
        {
            this.BeOut();//被淘汰
        }
    }
    public void EnterHole(int holeId)
    {
        if (this.componentMarbleState.IsHitByKiller)
        {
            this.BeKilled(holeId);//被杀
        }
        else
        {
            this.BeOut(holeId);//被淘汰
        }
    }

    /// <summary>
    /// 被淘汰
    /// </summary>
    public event System.Action<bool, int> onOut;
    public void BeOut(int holeId = -1)
    {
        // This guard makes BeOut and BeKilled one-shot: whichever runs first sets the state, and
        // later calls return with no side effects.
        if (this.componentMarbleState.IsOutOrDie)
        {
            return;
        }
        componentMarbleState.ChangeCurrState(MarbleState.Out);
        // Preview play has no controller branch here, so in that mode only onOut and the
        // active-list removal happen.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.MarbleOut(ownerPlayer.PlayerId, uniqueId, false, holeId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
        {
            SingletonInstance<JumpPlayCtrl>.GetInstance().MarbleOut(ownerPlayer.PlayerId, uniqueId, false, holeId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            SingletonInstance<CirclePlayCtrl>.GetInstance().MarbleOut(ownerPlayer.PlayerId, uniqueId, false, holeId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
        {
            SingletonInstance<WallPlayCtrl>.GetInstance().MarbleOut(ownerPlayer.PlayerId, uniqueId, false, holeId);
        }
        // onOut gets false for out (true in BeKilled) plus the hole id or -1. It fires before the
        // marble leaves the active list.
        if (onOut != null)
        {
            onOut(false, holeId);
        }

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
        {
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
        {
            SingletonInstance<WallPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsPreviewPlay)
        {
            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }

    }

    /// <summary>
    /// 被杀
    /// </summary>
    public void BeKilled(int holeId = -1)
    {
        if (this.componentMarbleState.IsOutOrDie)
        {
            return;
        }
        componentMarbleState.ChangeCurrState(MarbleState.Die);
        // Mirrors BeOut, except that true is passed to the controller and to onOut.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.MarbleOut(ownerPlayer.PlayerId, uniqueId, true, holeId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
        {
            SingletonInstance<JumpPlayCtrl>.GetInstance().MarbleOut(ownerPlayer.PlayerId, uniqueId, true, holeId);

        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            SingletonInstance<CirclePlayCtrl>.GetInstance().MarbleOut(ownerPlayer.PlayerId, uniqueId, true, holeId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
        {
            SingletonInstance<WallPlayCtrl>.GetInstance().MarbleOut(ownerPlayer.PlayerId, uniqueId, true, holeId);
        }
        if (onOut != null)
        {
            onOut(true, holeId);
        }

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
        {
            SingletonInstance<JumpPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            SingletonInstance<CirclePlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
        {
            SingletonInstance<WallPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsPreviewPlay)
        {
            SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelInfo.RemoveActiveMarble(uniqueId);
        }
    }

    //====================地图part相关===============



    /// <summary>
    /// 添加部件站位信息
    /// </summary>
    public void AddToStandMapPartDic(MapPartDetail map)
    {
        // Entries are keyed by map.owner, so a second report for the same part replaces the first
        // instead of throwing.
        if (standMapPartDic.ContainsKey(map.owner))
        {
            standMapPartDic[map.owner] = map;
        }
        else
        {
            standMapPartDic.Add(map.owner, map);
        }
        CheckCurrMapPart();
    }

    /// <summary>
    /// 移除部件站位信息
    /// </summary>
    /// <param name="mapId"></param>
    public void RemoveFromStandMapPartDic(int mapId)
    {
        //更新设置了忽略力的地图
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay && this.uniqueId == SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarbleUniqueId)
        {
            // Only the jump-play player marble drops its ignore setting when it leaves that map;
            // other marbles keep ignoreFictionMapId.
            if (mapId == this.ignoreFictionMapId)
            {
                this.ignoreFictionMapId = -1;
            }
        }

        // Removing an unknown id is harmless, but the recheck below still runs and can trigger the
        // out logic.
        if (standMapPartDic.ContainsKey(mapId))
        {
            standMapPartDic.Remove(mapId);
        }
        CheckCurrMapPart();
    }
    public bool IsStandOnMap(int staticId)
    {
        return GetStandOnMap(staticId) != null;
    }
    /// <summary>
    /// Matches on the part's config staticId, not its dictionary key. It returns the first match in
    /// dictionary order, since several parts may share a staticId.
    /// </summary>
    public MapPartDetail GetStandOnMap(int staticId)
    {
        foreach (int id in standMapPartDic.Keys)
        {
            if (standMapPartDic[id].mapInfo.staticId == staticId)
            {
                return standMapPartDic[id];
            }
        }
        return null;
    }

    /// <summary>
    /// 设置力忽视地图
    /// </summary>
    public void SetIgnoreMap(int id)
    {
        // The new ignore id takes effect at once through the recheck. -1 is the value used
        // elsewhere here for no ignored map.
        this.ignoreFictionMapId = id;
        CheckCurrMapPart();
    }

    /// <summary>
    /// 检查在哪些地图上
    /// </summary>
    private void CheckCurrMapPart()
    {
        // -1 means no candidate yet: the ContainsKey tests below treat an id missing from the
        // dictionary as unset.
        int moveId = -1;
        int currId = -1;
        foreach (int id in standMapPartDic.Keys)
        {
            //计算最高层的地图部件
            if (standMapPartDic.ContainsKey(moveId))
            {
                // The strict > keeps the first part seen when layers are equal. Example: parts 3
                // (layer 1) and 5 (layer 2) give moveId 5.
                if (standMapPartDic[id].mapInfo.staticData.layer > standMapPartDic[moveId].mapInfo.staticData.layer)
                {
                    moveId = id;
                }
            }
            else
            {
                moveId = id;
            }

            //计算摩擦地图
            if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay &&
                uniqueId != SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarbleUniqueId)//目标弹珠
            {
                // In jump play, non-player marbles choose their friction part from all parts
                // except those whose staticId is the level's safe map.
                if (standMapPartDic.ContainsKey(currId))
                {
                    if (standMapPartDic[id].mapInfo.staticId != SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMap &&
                        standMapPartDic[id].mapInfo.staticData.layer > standMapPartDic[currId].mapInfo.staticData.layer)
                    {
                        currId = id;
                    }
                }
                else
                {
                    if (standMapPartDic[id].mapInfo.staticId != SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMap)
                    {
                        currId = id;
                    }
                }
            }
            else//自身弹珠
            {
                // Every other marble skips only ignoreFictionMapId. Example: parts 3 (layer 1) and
                // 5 (layer 2) with 5 ignored give FirctionMapPart 3, while CurrMapPart stays 5.
                if (standMapPartDic.ContainsKey(currId))
                {
                    if (id != this.ignoreFictionMapId &&
                        standMapPartDic[id].mapInfo.staticData.layer > standMapPartDic[currId].mapInfo.staticData.layer)
                    {
                        currId = id;
                    }
                }
                else
                {
                    if (id != this.ignoreFictionMapId)
                    {
                        currId = id;
                    }
                }

            }

        }
        if (standMapPartDic.ContainsKey(moveId))
        {
            CurrMapPart = standMapPartDic[moveId];
        }
        else
        {
            CurrMapPart = null;
        }

        if (standMapPartDic.ContainsKey(currId))
        {
            FirctionMapPart = standMapPartDic[currId];
        }
        else
        {
            FirctionMapPart = null;
        }

        // Force and friction are refreshed on every change, before the grace-period and out
        // checks, so they apply even when those checks return early.
        CheckTotalMapForce();
        AddFirctionToMarble();

        // The first call only records the time, and later calls within one real-time second skip
        // the out checks. realtimeSinceStartup ignores Time.timeScale. These checks run only when
        // the part set or ignore id changes, so a marble whose set empties inside the grace period
        // is not re-tested until another change.
        if (firstCheckCurrMapTime == -1)
        {
            firstCheckCurrMapTime = Time.realtimeSinceStartup;
            return;
        }

        if (Time.realtimeSinceStartup - firstCheckCurrMapTime < 1)
        {
            return;
        }

        if (componentMarbleState.IsOutOrDie)
        {
            return;
        }

        // Normal game: touching no part at all during play sends the marble through OutOfMap. Jump
        // play: a non-player marble off both the safe and exit maps goes to MarbleReadyToOut.
        // Circle play: any marble other than the current player marble that is off the core area
        // is handed over. Wall and preview play have no check here.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.IsGamePlayStage &&
                 standMapPartDic.Count == 0)
            {
                OutOfMap();
            }
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
        {
            if (SingletonInstance<JumpPlayModel>.GetInstance().IsGamePlayStage &&
                uniqueId != SingletonInstance<JumpPlayModel>.GetInstance().PlayerMarbleUniqueId&&//目标弹珠
                !IsStandOnMap(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.safeMap) &&//站地图
                !IsStandOnMap(SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.exitMap))//站地图
            {
                SingletonInstance<JumpPlayCtrl>.GetInstance().MarbleReadyToOut(this);
            }
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            if (SingletonInstance<CirclePlayModel>.GetInstance().IsGamePlayStage &&
                uniqueId != SingletonInstance<CirclePlayModel>.GetInstance().CurrPlayerMarble.uniqueId &&//目标弹珠
                !IsStandOnMap(SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.coreArea))//站地图
            {
                SingletonInstance<CirclePlayCtrl>.GetInstance().MarbleReadyToOut(this);
            }
        }

    }


    private Vector3 totalMapForce;
    /// <summary>
    /// Recomputed on each read from FirctionMapPart and the marble's current position. It is zero
    /// without a friction part or for an unmatched force type. Self pulls toward the part position
    /// plus forceValue and Out pushes away from that point, each as a unit vector times
    /// addForceRate. Example: part at the origin, forceValue zero, marble at (3,4,0), rate 2: Self
    /// gives (-1.2,-1.6,0) and Out gives (1.2,1.6,0). A marble exactly on that point gets zero,
    /// because Unity normalizes near-zero vectors to zero.
    /// </summary>
    private Vector3 TotalMapForce
    {
        get
        {
            totalMapForce = Vector3.zero;
            if (FirctionMapPart != null)
            {
                if (FirctionMapPart.forceType == MapForceType.Direction)
                {
                    totalMapForce = FirctionMapPart.forceValue * FirctionMapPart.mapInfo.staticData.addForceRate;
                }
                else if (FirctionMapPart.forceType == MapForceType.Self)
                {
                    totalMapForce = (FirctionMapPart.forceValue + FirctionMapPart.mapInfo.componentTransform.CurrPos - this.componentTransform.CurrPos).normalized * FirctionMapPart.mapInfo.staticData.addForceRate;
                }
                else if (FirctionMapPart.forceType == MapForceType.Out)
                {
                    totalMapForce = (this.componentTransform.CurrPos - FirctionMapPart.forceValue - FirctionMapPart.mapInfo.componentTransform.CurrPos).normalized * FirctionMapPart.mapInfo.staticData.addForceRate;
                }
            }

            return totalMapForce;
        }
    }

    private void CheckTotalMapForce()
    {
        // Removing before adding keeps at most one subscription however often this runs, and
        // removing an absent handler is a no-op. Once subscribed, the handler re-reads
        // TotalMapForce on each update, so Self and Out follow the marble.
        if (this.TotalMapForce != Vector3.zero)
        {
            ApplicationManager.s_OnApplicationUpdate -= MapForceToMarble;
            ApplicationManager.s_OnApplicationUpdate += MapForceToMarble;
        }
        else
        {
            ApplicationManager.s_OnApplicationUpdate -= MapForceToMarble;
        }
    }
    private void MapForceToMarble()
    {
        // Scaling by frame time makes the configured force a per-second rate. Example: a force of
        // (2,0,0) over a 0.02 s frame yields a push of (0.04,0,0).
        this.MapAddForceToMarble(this.TotalMapForce * Time.deltaTime);
    }

    /// <summary>
    /// 添加地面摩擦
    /// </summary>
    private void AddFirctionToMarble()
    {
        // Without a friction part the marble gets friction 0, so leaving all parts removes any
        // earlier map friction.
        if (FirctionMapPart != null)
        {
            GetMapFirction(FirctionMapPart.mapInfo.staticData.firction);
        }
        else
        {
            GetMapFirction(0);
        }
    }


    /// <summary>
    /// 添加到AI区域
    /// </summary>
    /// <param name="ctrl"></param>
    public void AddToStandAIAreaDic(AIAreaCtrl ctrl)
    {
        // Keyed by the AIAreaCtrl's own unitInfo.uniqueId, which its Init fills, so re-entering an
        // area replaces the entry rather than duplicating it.
        if (standAIAreaDic.ContainsKey(ctrl.unitInfo.uniqueId))
        {
            standAIAreaDic[ctrl.unitInfo.uniqueId] = ctrl;
        }
        else
        {
            standAIAreaDic.Add(ctrl.unitInfo.uniqueId, ctrl);
        }
        CheckIsInAIArea();
    }
    public void RemoveFromStandAIAreaDic(AIAreaCtrl ctrl)
    {
        if (standAIAreaDic.ContainsKey(ctrl.unitInfo.uniqueId))
        {
            standAIAreaDic.Remove(ctrl.unitInfo.uniqueId);
        }
        CheckIsInAIArea();
    }
    /// <summary>
    /// Recomputed from scratch on every change. areaType 1 sets IsInSafeArea, 2 sets IsInDirArea,
    /// and other types are ignored; both flags can be true when areas overlap.
    /// </summary>
    private void CheckIsInAIArea()
    {
        IsInSafeArea = false;
        IsInDirArea = false;
        foreach (int id in standAIAreaDic.Keys)
        {
            if (standAIAreaDic[id].unitInfo.staticData.areaType == 1)
            {
                IsInSafeArea = true;
            }
            else if (standAIAreaDic[id].unitInfo.staticData.areaType == 2)
            {
                IsInDirArea = true;
            }
        }
    }

    public void GetLevelRewardUnit(RewardUnitInfo reward)
    {
        // Only the local player's marble collects rewards; for other marbles the reward is left
        // untouched.
        if (!ownerPlayer.IsSelfPlayer)
        {
            return;
        }
        // Disappear fires first, and then the mode controller receives the reward. Jump and
        // preview play have no branch here, so in those modes the reward only disappears.
        reward.Disappear();
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.GetLevelRewardUnit(reward);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
        {
            SingletonInstance<CirclePlayCtrl>.GetInstance().GetLevelRewardUnit(reward);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
        {
            SingletonInstance<WallPlayCtrl>.GetInstance().GetLevelRewardUnit(reward);

        }
    }
}


public class MapPartDetail
{
    public int owner;//地图部件id
    public Vector3 forceValue;//力的值
    public MapForceType forceType;//力的类型
    public MapPartInfo mapInfo;

    /// <summary>
    /// Force type and vector are read from config once here. An addForceType matching none of
    /// Direction, Self or Out yields zero force in TotalMapForce.
    /// </summary>
    public MapPartDetail(int owner, MapPartInfo data)
    {
        this.owner = owner;
        mapInfo = data;
        forceType = (MapForceType)data.staticData.addForceType;
        forceValue = (Vector3)data.staticData.addForce;
    }

}
