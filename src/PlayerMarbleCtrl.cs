/*
 * Drives the scene object for one player marble. Init copies drag and mass from the marble's info
 * onto a Rigidbody2D, builds the model and a stack of sort orders, and picks sprites for the
 * player's own marbles or for other players' marbles. It then subscribes to info events and to the
 * global per-frame update. Each frame CheckMoveState watches the rigidbody's velocity and flips
 * the info's move state, whose callback starts or stops OnMoving; OnMoving syncs position, map
 * drag, speed limits, model spin and the tail. Collisions and triggers are routed to marbles,
 * obstacles, map parts, AI areas, props and rewards. OnOut stops physics, unsubscribes and plays a
 * shrink-then-destroy effect at the hole.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// Holds the only references to this marble's Rigidbody2D and collider, so velocity changes made
/// elsewhere arrive through the unitInfo callbacks registered in AddEventToUnitInfo.
/// </summary>
public class PlayerMarbleCtrl : GameUnitCtrl
{
    /// <summary>
    /// Root transform: OnMoving copies its localPosition into componentTransform each frame, and
    /// OutEffect moves and shrinks it before destruction.
    /// </summary>
    public Transform
        tranThis;

    public Rigidbody2D
        rig2DThis;                    //移动弹性球自身的组件
    public CircleCollider2D
        circleColliderThis;                  //自身碰撞体

    public Transform
        tranModel;                   //模型Transform，仅仅用于模型旋转等操作
    public SpriteRenderer
        spriteKiller;                 //幸运波纹
    public Transform
        tranSelected;                 //selected框
    public TextMeshPro
        tmpMarbleInfo;                 //球球信息
    public Transform
        tranTail;                    //尾焰跟踪的Transform以及渲染组件
    public SpriteRenderer
        spriteTail;

    public SpriteRenderer
        spritePlayerMark_1;                 //remake状态标示
    public Transform
        tranCtrlMark;                //可控制状态标识
    public SpriteRenderer
        spritePlayerMark_2;        //玩家自身和其他玩家的标识

    public SpriteRenderer
        spriteLight;        //玩家球脚下高光
    public EffectItemCtrlMark
        ctrlMarkEffect;        //显示可控制状态的光效


    //包含了单颗弹珠的描述信息
    public PlayerMarbleInfo
        unitInfo;

    private Vector2 addVelocity = Vector2.zero;              //每次AddForce需要给Rig赋值的临时向量，避免反复new对象
    /// <summary>
    /// Counted down in seconds by Time.deltaTime and reset to 1 whenever velocity is non-zero, so a
    /// stop is reported only after about one continuous second at rest.
    /// </summary>
    private float checkStopTime = 1f;                        //每次停止时进入点检测，进行等待再确认是否是完全停了

    private float currMapFirctionRate = 1f;                     //当前的地图摩擦系数
    private int currSpeedGrade = -1;                           //当前速度的档次,-1表示无档次
    private float currSpeedPer = 1;                            //记录当前速度百分比

    /// <summary>
    /// Scratch Euler angles for MarbleModelRotate; only x and y are written, so z stays 0.
    /// </summary>
    private Vector3 modolEuler = Vector3.zero;
    /// <summary>
    /// Captured at the start of every CheckMoveState call; BeginSuppress from a marble hit
    /// interpolates between this and the current position.
    /// </summary>
    private Vector3 lastMarblePos;
    private float tmpCurrSpeed;

    /// <summary>
    /// Position at which the model was last rotated; seeded in OnBeginMove so the first rotation
    /// delta starts from where movement began.
    /// </summary>
    private Vector3 lastFixRotationPos = Vector3.zero;
    private float speedRate = 1f;                              //记录速度比例
    /// <summary>
    /// Only tailScale.x and tailRotation.z are ever written; the other components keep their
    /// initial values.
    /// </summary>
    private Vector3 tailScale = Vector3.one, tailPosion = Vector3.zero, tailRotation = Vector3.zero;

    private int currFrameInterval = 5;

    private Vector3 tarMarblePos;                              //阻力减速需要的参数
    private Vector2 afterSuppressVelocity;

    //道具Trigger停留状态控制变量
    Dictionary<int, PropCtrl> triggerStayPropDic = new Dictionary<int, PropCtrl>();


    /// <summary>
    /// Runs base setup first, then caches the typed info; InitSceneField runs before AddAllEvent so
    /// the initial visuals come from the current info state before any callback can fire.
    /// </summary>
    public override void Init(GameUnitInfo info)
    {
        base.Init(info);

        // info must be a PlayerMarbleInfo, because every following call dereferences unitInfo.
        unitInfo = info as PlayerMarbleInfo;
        InitSceneField();
        AddAllEvent();

        this.gameObject.name = unitInfo.staticData.name + "_" + info.uniqueId;
    }

    //反初始化，检测死去，移除事件
    private void OnDestoryAction(int uniqueId)
    {
        RemoveAllEvent();
    }

    //初始化场景
    private void InitSceneField()
    {
        //设置自身刚体参数，直线减速用drag,弱碰时旋转用friction
        rig2DThis.drag = unitInfo.componentMarbleMove.TotalFirction;
        rig2DThis.mass = unitInfo.componentMarbleMove.MarbleMass;

        // Instantiate makes a per-marble copy, so setting bounciness and friction does not change
        // the loaded asset shared by other colliders. With bounciness 1 and friction 0, speed loss
        // on impacts comes from BeginSuppress rather than from the physics material.
        PhysicsMaterial2D singlePhysicsMat2D = Instantiate<PhysicsMaterial2D>(ResourceManager.Load<PhysicsMaterial2D>("physic2d_mat"));
        singlePhysicsMat2D.bounciness = 1;
        singlePhysicsMat2D.friction = 0;
        circleColliderThis.sharedMaterial = singlePhysicsMat2D;

        // Uses the first entry of model_lib, reset under tranModel so that MarbleModelRotate alone
        // controls its spin.
        GameObject model = Instantiate<GameObject>(ResourceManager.Load<GameObject>(unitInfo.staticData.model_lib[0]));
        model.transform.SetParent(tranModel);
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.Euler(Vector3.zero);
        model.transform.localScale = Vector3.one;

        // Sort orders stack upward from the static layer. Example: layer 10 with 3 mesh renderers
        // gives meshes 11, 12 and 13, tail 9, info text 14, killer 15, selected frame 16, mark 1
        // at 17, light 18 and mark 2 at 19.
        int tempCurrSpriteOrder = unitInfo.staticData.layer;
        MeshRenderer[] meshRenderers = tranModel.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            tempCurrSpriteOrder += 1;
            meshRenderers[i].sortingLayerName = "GamePlay";
            meshRenderers[i].sortingOrder = tempCurrSpriteOrder;
        }

        spriteTail.sortingOrder = unitInfo.staticData.layer - 1;
        tmpMarbleInfo.sortingOrder = tempCurrSpriteOrder + 1;
        spriteKiller.sortingOrder = tempCurrSpriteOrder + 2;

        // Applies the info's current killer state now; later changes arrive through the
        // onChangeIsKiller subscription.
        OnSetBeKiller(unitInfo.componentMarbleState.IsKiller);

        tranSelected.Find("spriteSelected").GetComponent<SpriteRenderer>().sortingOrder = tempCurrSpriteOrder + 3;
        spritePlayerMark_1.sortingOrder = tempCurrSpriteOrder + 4;

        OnSelected(unitInfo.componentMarbleState.IsSelected);

        // Reads this marble's own round-done flag from the owner and passes its own uniqueId, so
        // the id filter in OnCtrlEnable lets the call through.
        OnCtrlEnable(unitInfo.uniqueId, unitInfo.ownerPlayer.GetMarbleByUniqueId(unitInfo.uniqueId).isCurrRoundDone);

        // Stays false when none of the mode flags below is set, so the marble then gets the
        // other-player sprites.
        bool isSelf = false;

        if (GamePlayCenter.GetInstance().IsCurrNoramlGame)
        {
            isSelf = GamePlayCenter.GetInstance().GamePlayModel.IsSelfPlayerById(unitInfo.ownerPlayer.PlayerId);
        }
        else if (GamePlayCenter.GetInstance().IsJumpPlay)
        {
            isSelf = JumpPlayModel.GetInstance().IsSelfPlayerById(unitInfo.ownerPlayer.PlayerId);
        }
        else if (GamePlayCenter.GetInstance().IsCirclePlay)
        {
            isSelf = CirclePlayModel.GetInstance().IsSelfPlayerById(unitInfo.ownerPlayer.PlayerId);
        }
        else if (GamePlayCenter.GetInstance().IsWallPlay)
        {
            isSelf = WallPlayModel.GetInstance().IsSelfPlayerById(unitInfo.ownerPlayer.PlayerId);
        }
        else if (GamePlayCenter.GetInstance().IsPreviewPlay)
        {
            isSelf = PreviewPlayModel.GetInstance().IsSelfPlayerById(unitInfo.ownerPlayer.PlayerId);
        }

        if (isSelf)
        {
            ComponentAssertion.SetSpriteRenderer(spritePlayerMark_1, "D_UI_hostile_02");
            ComponentAssertion.SetSpriteRenderer(spriteKiller, "D_ETEX_blue_04");
            ComponentAssertion.SetSpriteRenderer(spritePlayerMark_2, "D_battleCtrlMark1");
        }
        else
        {
            ComponentAssertion.SetSpriteRenderer(spritePlayerMark_1, "D_UI_hostile_01");
            ComponentAssertion.SetSpriteRenderer(spriteKiller, "D_ETEX_red_01");
            ComponentAssertion.SetSpriteRenderer(spritePlayerMark_2, "D_battleCtrlMark2");
        }

        // The light sprite is shown only when heigh_light names a sprite.
        ComponentAssertion.SetGameObjectActive(spriteLight.gameObject, !string.IsNullOrEmpty(unitInfo.staticData.heigh_light));

        if (!string.IsNullOrEmpty(unitInfo.staticData.heigh_light))
        {
            ComponentAssertion.SetSpriteRenderer(spriteLight, unitInfo.staticData.heigh_light);
            spriteLight.sortingOrder = tempCurrSpriteOrder + 5;
        }

        spritePlayerMark_2.sortingOrder = tempCurrSpriteOrder + 6;
        // Kept hidden until ShowCtrlMark decides from the level stage and the selection.
        ComponentAssertion.SetGameObjectActive(tranCtrlMark, false);
        ctrlMarkEffect.Init(150f, 0.4f, 0.8f);
    }

    //关卡阶段发生变化，弹珠是否可控
    private void OnLevelStageChange()
    {
        ShowCtrlMark(0, 0);
    }

    /// <summary>
    /// Both arguments are ignored; the signature only matches the selection and push events it is
    /// subscribed to. Only the SelfCtrl stage can show the mark. The player's own marble shows it
    /// when nothing is selected (index -1) and CanSelect allows this marble. Another player's
    /// marble shows it when the player has a marble selected.
    /// </summary>
    private void ShowCtrlMark(int arg1, int arg2)
    {
        bool value = false;

        if (GamePlayCenter.GetInstance().GamePlayModel.componentLevelStage.CurrGamePlayStage == GamePlayStage.SelfCtrl)
        {
            int selectIndex = GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.CurrSelectMarbleIndex;
            int currMarbleIndex = unitInfo.ownerPlayer.GetMarbleIndexById(unitInfo.uniqueId);

            if (unitInfo.ownerPlayer.IsSelfPlayer)
            {
                value = selectIndex == -1 && unitInfo.ownerPlayer.CanSelect(currMarbleIndex);
            }
            else
            {
                value = selectIndex != -1;
            }
        }

        ComponentAssertion.SetGameObjectActive(tranCtrlMark, value);


        if (value)
        {
            ctrlMarkEffect.DoEffect();
        }
    }

    //新增所有事件
    private void AddAllEvent()
    {
        AddEventToUnitInfo();
        AddEventToUpdate();

        SetOnDestroy(OnDestoryAction, true);
        if (GamePlayCenter.GetInstance().IsCurrNoramlGame)
        {
            GamePlayCenter.GetInstance().GamePlayCtrl.onFirstRound += CheckTriggerStayProp;
            GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.onChangeMarbleSelected += ShowCtrlMark;
            GamePlayCenter.GetInstance().GamePlayCtrl.onPlayerPushMarble += ShowCtrlMark;
            GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.onClearMarbleRoundDone += ShowCtrlMark;

            GamePlayCenter.GetInstance().GamePlayModel.componentLevelStage.onChangeStage += OnLevelStageChange;
        }

    }

    //移除所有事件
    private void RemoveAllEvent()
    {
        RemoveEventFromUnitInfo();
        RemoveEventFromUpdate();

        ApplicationManager.s_OnApplicationUpdate -= CheckMoveState;
        ApplicationManager.s_OnApplicationUpdate -= OnMoving;

        if (GamePlayCenter.GetInstance().IsCurrNoramlGame)
        {
            GamePlayCenter.GetInstance().GamePlayCtrl.onFirstRound -= CheckTriggerStayProp;
            GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.onChangeMarbleSelected -= ShowCtrlMark;
            GamePlayCenter.GetInstance().GamePlayCtrl.onPlayerPushMarble -= ShowCtrlMark;
            GamePlayCenter.GetInstance().GamePlayModel.SelfPlayer.onClearMarbleRoundDone -= ShowCtrlMark;

            GamePlayCenter.GetInstance().GamePlayModel.componentLevelStage.onChangeStage -= OnLevelStageChange;
        }

    }

    //添加Info事件
    private void AddEventToUnitInfo()
    {
        unitInfo.SetOnGetForce(AddForceToMarble, true);
        unitInfo.componentMarbleMove.SetOnChangeTotalFirction(OnChangeFirction, true);
        unitInfo.componentMarbleMove.SetOnChangeIsMove(OnIsMoveChange, true);
        unitInfo.SetOnPropAddVelocityToMarble(OnGetVelocity, true);
        unitInfo.componentMarbleState.onChangeIsKiller += OnSetBeKiller;
        unitInfo.SetOnForceEndMove(OnForceEndMove, true);
        unitInfo.onOut += OnOut;
        unitInfo.componentMarbleState.SetOnSelected(OnSelected, true);
        unitInfo.ownerPlayer.onMarbleRoundDoneChange += OnCtrlEnable;
    }

    //移除Info事件
    private void RemoveEventFromUnitInfo()
    {
        unitInfo.SetOnGetForce(AddForceToMarble, false);
        unitInfo.componentMarbleMove.SetOnChangeTotalFirction(OnChangeFirction, false);
        unitInfo.componentMarbleMove.SetOnChangeIsMove(OnIsMoveChange, false);
        unitInfo.SetOnPropAddVelocityToMarble(OnGetVelocity, false);
        unitInfo.componentMarbleState.onChangeIsKiller -= OnSetBeKiller;
        unitInfo.SetOnForceEndMove(OnForceEndMove, false);
        unitInfo.onOut -= OnOut;
        unitInfo.componentMarbleState.SetOnSelected(OnSelected, false);
        unitInfo.ownerPlayer.onMarbleRoundDoneChange -= OnCtrlEnable;
    }

    //给弹珠添加力，别处无法操作Rig
    private void AddForceToMarble(Vector3 force)
    {
        addVelocity.x = force.x;
        addVelocity.y = force.y;
        rig2DThis.velocity += addVelocity;
    }

    //修改摩擦系数,Rig的Drag,非Info带的totalfirction
    private void OnChangeFirction(float value)
    {
        rig2DThis.drag = value;
    }

    //道具打在球上产生的速度,由回调传过来
    private void OnGetVelocity(float rate)
    {
        rig2DThis.velocity = rig2DThis.velocity * rate;
    }

    //设置幸运状态
    private void OnSetBeKiller(bool value)
    {
        ComponentAssertion.SetGameObjectActive(spriteKiller.gameObject, value);
        ComponentAssertion.SetGameObjectActive(spritePlayerMark_1.gameObject, !value);
        bool unctrl = unitInfo.ownerPlayer.GetMarbleByUniqueId(unitInfo.uniqueId).isCurrRoundDone;
        OnCtrlEnable(unitInfo.uniqueId, unctrl);
        if (value)
        {
            SoundManager.GetInstance().PlaySound(5, 1f);
        }
    }

    //强制结束运动
    private void OnForceEndMove()
    {
        // Only zeroes velocity; the move state ends about one second later through CheckMoveState.
        rig2DThis.velocity = Vector2.zero;
    }

    /// <summary>
    /// A holeId of -1 plays the out effect at the marble's own position. Otherwise the hole
    /// controller is looked up for the current mode; in any other mode holeCtrl stays null and no
    /// effect or destroy is started here. The collider is disabled first so that no further
    /// contacts fire.
    /// </summary>
    private void OnOut(bool isDie, int holeId)
    {
        circleColliderThis.enabled = false;
        rig2DThis.velocity = Vector2.zero;

        HideTail();
        RemoveAllEvent();

        GameUnitCtrl holeCtrl = null;

        if (holeId == -1)
        {
            holeCtrl = this;
        }
        else
        {
            if (GamePlayCenter.GetInstance().IsCurrNoramlGame)
            {
                holeCtrl = GamePlayCenter.GetInstance().GamePlayModel.componentLevelUnit.GetFromGameUnitCtrlDic(holeId);
            }
            else if (GamePlayCenter.GetInstance().IsJumpPlay)
            {
                holeCtrl = JumpPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitCtrlDic(holeId);
            }
            else if (GamePlayCenter.GetInstance().IsCirclePlay)
            {
                holeCtrl = CirclePlayModel.GetInstance().componentLevelUnit.GetFromGameUnitCtrlDic(holeId);
            }
            else if (GamePlayCenter.GetInstance().IsWallPlay)
            {
                holeCtrl = WallPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitCtrlDic(holeId);
            }
        }


        // StartCoroutine needs an active GameObject, hence the activeSelf check.
        if (this.gameObject.activeSelf && holeCtrl != null)
        {
            StartCoroutine(OutEffect(holeCtrl.transform.localPosition));
        }
    }

    /// <summary>
    /// Snaps the marble onto the hole, shrinks it to 0.65 and destroys it after 1.5 seconds.
    /// </summary>
    private IEnumerator OutEffect(Vector3 effectPos)
    {
        tranThis.localPosition = effectPos;
        tranThis.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        yield return new WaitForSeconds(1.5f);
        Destroy(this.gameObject);
    }

    private void OnSelected(bool value)
    {
        ShowOrHideSelected(value);
    }

    private void ShowOrHideSelected(bool value)
    {
        ComponentAssertion.SetGameObjectActive(tranSelected, value);
    }

    /// <summary>
    /// The owner's event fires for every marble that player owns, so other ids return early. unctrl
    /// true means this round is done: the active marker's Animator stops and its alpha drops to 0.6
    /// for the killer ripple or 0.5 for mark 1.
    /// </summary>
    private void OnCtrlEnable(int uniqueId, bool unctrl)
    {
        if (uniqueId != unitInfo.uniqueId)
        {
            return;
        }
        if (unitInfo.componentMarbleState.IsKiller)
        {
            spriteKiller.GetComponent<Animator>().enabled = !unctrl;
            if (unctrl)
            {
                spriteKiller.color = new Color(1, 1, 1, 0.6f);
            }
            else
            {
                spriteKiller.color = new Color(1, 1, 1, 1f);
            }
        }
        else
        {
            if (unctrl)
            {
                spritePlayerMark_1.color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                spritePlayerMark_1.color = new Color(1, 1, 1, 1f);
            }
            spritePlayerMark_1.GetComponent<Animator>().enabled = !unctrl;
        }
    }

    //添加每帧变动事件
    private void AddEventToUpdate()
    {
        ApplicationManager.s_OnApplicationUpdate += CheckMoveState;
    }

    //移除每帧调用
    private void RemoveEventFromUpdate()
    {
        ApplicationManager.s_OnApplicationUpdate -= CheckMoveState;
    }

    //将自身能移动情况进行两次检查，在一次时帧停和实质性的移动检查
    private void CheckMoveState()
    {
        // Recorded before anything else so that BeginSuppress, called from a collision, has this
        // frame's starting position.
        lastMarblePos = transform.localPosition;

        if (!unitInfo.componentMarbleMove.IsMove)
        {
            //在Rig速度不为0时，检查下自身是否是在移动状态
            if (rig2DThis.velocity != Vector2.zero)
            {
                // Motion found while the marble is idle starts a move at once and re-arms the
                // one-second stop timer.
                checkStopTime = 1f;
                SetIsMove(true);
                return;
            }
        }
        else
        {
            if (rig2DThis.velocity == Vector2.zero)
            {
                //在自身速度为0 时，进行帧检测，以免仅仅是碰撞停住
                if (checkStopTime > 0)
                {
                    // Example at 60 frames per second: about 60 consecutive still frames pass
                    // before SetIsMove(false), and any moving frame resets the count.
                    checkStopTime -= Time.deltaTime;
                }
                else
                {
                    SetIsMove(false);
                }
            }
            else
            {
                checkStopTime = 1f;
            }
        }
    }

    //设置自身是否在移动
    private void SetIsMove(bool value)
    {
        if (unitInfo.componentMarbleMove.IsMove != value)
        {
            if (unitInfo.componentMarbleMove.IsMove)
            {
                unitInfo.EndMove();
            }
            else
            {
                unitInfo.BeginMove();
            }
        }
    }

    //球球移动状态发生变化回调
    private void OnIsMoveChange(bool isMove)
    {
        if (isMove)
        {
            OnBeginMove();
        }
        else
        {
            OnEndMove();
        }
    }

    //开始移动进行相关相关处理
    private void OnBeginMove()
    {
        // Each begin adds one OnMoving subscription, which OnEndMove removes.
        lastFixRotationPos = unitInfo.componentTransform.CurrPos;
        ApplicationManager.s_OnApplicationUpdate += OnMoving;
    }

    //移动中每帧处理
    private void OnMoving()
    {
        // Position is synced first so that MarbleModelRotate in the same frame sees this frame's
        // position.
        unitInfo.componentTransform.ChangeCurrPos(tranThis.localPosition, true);
        FixMapFircetionRate();
        FixVelocity();
        MarbleModelRotate();
        SetTailScale();
    }

    //结束移动进行相关处理
    private void OnEndMove()
    {
        // Stay-type props are applied only once the marble has stopped, then the dictionary is
        // emptied.
        ApplicationManager.s_OnApplicationUpdate -= OnMoving;
        CheckTriggerStayProp();
    }

    //根据速度档次修正地图摩擦系数
    private void FixMapFircetionRate()
    {
        // Grade -1, above every threshold, means no extra drag (rate 1). ChangeMapFirctionRate is
        // called only when the rate differs from the one stored in the info.
        if (SpeedGrade == -1)
        {
            currMapFirctionRate = 1f;
        }
        else
        {
            currMapFirctionRate = unitInfo.staticData.mapDragRate[SpeedGrade];
        }

        if (currMapFirctionRate != unitInfo.componentMarbleMove.MapFirctionRate)
        {
            unitInfo.componentMarbleMove.ChangeMapFirctionRate(currMapFirctionRate);
        }
    }

    public float CurrSpeed
    {
        get
        {
            return rig2DThis.velocity.magnitude;
        }
    }

    //速度档次
    private int SpeedGrade
    {
        get
        {
            currSpeedGrade = -1;

            currSpeedPer = CurrSpeed / unitInfo.componentMarbleMove.TotalMaxSpeed;
            for (int i = 0; i < unitInfo.staticData.speedPer.Count; i++)
            {
                if (currSpeedPer > unitInfo.staticData.speedPer[i])
                {
                    break;
                }
                currSpeedGrade = i;
            }
            return currSpeedGrade;
        }
    }

    //修正最小速度
    private float MinVelocityValue
    {
        get
        {
            return AppCenter.GetInstance().config.limitVelocity_min;
        }
    }

    //修正最大速度
    private float MaxVelocityValuse
    {
        get
        {
            return AppCenter.GetInstance().config.limitVelocity_max;
        }
    }

    //修正速度变化
    private void FixVelocity()
    {
        // Both checks use the speed captured before either change. Below the minimum the marble
        // snaps to rest; above the maximum, velocity is scaled down with its direction kept.
        // Example: max 20 and speed 25 give a factor of 0.8.
        tmpCurrSpeed = CurrSpeed;
        if (rig2DThis.velocity.x != 0 || rig2DThis.velocity.y != 0)
        {
            if (tmpCurrSpeed < MinVelocityValue)
            {
                rig2DThis.velocity = Vector2.zero;
            }

            if (tmpCurrSpeed > MaxVelocityValuse)
            {
                rig2DThis.velocity = rig2DThis.velocity * (MaxVelocityValuse / tmpCurrSpeed);
            }
        }
    }

    //旋转系数
    private float RotateVelocity
    {
        get
        {
            return AppCenter.GetInstance().config.rotateVelocityRate;
        }
    }

    //模型进行一定规则的旋转
    private void MarbleModelRotate()
    {
        if (unitInfo.componentTransform.CurrPos != lastFixRotationPos)
        {
            modolEuler.x = (unitInfo.componentTransform.CurrPos.y - lastFixRotationPos.y) * RotateVelocity;
            modolEuler.y = (lastFixRotationPos.x - unitInfo.componentTransform.CurrPos.x) * RotateVelocity;

            tranModel.Rotate(modolEuler.x, modolEuler.y, 0);

            lastFixRotationPos = unitInfo.componentTransform.CurrPos;
        }
    }

    //根据所处速度设置尾焰的缩放
    private void SetTailScale()
    {
        currFrameInterval = 0;

        speedRate = CurrSpeed / unitInfo.componentMarbleMove.TotalMaxSpeed;
        if (speedRate >= 0.1f)
        {
            tailScale.x = speedRate;
            spriteTail.transform.localScale = tailScale;
            SetTailRotation();
        }
        else
        {
            HideTail();
        }
    }

    //隐藏尾焰
    private void HideTail()
    {
        tailScale.x = 0;
        spriteTail.transform.localScale = tailScale;
    }

    //根据弹珠移动方向设置尾焰的旋转
    private void SetTailRotation()
    {
        // Points the tail opposite the velocity. Example: velocity (1,0) gives direction (-1,0),
        // atan2 gives 180, plus 90 gives 270 degrees.
        tailRotation.z = GetAngle(Vector2.zero - rig2DThis.velocity.normalized);

        tranTail.rotation = Quaternion.Euler(tailRotation);
    }

    /// <summary>
    /// Angle of dir from the +x axis in degrees, shifted by 90.
    /// </summary>
    private float GetAngle(Vector3 dir)
    {
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 90;
    }

    //减速
    public void BeginSuppress(float value, MarbleSuppressFrom from)
    {
        if (value < -1f)
        {
            value = -1f;
        }

        if (from == MarbleSuppressFrom.Marble)
        {
            if (value < 0)
            {

                tarMarblePos = this.transform.localPosition;

                this.transform.localPosition = lastMarblePos + (tarMarblePos - lastMarblePos) * (1 + value);
            }
        }

        afterSuppressVelocity = rig2DThis.velocity * (1 + value);
        rig2DThis.velocity = afterSuppressVelocity;
    }


    #region 添加Trigger停驻状态的Prop
    private void AddToTriggerStayPropDic(PropCtrl prop)
    {
        // A prop already held under the same id is replaced rather than added twice.
        if (triggerStayPropDic.ContainsKey(prop.unitInfo.uniqueId))
            triggerStayPropDic[prop.unitInfo.uniqueId] = prop;
        else
            triggerStayPropDic.Add(prop.unitInfo.uniqueId, prop);
    }

    private void RemoveFromTriggerStayPropDic(int id)
    {
        if (triggerStayPropDic.ContainsKey(id))
        {
            triggerStayPropDic.Remove(id);
        }
    }

    /// <summary>
    /// Applies every held stay prop once, then clears them all, even when nothing was applied. Runs
    /// when the marble stops and on the first round.
    /// </summary>
    private void CheckTriggerStayProp()
    {
        if (triggerStayPropDic.Count > 0)
        {
            foreach (int id in triggerStayPropDic.Keys)
            {
                TriggerEnterAndStop(triggerStayPropDic[id]);
            }
        }
        triggerStayPropDic.Clear();
    }

    #endregion

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Another marble is checked before obstacles, and only the first contact point is used.
        PlayerMarbleCtrl playerMarbleCtrl = collision.gameObject.GetComponent<PlayerMarbleCtrl>();
        if (playerMarbleCtrl != null)
        {
            CollisionEnterPlayerMarble(playerMarbleCtrl, collision.contacts[0].point);
        }
        else
        {
            ObstacleCtrl obstacleCtrl = collision.gameObject.GetComponent<ObstacleCtrl>();
            if (obstacleCtrl != null)
            {
                CollisionEnterObstacle(obstacleCtrl, collision.contacts[0].point, CurrSpeed);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The first matching component wins and the rest are skipped.
        MapPartCtrl mapPartCtrl = collision.GetComponent<MapPartCtrl>();
        if (mapPartCtrl != null)
        {
            TriggerEnterMapPart(mapPartCtrl);
            return;
        }

        AIAreaCtrl aiAreaCtrl = collision.GetComponent<AIAreaCtrl>();
        if (aiAreaCtrl != null)
        {
            TriggerEnterAIArea(aiAreaCtrl);
            return;
        }

        PropCtrl propCtrl = collision.GetComponent<PropCtrl>();
        if (propCtrl != null)
        {
            TriggerEnterProp(propCtrl);
            return;
        }


        RewardUnitCtrl rewardUnitCtrl = collision.GetComponent<RewardUnitCtrl>();
        if (rewardUnitCtrl != null)
        {
            TriggerEnterRewardUnit(rewardUnitCtrl);
            return;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Rewards have no exit handling; only map parts, AI areas and props are left.
        MapPartCtrl mapPartCtrl = collision.GetComponent<MapPartCtrl>();
        if (mapPartCtrl != null)
        {
            TriggerExitMapPart(mapPartCtrl);
            return;
        }

        AIAreaCtrl aiAreaCtrl = collision.GetComponent<AIAreaCtrl>();
        if (aiAreaCtrl != null)
        {
            TriggerExitAIArea(aiAreaCtrl);
            return;
        }

        PropCtrl propCtrl = collision.GetComponent<PropCtrl>();
        if (propCtrl != null)
        {
            TriggerExitProp(propCtrl);
            return;
        }
    }



    #region 撞击时产生的效果
    void TriggerEnterAndStop(PropCtrl prop)
    {
        // The null test also catches a PropCtrl whose object has been destroyed, because
        // UnityEngine.Object overrides ==.
        if(prop != null)
            TriggerEnterAndStopProp(prop);
    }

    private void TriggerEnterMapPart(MapPartCtrl mapCtrl)
    {
        unitInfo.AddToStandMapPartDic(new MapPartDetail(mapCtrl.unitInfo.uniqueId, mapCtrl.unitInfo));
    }

    private void TriggerExitMapPart(MapPartCtrl mapCtrl)
    {
        unitInfo.RemoveFromStandMapPartDic(mapCtrl.unitInfo.uniqueId);
    }

    private void CollisionEnterProp(PropCtrl prop)
    {
    }

    /// <summary>
    /// effectTriggerType 1 acts on enter, 2 on exit, and 3 is held until the marble stops inside.
    /// </summary>
    private void TriggerEnterProp(PropCtrl propCtrl)
    {
        if (propCtrl.unitInfo.staticData.effectTriggerType == 1)
        {
            propCtrl.unitInfo.EffectToMarble(unitInfo);
        }
        if (propCtrl.unitInfo.staticData.effectTriggerType == 3)
        {
            AddToTriggerStayPropDic(propCtrl);
        }
    }

    private void TriggerExitProp(PropCtrl propCtrl)
    {
        if (propCtrl.unitInfo.staticData.effectTriggerType == 2)
        {
            propCtrl.unitInfo.EffectToMarble(unitInfo);
        }
        if (propCtrl.unitInfo.staticData.effectTriggerType == 3)
        {
            RemoveFromTriggerStayPropDic(propCtrl.unitInfo.uniqueId);
        }
    }

    private void TriggerEnterAndStopProp(PropCtrl propCtrl)
    {
        if (propCtrl.unitInfo.staticData.effectTriggerType == 3)
        {
            propCtrl.unitInfo.EffectToMarble(unitInfo);
        }
    }

    private void CollisionEnterObstacle(ObstacleCtrl obstacle, Vector3 point, float moveSpeed)
    {
        // The obstacle is told about the hit before any speed loss. Suppression applies only when
        // its bounciness is at most 1, and the product of the two loss values is clamped to 0 or
        // below. Example: 0.5 times -0.4 gives -0.2, so 80% of the velocity is kept.
        obstacle.unitInfo.BeHitByMarble(this.unitInfo, point, moveSpeed);

        if (obstacle.unitInfo.staticData.bounciness <= 1)
        {
            float suppressRate = unitInfo.staticData.obstacleBouncinessLost * (obstacle.unitInfo.staticData.bouncinessLost);
            if (suppressRate > 0)
            {
                suppressRate = 0;
            }
            BeginSuppress(suppressRate, MarbleSuppressFrom.Obstacle);
        }
    }

    private void TriggerEnterRewardUnit(RewardUnitCtrl rewardCtrl)
    {
        unitInfo.GetLevelRewardUnit(rewardCtrl.unitInfo);
    }

    private void TriggerEnterAIArea(AIAreaCtrl aiAreaCtrl)
    {
        unitInfo.AddToStandAIAreaDic(aiAreaCtrl);
    }

    private void TriggerExitAIArea(AIAreaCtrl aiAreaCtrl)
    {
        unitInfo.RemoveFromStandAIAreaDic(aiAreaCtrl);
    }

    /// <summary>
    /// Both marbles receive the collision. The first sets the other's flag so that only one sound
    /// and effect are made, and the second clears its own flag.
    /// </summary>
    public bool dontMakeColliderEffect = false;

    private void CollisionEnterPlayerMarble(PlayerMarbleCtrl marbleCtrl, Vector2 colliderPoint)
    {
        if (unitInfo.componentMarbleMove.IsMove)
        {
            // A moving marble slows the marble it hits: the row comes from the other marble's
            // quality, and the column is this marble's quality minus 1.
            float suppressRate = SuperConfig.ConfigDataBase<CFG_MarbleSuppress>.Get(marbleCtrl.unitInfo.staticData.marbleQuality).suppress[unitInfo.staticData.marbleQuality - 1];
            marbleCtrl.BeginSuppress(suppressRate, MarbleSuppressFrom.Marble);
        }

        if (!dontMakeColliderEffect)
        {
            marbleCtrl.dontMakeColliderEffect = true;
            float maxSpeed = CurrSpeed > marbleCtrl.CurrSpeed ? CurrSpeed : marbleCtrl.CurrSpeed;
            // Volume is three times the faster marble's share of max shot velocity, clamped to 0.1
            // to 1. Example: a share of 0.2 gives 0.6.
            float volumn = (maxSpeed / AppCenter.GetInstance().config.maxShotVelocity) * 3f;
            if (volumn < 0.1f)
            {
                volumn = 0.1f;
            }
            else if (volumn > 1)
            {
                volumn = 1;
            }
            SoundManager.GetInstance().PlaySound(7, volumn);

            MarbleColliderEffectItem effect = Instantiate<MarbleColliderEffectItem>(ResourceManager.Load<MarbleColliderEffectItem>("MarbleColliderEffectItem"));

            if (effect != null)
            {
                if (GamePlayCenter.GetInstance().IsCurrNoramlGame)
                {
                    effect.transform.SetParent(GamePlayCenter.GetInstance().GamePlayCtrl.tranCtrlInfoRoot);
                }
                else if (GamePlayCenter.GetInstance().IsCurrLittleGame)
                {
                    effect.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
                }
                else if (GamePlayCenter.GetInstance().IsPreviewPlay)
                {
                    effect.transform.SetParent(PreviewPlayItem.Instance.tranPropRoot);
                }
                effect.transform.localPosition = colliderPoint;

                // Square root softens the scaling, clamped to 0.2 to 1. Example: a share of 0.04
                // gives 0.4.
                float scaleValue = (float)System.Math.Sqrt(maxSpeed / AppCenter.GetInstance().config.maxShotVelocity) * 2;
                if (scaleValue < 0.2f)
                {
                    scaleValue = 0.2f;
                }
                else if (scaleValue > 1)
                {
                    scaleValue = 1;
                }
                effect.transform.localScale = Vector3.zero;
                float angle = MathTool.GetAngleToZ(unitInfo.componentTransform.CurrPos - marbleCtrl.unitInfo.componentTransform.CurrPos);
                effect.transform.localEulerAngles = new Vector3(0, 0, angle);
                // Grows for 0.1 s then shrinks for 0.1 s; the delayed destroy at 0.2 s removes it
                // once the shrink is done.
                effect.transform.DOScale(scaleValue, 0.1f).onComplete = () =>
                {
                    effect.transform.DOScale(0, 0.1f);
                };

                SingletonMono<IEManager>.Instance.DelayAction(0.2f, () =>
                {
                    if (effect != null && effect.gameObject != null)
                    {
                        Destroy(effect.gameObject);
                    }
                });


            }
        }
        else
        {
            dontMakeColliderEffect = false;

        }

        // A killer marble of another player marks this marble as hit; any other marble hit clears
        // that mark.
        if (marbleCtrl.unitInfo.ownerPlayer != unitInfo.ownerPlayer && marbleCtrl.unitInfo.componentMarbleState.IsKiller)
        {
            unitInfo.HitByKiller();
        }
        else
        {
            unitInfo.ClearHitByKiller();
        }

    }


    #endregion

    
}
