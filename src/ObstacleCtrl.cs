/*
 * Drives an obstacle's scene object from its ObstacleInfo. Init sets up the sprites, sorting
 * layers, collider, optional bouncy physics material and, for movable obstacles, a Rigidbody2D. It
 * then subscribes to the info's hp, hit, hole, death and friction events, and the destroy callback
 * removes those subscriptions. Each hit spawns a short effect. Bouncy obstacles also pulse and die
 * after six hits within four seconds. Movable obstacles copy their position back into the info
 * every application update and pass obstacle collisions, map-part triggers and hole triggers to
 * the info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ObstacleCtrl : GameUnitCtrl
{
    public SpriteRenderer spriteThis;
    /// <summary>
    /// Gets the same sprite as spriteThis. The collider size and radius are measured from this
    /// renderer and its scale, so the hit pulse on spriteThis does not change them.
    /// </summary>
    public SpriteRenderer spriteTemp;
    public SpriteRenderer spriteShadow;
    public Collider2D colliderThis;
    public Rigidbody2D rigThis;
    /// <summary>
    /// True only when bounciness is above 1. A value above 0 and up to 1 still gets the bouncy
    /// material, but OnBeHit treats it as an ordinary obstacle.
    /// </summary>
    public bool IsBounciness { get; private set; }
    public ObstacleInfo unitInfo;
    #region life event
    public override void Init(GameUnitInfo info)
    {
        // unitInfo must be cast before InitSceneField and the event subscription, because both
        // read it.
        base.Init(info);
        unitInfo = info as ObstacleInfo;
        InitSceneField();
        AddEventToUnitInfo();
        SetOnDestroy(OnDestoryAction, true);
        this.gameObject.name = "obstacle_" + info.uniqueId;
    }
    private void OnDestoryAction(int uniqueId)
    {
        // Runs from the destroy callback registered in Init. It unhooks every handler so the
        // info's events stop calling into the destroyed object.
        RemoveAllEvent();
    }
    private void InitSceneField()
    {
        // Obstacles with a life component use sprites staged by hp. Others use the plain image
        // name, with "_yy" added for the shadow.
        if (unitInfo.LifeAble)
        {
            UpdateCurrHp(unitInfo.componentLife.CurrHp);
        }
        else
        {
            SetSpriteAndShadow(unitInfo.staticData.img, unitInfo.staticData.img + "_yy");
        }
        ComponentAssertion.SetSpriteRendererLayer(spriteTemp,unitInfo.staticData.layer);
        ComponentAssertion.SetSpriteRendererLayer(spriteThis, unitInfo.staticData.layer);
        if (unitInfo.staticData.needShadow)
        {
            // Drawing the shadow one sorting layer below the obstacle keeps it underneath.
            ComponentAssertion.SetSpriteRendererLayer(spriteShadow, unitInfo.staticData.layer - 1);
            SetShadowPos();
        }
        if (colliderThis == null)
        {
            if (unitInfo.staticData.colliderType == 0)
            {
                colliderThis = this.gameObject.AddComponent<BoxCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as BoxCollider2D, spriteTemp, unitInfo.staticData.colliderDelValue);
                // The radius is half the box width times the x scale: a box 2 wide at scale 1.5
                // gives a radius of 1.5.
                unitInfo.componentTransform.SetMyRadius((colliderThis as BoxCollider2D).size.x * spriteTemp.transform.localScale.x * 0.5f);
            }
            else if (unitInfo.staticData.colliderType == 1)
            {
                colliderThis = this.gameObject.AddComponent<CircleCollider2D>();
                ColliderSizeTool.SetColliderSize(colliderThis as CircleCollider2D, spriteTemp, unitInfo.staticData.colliderDelValue);
                unitInfo.componentTransform.SetMyRadius((colliderThis as CircleCollider2D).radius * spriteTemp.transform.localScale.x);
            }
            else if (unitInfo.staticData.colliderType == 2)
            {
                colliderThis = this.gameObject.AddComponent<PolygonCollider2D>();
                // Polygon colliders have no simple size, so the radius comes from the sprite's
                // pixel width times the x scale times 0.005.
                unitInfo.componentTransform.SetMyRadius(spriteTemp.sprite.rect.width * spriteTemp.transform.localScale.x * 0.005f);
            }
            else
            {
                colliderThis = this.gameObject.AddComponent<PolygonCollider2D>();
            }
            // The collider is solid rather than a trigger, so obstacles raise OnCollisionEnter2D
            // against each other.
            colliderThis.isTrigger = false;
        }
        IsBounciness = unitInfo.staticData.bounciness > 1;
        if (unitInfo.staticData.bounciness > 0 && colliderThis != null)
        {
            PhysicsMaterial2D tempMat = ResourceManager.Load<PhysicsMaterial2D>("physic2d_mat");
            // The loaded material is copied so that setting this obstacle's bounciness does not
            // change the shared asset.
            PhysicsMaterial2D newPhysicsMat = PhysicsMaterial2D.Instantiate(tempMat);
            newPhysicsMat.bounciness = unitInfo.staticData.bounciness;
            newPhysicsMat.friction = 0f;
            colliderThis.sharedMaterial = newPhysicsMat;
        }

        if(unitInfo.MoveAble)
        {
            AddRigbody();
        }
    }
    private void AddRigbody()
    {
        // The body has no gravity, no rotation and continuous collision detection. Its drag and
        // mass come from the move component.
        rigThis = this.gameObject.AddComponent<Rigidbody2D>();
        rigThis.drag = unitInfo.componetMove.TotalFirction;
        rigThis.mass = unitInfo.componetMove.Weight;
        rigThis.gravityScale = 0;
        rigThis.angularDrag = 0;
        rigThis.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        rigThis.freezeRotation = true;
    }
    private void RemoveAllEvent()
    {
        RemoveEventFromUnitInfo();
    }
    private void AddEventToUnitInfo()
    {
        unitInfo.componentLife.onChangeCurrHp += OnChangeCurrHP;
        unitInfo.onDie += OnDie;
        unitInfo.onBeHit += OnBeHit;
        unitInfo.onEnterHole += OnEnterHole;
        unitInfo.componetMove.onChangeFirction += OnChangeFirction;
        // UpdatePos is subscribed under the same MoveAble check used for unsubscribing, so the add
        // and remove stay paired.
        if(unitInfo.MoveAble)
        {
            ApplicationManager.s_OnApplicationUpdate += UpdatePos;
        }
    }
    private void RemoveEventFromUnitInfo()
    {
        unitInfo.componentLife.onChangeCurrHp -= OnChangeCurrHP;
        unitInfo.onDie -= OnDie;
        unitInfo.onBeHit -= OnBeHit;
        unitInfo.onEnterHole -= OnEnterHole;
        unitInfo.componetMove.onChangeFirction -= OnChangeFirction;
        if (unitInfo.MoveAble)
        {
            ApplicationManager.s_OnApplicationUpdate -= UpdatePos;
        }
    }
    #endregion
    //弹力障碍物检测是否被打死
    private List<float> beHitTime = new List<float>();
    /// <summary>
    /// Keeps hit times from the last four seconds, oldest first. Only expired entries at the front
    /// are dropped. Hits at 0, 1, 2, 3, 3.5 and 3.9 make six entries, so the obstacle dies. A hit
    /// at 4.5 would first drop the entry at 0.
    /// </summary>
    private void CheckBouncinessHitInfo(float time)
    {
        beHitTime.Add(time);
        for (int i=0;i<beHitTime.Count;)
        {
            if(time - beHitTime[i]>4)
            {
                beHitTime.RemoveAt(i);
            }
            else
            {
                break;
            }
        }

        if(beHitTime.Count>=6)
        {
            // Calls OnDie directly rather than through the info's onDie event.
            OnDie();
        }
    }
    #region 障碍物行为
    private GameUnitInfo lastHitUnit;
    private Vector3 lastHitPoint;
    private void OnBeHit(GameUnitInfo unit,Vector3 point,float speed)
    {
        // The last hitter and hit point are kept so that Die_Fly can throw the obstacle away from
        // the hit.
        lastHitUnit = unit;
        lastHitPoint = point;
        if(IsBounciness)
        {
            GameObject effect = GameObject.Instantiate(ResourceManager.Load<GameObject>("HitEffectItem"));
            if (effect != null)
            {
                // The effect goes under the play root of a normal game or a little game. Otherwise
                // it is left without a parent.
                if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
                {
                    effect.transform.SetParent(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.tranCtrlInfoRoot);
                }
                else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLittleGame)
                {
                    effect.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
                }
                effect.transform.localPosition = point;
                effect.transform.localScale = Vector3.one;
                effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                SingletonMono<IEManager>.Instance.DelayAction(0.4f, () => {
                    if (effect != null)
                    {
                        GameObject.Destroy(effect);
                    }
                });
            }

            // Unity cannot start a coroutine on an inactive GameObject.
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(BeHitEffect());
            }
            CheckBouncinessHitInfo(Time.realtimeSinceStartup);
        }
        else
        {
            GameObject effect = GameObject.Instantiate(ResourceManager.Load<GameObject>("ObstalceColliderEffectItem"));
            if (effect != null)
            {
                if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
                {
                    effect.transform.SetParent(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.tranCtrlInfoRoot);
                }
                else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLittleGame)
                {
                    effect.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
                }
                effect.transform.localPosition = point;
                // The effect size grows with the square root of the speed relative to the maximum
                // shot velocity, clamped to the range 0.2 to 1. At a quarter of the maximum,
                // sqrt(0.25)*2 gives 1. At a hundredth, it gives 0.2. At half, it gives 1.41,
                // which is clamped to 1.
                float toScale = (float)System.Math.Sqrt(speed / SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity) * 2;
                if (toScale < 0.2f)
                {
                    toScale = 0.2f;
                }
                if (toScale > 1f)
                {
                    toScale = 1f;
                }

                effect.transform.localScale = Vector3.zero;
                effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
                // The effect grows for 0.1 s and shrinks for 0.1 s, which matches the 0.2 s
                // destroy delay below.
                effect.transform.DOScale(toScale, 0.1f).onComplete=()=>
                {
                    effect.transform.DOScale(0, 0.1f);
                };
                SingletonMono<IEManager>.Instance.DelayAction(0.2f, () => {
                    if (effect != null && effect.gameObject != null)
                    {
                        GameObject.Destroy(effect.gameObject);
                    }
                });
            }
        }
    }
    private float intervalTime = 0.1f;
    /// <summary>
    /// The sprite squashes to 0.8, overshoots to 1.1 and settles at 1, in steps of intervalTime.
    /// </summary>
    IEnumerator BeHitEffect()
    {
        spriteThis.transform.DOScale(0.8f, intervalTime);
        yield return new WaitForSeconds(intervalTime);
        spriteThis.transform.DOScale(1.1f, intervalTime);
        yield return new WaitForSeconds(intervalTime);
        spriteThis.transform.DOScale(1f, intervalTime);
    }
    #region hp
    /// <summary>
    /// Starts at -1, which no stage can equal, so the first UpdateCurrHp always sets the sprite.
    /// </summary>
    private int lastStage = -1;
    private void OnChangeCurrHP(int value)
    {
        if (!string.IsNullOrEmpty(this.unitInfo.staticData.atkParticle))
        {
            // The hit particle is placed at the obstacle's position and destroyed after 2 s,
            // before the sprite stage is updated.
            GameObject effect = GameObject.Instantiate<GameObject>(ResourceManager.Load<GameObject>(unitInfo.staticData.atkParticle));
            if (effect != null)
            {
                if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
                {
                    effect.transform.SetParent(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.tranCtrlInfoRoot);
                }
                else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLittleGame)
                {
                    effect.transform.SetParent(LittleGameSceneCtrl.Instance.tranPropRoot);
                }
                effect.transform.localPosition = this.unitInfo.componentTransform.CurrPos;
                SingletonMono<IEManager>.Instance.DelayAction(2f, () => {
                    if (effect != null&&effect.gameObject!=null)
                    {
                        GameObject.Destroy(effect.gameObject);
                    }
                });
            }
        }
        UpdateCurrHp(value);
    }
    private void UpdateCurrHp(int value)
    {
        // A value of 0 leaves the current sprite in place. Death is handled by OnDie.
        if (value == 0) return;
        int currStage = GetHpStage(value);
        if (lastStage != currStage)
        {
            lastStage = currStage;
            SetSpriteAndShadow(GetImgByHp(currStage), GetShadowImgByHp(currStage));
        }
    }
    private string GetImgByHp(int stage)
    {
        return unitInfo.staticData.img + stage.ToString();
    }
    private string GetShadowImgByHp(int stage)
    {
        // The shadow name puts "yy_" before the stage: image "rock" at stage 2 gives "rockyy_2".
        return unitInfo.staticData.img + "yy_" + stage.ToString();
    }
    /// <summary>
    /// Counts the thresholds that hp is at or below, so lower hp gives a higher stage. With hpStage
    /// [50, 20], hp 60 gives 0, hp 30 gives 1 and hp 10 gives 2.
    /// </summary>
    private int GetHpStage(int hp)
    {
        int stage = 0;
        for (int i = 0; i < unitInfo.staticData.hpStage.Count; i++)
        {
            if (hp <= unitInfo.staticData.hpStage[i])
            {
                stage += 1;
            }
        }
        return stage;
    }
    #endregion
    #region sprite
    private void SetShadowPos()
    {
        // The shadow is offset 0.09 to the right and 0.09 down in world space.
        this.spriteShadow.transform.position = this.transform.position + new Vector3(0.09f, -0.09f, 0f);
    }
    private void SetSpriteAndShadow(string spriteName, string shadowName)
    {
        ComponentAssertion.SetSpriteRenderer(spriteThis, spriteName);
        if (unitInfo.staticData.needShadow)
        {
            ComponentAssertion.SetSpriteRenderer(spriteShadow, shadowName);
        }
        ComponentAssertion.SetSpriteRenderer(spriteTemp, spriteName);
    }
    #endregion
    #region move
    /// <summary>
    /// Reads the rigidbody, so it has a value only for movable obstacles. The collision handler
    /// checks MoveAble first.
    /// </summary>
    public float CurrSpeed { get { return rigThis.velocity.magnitude; } }
    private void OnChangeFirction(float value)
    {
        // The drag is taken from the recomputed total friction, not from the passed value.
        rigThis.drag = unitInfo.componetMove.TotalFirction;
    }
    #endregion
    #region hole
    private void OnEnterHole(int holeId)
    {
        if (rigThis != null)
        {
            rigThis.velocity = Vector2.zero;
        }
        // Disabling the collider stops further hits and triggers while the obstacle shrinks for
        // 0.5 s before it is destroyed.
        colliderThis.enabled = false;
        this.transform.DOScale(0, 0.5f).onComplete=()=>
        {
            GameObject.Destroy(this.gameObject);
        };
    }
    #endregion
    private void UpdatePos()
    {
        if (!unitInfo.MoveAble) return;
        if (rigThis.velocity != Vector2.zero)
        {
            // The info position is updated only while the body is moving, so an obstacle at rest
            // leaves it unchanged.
            unitInfo.componentTransform.ChangeCurrPos(this.transform.localPosition, true);
        }
    }
    #endregion

    #region 死亡表现
    private void OnDie()
    {
        if (rigThis != null)
        {
            rigThis.velocity = Vector2.zero;
        }
        // outEffect is stored as a number and cast to the enum. Any value other than Fly destroys
        // the obstacle at once.
        ObstacleOutEffect effectType = (ObstacleOutEffect)unitInfo.staticData.outEffect;
        if (effectType == ObstacleOutEffect.Fly)
        {
            Die_Fly();
        }
        else
        {
            Die_Destory();
        }
    }
    private void Die_Destory()
    {
        GameObject.Destroy(this.gameObject);
    }
    private void Die_Fly()
    {
        colliderThis.enabled = false;
        ComponentAssertion.SetGameObjectActive(spriteShadow.gameObject, false);
        Vector3 endPos;
        if (lastHitUnit != null)
        {
            // The obstacle flies 12 units from its own position, along the direction from the
            // hitter's current position to the hit point. Without a recorded hitter it flies to
            // the left.
            endPos = (lastHitPoint - lastHitUnit.componentTransform.CurrPos).normalized * 12 + unitInfo.componentTransform.CurrPos;
        }
        else
        {
            endPos = Vector3.left * 12 + unitInfo.componentTransform.CurrPos;
        }
        this.transform.DOMove(endPos, 1.5f);
        this.transform.DOScale(0.8f, 1.5f).onComplete = () => {
            GameObject.Destroy(this.gameObject);
        };
        // Spinning is added while the obstacle moves for 1.5 s and shrinks to 0.8, after which it
        // is destroyed.
        this.gameObject.AddComponent<EffectItemRotate>().Init(360 * 3, 999);
    }
    #endregion
    #region 碰撞
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only movable obstacles pass contacts on. A static obstacle is reached through the moving
        // one that hits it.
        if (!unitInfo.MoveAble) return;
        ObstacleCtrl obsCtrl = collision.gameObject.GetComponent<ObstacleCtrl>();
        if (obsCtrl != null)
        {
            // Only the first contact point is used, with this obstacle's current speed as the
            // impact speed.
            CollisionEnterObstacle(obsCtrl, collision.contacts[0].point, CurrSpeed);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!unitInfo.MoveAble) return;
        MapPartCtrl mapCtrl = collision.GetComponent<MapPartCtrl>();
        if (mapCtrl != null)
        {
            TriggerEnterMapPart(mapCtrl);
            // A map part returns early, so a collider that also carries a PropCtrl is not treated
            // as a prop.
            return;
        }
        PropCtrl propCtrl = collision.GetComponent<PropCtrl>();
        if (propCtrl != null)
        {
            TriggerEnterProp(propCtrl);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!unitInfo.MoveAble) return;
        MapPartCtrl mapCtrl = collision.GetComponent<MapPartCtrl>();
        if (mapCtrl != null)
        {
            TriggerExitMapPart(mapCtrl);
            return;
        }
    }
    private void TriggerEnterProp(PropCtrl propCtrl)
    {
        if (propCtrl.unitInfo.IsHole)
        {
            // Only hole props matter. The info's EnterHole then raises onEnterHole, which this
            // object handles.
            unitInfo.EnterHole(propCtrl.unitInfo.uniqueId);
        }
    }
    private void TriggerEnterMapPart(MapPartCtrl mapCtrl)
    {
        // Map parts are recorded by uniqueId on enter and removed by the same id on exit.
        unitInfo.AddToStandMapPartDic(new MapPartDetail(mapCtrl.unitInfo.uniqueId, mapCtrl.unitInfo));
    }
    private void TriggerExitMapPart(MapPartCtrl mapCtrl)
    {
        unitInfo.RemoveFromStandMapPartDic(mapCtrl.unitInfo.uniqueId);
    }
    private void CollisionEnterObstacle(ObstacleCtrl obstacle, Vector3 point, float moveSpeed)
    {
        // The other obstacle's info records the hit with this obstacle's info as the hitter, and
        // that info then raises the other obstacle's onBeHit.
        obstacle.unitInfo.BeHitByMarble(this.unitInfo, point, moveSpeed);
    }
    #endregion
}
