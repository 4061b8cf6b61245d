/*
 * Plays one computer-controlled turn in a marble preview. After fixed delays it picks a shot,
 * animates the aiming indicator through PreviewPlayCtrl, and then pushes the marble with the
 * chosen direction and force. The shot is chosen in falling order of preference. First comes an
 * aimed shot at an opponent's alive marble whose path is clear. Next comes a random sweep
 * direction whose first hit is neither one of our own marbles nor an enterable hole. Last comes a
 * fully random direction and force. Path checks run three parallel 2D linecasts and sort each hit
 * into blocking or not blocking. The constructor must run before DoAI, because it fills the
 * direction table that both the random and default choices index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SuperConfig;

public class PreviewPlayAI
{
    /// <summary>
    /// The side the AI plays. Its selectable marbles are the shooters, and IsMyMarble decides which
    /// hits count as friendly.
    /// </summary>
    private PlayComponent_PlayerInfo selfPlayer;
    /// <summary>
    /// The opposing side. Only its alive marbles are considered as aimed targets.
    /// </summary>
    private PlayComponent_PlayerInfo otherPlayer;

    /// <summary>
    /// Handle of the running SimulateBehavior coroutine. It is null when no turn is in progress,
    /// because both StopAI and the end of SimulateBehavior reset it.
    /// </summary>
    private IEnumerator aiAction;
    private Vector3 finalForceDir;
    /// <summary>
    /// Passed as the mouse position only in the first ShowCtrlInfoItem call. Every later indicator
    /// update passes Vector2.zero.
    /// </summary>
    private Vector2 outOfScreen = new Vector2(-2000, -2000);

    /// <summary>
    /// Bounds in degrees of the random swing added to the indicator's z angle. With 5 and 15, each
    /// swing lands 5 to 15 degrees to one side of the aim.
    /// </summary>
    private float angleBegin = 5;
    private float angleEnd = 15;

    private float limitAICtrlDis = 12;

    /// <summary>
    /// Unit direction vectors in the XY plane, built once in the constructor. Both the random sweep
    /// and the default shot pick from this list.
    /// </summary>
    private List<Vector3> totalShotDir = new List<Vector3>();

    public PreviewPlayAI (PlayComponent_PlayerInfo player, PlayComponent_PlayerInfo other)
    {
        this.selfPlayer = player;
        this.otherPlayer = other;

        // Filled here so that CanShotRandom and Behavior_ShotDefault never see an empty list,
        // since both index into it.
        totalShotDir = GetTotalShotDir();
    }

    /// <summary>
    /// Starts a turn by creating the coroutine and handing it to IEManager. The handle is stored so
    /// that StopAI can cancel the same instance.
    /// </summary>
    public void DoAI ()
    {
        aiAction = SimulateBehavior();
        SingletonMono<IEManager>.Instance.StartIE(aiAction);
    }

    /// <summary>
    /// Cancels a turn in progress. It does nothing once the turn has finished, because
    /// SimulateBehavior nulls aiAction at its end.
    /// </summary>
    public void StopAI ()
    {
        if (aiAction != null)
        {
            SingletonMono<IEManager>.Instance.StopIE(aiAction);
            aiAction = null;
        }
    }

    /// <summary>
    /// Runs the whole turn over time. It waits 1 s, decides the shot, and waits another 0.4 s. It
    /// then shows the indicator at zero force, ramps the force up over 0.3 s, and plays one of
    /// three random jiggle animations. After a 1 s pause it hides the indicator and pushes the
    /// marble. The shot is decided before any animation, so the jiggles are visual only and never
    /// change the final force.
    /// </summary>
    IEnumerator SimulateBehavior ()
    {
        yield return new WaitForSeconds(1);

        var detail = GetAIBehavior();

        yield return new WaitForSeconds(0.1f);

        //前置
        yield return new WaitForSeconds(0.3f);

        // The indicator points opposite the force. For example, forceDir (1,0) gives -forceDir
        // (-1,0), so Atan2 returns 180 and the z angle is 270.
        var angle = GetAngle(-detail.forceDir);
        var currShowDir = new Vector3(0, 0, angle);
        var currDisRate = 0f;
        // currDisRate is still 0 here, so the indicator first appears with zero force.
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ShowCtrlInfoItem(currShowDir, 0, currDisRate * detail.forceRate, 
            SingletonInstance<PreviewPlayCtrl>.GetInstance().maxForceValue, outOfScreen);

        // Linear ramp of the displayed force from 0 to detail.forceRate over 0.3 s, updated once
        // per frame.
        float maxCtrlTime = 0.3f;
        float currCtrlTime = 0;
        while (currCtrlTime < maxCtrlTime)
        {
            currCtrlTime += Time.deltaTime;
            yield return 0;

            // The loop exits only after an iteration in which currCtrlTime reached 0.3, so the
            // clamp leaves currDisRate at exactly 1. Every behaviour below therefore receives
            // forceRate = detail.forceRate and forceValue = detail.forceRate * maxForceValue.
            currDisRate = currCtrlTime / maxCtrlTime;
            if (currDisRate > 1)
            {
                currDisRate = 1;
            }
            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, 0, 
                currDisRate * detail.forceRate, currDisRate * detail.forceRate * SingletonInstance<PreviewPlayCtrl>.GetInstance().maxForceValue, Vector2.zero);
        }

        // The integer overload of Random.Range excludes the upper bound, so this yields 1, 2 or 3
        // with equal chance.
        switch (UnityEngine.Random.Range(1, 4))
        {
            case 1: yield return AIBehavior_1(currShowDir, 0, currDisRate * detail.forceRate, currDisRate * detail.forceRate 
                * SingletonInstance<PreviewPlayCtrl>.GetInstance().maxForceValue, Vector2.zero); break; 
            case 2: yield return AIBehavior_2(currShowDir, 0, currDisRate * detail.forceRate, currDisRate * detail.forceRate 
                * SingletonInstance<PreviewPlayCtrl>.GetInstance().maxForceValue, Vector2.zero); break; 
            case 3: yield return AIBehavior_3(currShowDir, 0, currDisRate * detail.forceRate, currDisRate * detail.forceRate 
                * SingletonInstance<PreviewPlayCtrl>.GetInstance().maxForceValue, Vector2.zero); break; 
            default: yield return AIBehavior_3(currShowDir, 0, currDisRate * detail.forceRate, currDisRate * detail.forceRate 
                * SingletonInstance<PreviewPlayCtrl>.GetInstance().maxForceValue, Vector2.zero); break;
        }

        yield return new WaitForSeconds(1f);

        //射出
        SingletonInstance<PreviewPlayCtrl>.GetInstance().HideCtrlInfoItem(true);

        finalForceDir = detail.forceDir;
        // The applied force is the unit direction times the rate times maxForceValue. For example,
        // a rate of 0.5 with a maxForceValue of 20 pushes with magnitude 10.
        SingletonInstance<PreviewPlayCtrl>.GetInstance().PlayerPushMarble( finalForceDir * detail.forceRate * 
            SingletonInstance<PreviewPlayCtrl>.GetInstance().maxForceValue );
        SingletonMono<LineDraw>.Instance.ClearLine();

        // Clearing the handle here makes a later StopAI call a no-op.
        aiAction = null;
    }

    /// <summary>
    /// Jiggles both angle and force in three linear phases of 0.4 s, 0.8 s and 0.4 s. The first
    /// phase swings to one side of the aim, the second to the opposite side, and the third returns
    /// to the original. Each phase interpolates from its start value to its target by currTime /
    /// maxTime.
    /// </summary>
    IEnumerator AIBehavior_1 (Vector3 tarDir, float disRate, float forceRate, float forceValue, Vector2 mousePos)
    {
        // Integer Range(1, 3) gives 1 or 2. Each value fixes which side the first swing goes to,
        // and the second swing uses the other side.
        var angleRandomType = UnityEngine.Random.Range(1, 3);
        var forceRandomType = UnityEngine.Random.Range(1, 3);

        float originAngleZ = tarDir.z;
        var currShowDir = new Vector3(0, 0, originAngleZ);
        // For example, with tarDir.z = 270 and a draw of -10, the first target is 260. Halfway
        // through the phase (linearRate 0.5) the indicator shows 265.
        float tarAngleZ = tarDir.z + UnityEngine.Random.Range(-angleEnd, -angleBegin);

        if (angleRandomType != 1)
        {
            tarAngleZ = tarDir.z + UnityEngine.Random.Range(angleBegin, angleEnd);
        }

        float originForceRate = forceRate;
        // The first force target lies below the starting rate for type 1 and above it for type 2.
        // The upper bound is 1, the full rate.
        float tarForceRate = UnityEngine.Random.Range(0f, forceRate);
        if (forceRandomType != 1)
        {
            tarForceRate = UnityEngine.Random.Range(forceRate, 1);
        }

        var disValue = originForceRate;
        float maxTime = 0.4f;
        float currTime = 0;
        float linearRate = 0;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            currShowDir.z = originAngleZ + linearRate * (tarAngleZ - originAngleZ);
            disValue = originForceRate + linearRate * (tarForceRate - originForceRate);

            // The fourth argument is disValue scaled back to absolute force. Because forceValue =
            // forceRate * maxForceValue, this works out to disValue * maxForceValue.
            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, disValue, 
                disValue/forceRate*forceValue, mousePos);

            // The yield comes before the time increment, so the first frame of each phase shows
            // the start value exactly.
            yield return 0;
            currTime += Time.deltaTime;
        }
        // The loop stops before linearRate reaches 1, so the phase snaps to its exact target. The
        // next phase then starts from there.
        currShowDir.z = tarAngleZ;
        originAngleZ = tarAngleZ;
        disValue = tarForceRate;
        originForceRate = tarForceRate;
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, disValue, 
            disValue / forceRate * forceValue, mousePos);

        // This mirrors the first phase: the angle goes to the side that phase did not use, and the
        // force to the other side of the start rate.
        tarAngleZ = tarDir.z + UnityEngine.Random.Range(angleBegin, angleEnd);
        if (angleRandomType != 1)
        {
            tarAngleZ = tarDir.z + UnityEngine.Random.Range(-angleEnd, -angleBegin);
        }
        tarForceRate = UnityEngine.Random.Range(forceRate, 1);
        if (forceRandomType != 1)
        {
            tarForceRate = UnityEngine.Random.Range(0f, forceRate);
        }
        maxTime = 0.8f;
        currTime = 0;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            currShowDir.z = originAngleZ + linearRate * (tarAngleZ - originAngleZ);
            disValue = originForceRate + linearRate * (tarForceRate - originForceRate);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, disValue, 
                disValue / forceRate * forceValue, mousePos);

            yield return 0;
            currTime += Time.deltaTime;
        }
        currShowDir.z = tarAngleZ;
        originAngleZ = tarAngleZ;
        disValue = tarForceRate;
        originForceRate = tarForceRate;
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, disValue,
            disValue / forceRate * forceValue, mousePos);

        // The final phase returns to the exact aim and starting force.
        tarAngleZ = tarDir.z;
        tarForceRate = forceRate;
        maxTime = 0.4f;
        currTime = 0;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            currShowDir.z = originAngleZ + linearRate * (tarAngleZ - originAngleZ);
            disValue = originForceRate + linearRate * (tarForceRate - originForceRate);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, disValue, 
                disValue / forceRate * forceValue, mousePos);

            yield return 0;
            currTime += Time.deltaTime;
        }

        disValue = forceRate;
        // Restores the original direction and force exactly, because the last loop ends short of
        // its target.
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, disValue, forceValue, mousePos);
    }

    /// <summary>
    /// Same three-phase timing as AIBehavior_1, but it only swings the angle. Force and force value
    /// are passed through unchanged on every frame.
    /// </summary>
    IEnumerator AIBehavior_2 (Vector3 tarDir, float disRate, float forceRate, float forceValue, Vector2 mousePos)
    {
        var angleRandomType = UnityEngine.Random.Range(1, 3);

        float originAngleZ = tarDir.z;
        var currShowDir = new Vector3(0, 0, originAngleZ);
        float tarAngleZ = tarDir.z + UnityEngine.Random.Range(-angleEnd, -angleBegin);
        if (angleRandomType != 1)
        {
            tarAngleZ = tarDir.z + UnityEngine.Random.Range(angleBegin, angleEnd);
        }

        float maxTime = 0.4f;
        float currTime = 0;
        float linearRate = 0;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            currShowDir.z = originAngleZ + linearRate * (tarAngleZ - originAngleZ);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue, mousePos);

            yield return 0;
            currTime += Time.deltaTime;
        }
        currShowDir.z = tarAngleZ;
        originAngleZ = tarAngleZ;
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue, mousePos);

        maxTime = 0.8f;
        currTime = 0;
        tarAngleZ = tarDir.z + UnityEngine.Random.Range(angleBegin, angleEnd);
        if (angleRandomType != 1)
        {
            tarAngleZ = tarDir.z + UnityEngine.Random.Range(-angleEnd, -angleBegin);
        }

        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            currShowDir.z = originAngleZ + linearRate * (tarAngleZ - originAngleZ);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue, mousePos);

            yield return 0;
            currTime += Time.deltaTime;
        }
        currShowDir.z = tarAngleZ;
        originAngleZ = tarAngleZ;
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue, mousePos);

        maxTime = 0.4f;
        currTime = 0;
        tarAngleZ = tarDir.z;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            currShowDir.z = originAngleZ + linearRate * (tarAngleZ - originAngleZ);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue, mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, forceRate, forceValue, mousePos);
    }

    /// <summary>
    /// Same three-phase timing as AIBehavior_1, but it only varies the force rate. The direction
    /// stays at tarDir throughout.
    /// </summary>
    IEnumerator AIBehavior_3 (Vector3 tarDir, float disRate, float forceRate, float forceValue, Vector2 mousePos)
    {
        int forceRandomType = UnityEngine.Random.Range(1, 3);

        float originForceRate = forceRate;
        float tarForceRate = UnityEngine.Random.Range(0f, forceRate);
        if (forceRandomType != 1)
        {
            tarForceRate = UnityEngine.Random.Range(forceRate, 1);
        }

        var disValue = originForceRate;
        float maxTime = 0.4f;
        float currTime = 0;
        float linearRate = 0;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            disValue = originForceRate + linearRate * (tarForceRate - originForceRate);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, disValue,
                disValue / forceRate * forceValue, mousePos);

            yield return 0;
            currTime += Time.deltaTime;
        }
        disValue = tarForceRate;
        originForceRate = tarForceRate;
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, disValue,
            disValue / forceRate * forceValue, mousePos);

        tarForceRate = UnityEngine.Random.Range(forceRate, 1);
        if (forceRandomType != 1)
        {
            tarForceRate = UnityEngine.Random.Range(0f, forceRate);
        }
        maxTime = 0.8f;
        currTime = 0;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            disValue = originForceRate + linearRate * (tarForceRate - originForceRate);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, disValue,
                disValue / forceRate * forceValue, mousePos);

            yield return 0;
            currTime += Time.deltaTime;
        }
        disValue = tarForceRate;
        originForceRate = tarForceRate;
        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, disValue,
            disValue / forceRate * forceValue, mousePos);

        tarForceRate = forceRate;
        maxTime = 0.4f;
        currTime = 0;
        while (currTime < maxTime)
        {
            linearRate = currTime / maxTime;
            disValue = originForceRate + linearRate * (tarForceRate - originForceRate);

            SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, disValue,
                disValue / forceRate * forceValue, mousePos);

            yield return 0;
            currTime += Time.deltaTime;
        }

        SingletonInstance<PreviewPlayCtrl>.GetInstance().ChangeCtrlInfoItem(tarDir, disRate, forceRate, forceValue, mousePos);
    }

    /// <summary>
    /// Converts a direction to the indicator's z rotation in degrees, with 0 meaning straight down.
    /// For example, (0,-1) gives Atan2 = -90 plus 90, which is 0, and (0,1) gives 180.
    /// </summary>
    private float GetAngle (Vector3 dir)
    {
        return Mathf.Rad2Deg * Mathf.Atan2(dir.y, dir.x) + 90;
    }

    /// <summary>
    /// Tries the aimed shot first and falls back to the random sweep if it finds nothing.
    /// Exceptions in either are logged by message only and treated as no result.
    /// </summary>
    public AIDoBehavior GetAIBehavior()
    {
        AIDoBehavior behavior = null;
        try
        {
            if (behavior == null)
			{
				behavior = Behavior_ShotTar();
			}

			if (behavior == null)
			{
				behavior = Behavior_ShotRandom();
			}
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }

        if (behavior == null)
        {
            // Runs outside the try, so any exception from the default shot reaches the caller.
            behavior = Behavior_ShotDefault();
        }
        return behavior;
    }

    /// <summary>
    /// Builds the direct centre-to-centre plans from every selectable marble to every alive
    /// opponent marble. It picks the shortest one and always uses full force.
    /// </summary>
    private AIDoBehavior Behavior_ShotTarStraight()
    {
        var canCtrlMarble = GetCanCtrlMarble();
        var otherAliveMarble = GetOtherAliveMarble();

        var canShotMarble = new List<ShotPlanDetail>();
        for (int i = 0; i < canCtrlMarble.Count; i++)
        {
            PlayerMarbleInfo playerMarble = SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.
                GetFromGameUnitInfoDic(canCtrlMarble[i]) as PlayerMarbleInfo;
            canShotMarble.AddRange(CanStraightShotMarble(playerMarble, otherAliveMarble));
        }

        ShotPlanDetail shotDetail = null;
        // Keeps the plan with the smallest distance. Because the comparison is strict, ties keep
        // the earliest plan, which means the lower shooter index and then the lower target index.
        for (int i = 0; i < canShotMarble.Count;i++)
        {
            if (shotDetail == null)
            {
                shotDetail = canShotMarble[i];
            }
            else
            {
                if (shotDetail.dis > canShotMarble[i].dis)
                {
                    shotDetail = canShotMarble[i];
                }
            }
        }

        if (shotDetail != null)
        {
            // AIDoBehavior takes the marble's index within selfPlayer, not its unique id.
            var index = selfPlayer.GetMarbleIndexById(shotDetail.ctrlMarbleId);

            var behavior = new AIDoBehavior(index, shotDetail.forceDir, shotDetail.forceRate);
            return behavior;
        }
        return null;
    }

    /// <summary>
    /// Returns one plan per opponent marble whose straight corridor from the shooter is clear.
    /// </summary>
    private List<ShotPlanDetail> CanStraightShotMarble (PlayerMarbleInfo ctrlMarble, List<int> otherMarbles)
    {
        var planDetails = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; i++)
        {
            var otherMarble = SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            // The shooter and the target are excluded from blocking, or the casts would always
            // report them.
            var ignoreUnits = new List<int>() { ctrlMarble.uniqueId, otherMarble.uniqueId };

            var isBlock = IsBlockInWay(ctrlMarble.componentTransform.CurrPos, otherMarble.componentTransform.CurrPos, ignoreUnits);
            if (!isBlock)
            {
                var detail = new ShotPlanDetail();
                detail.ctrlMarbleId = ctrlMarble.uniqueId;
                detail.tarUnitId = otherMarble.uniqueId;
                detail.dis =  MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, otherMarble.componentTransform.CurrPos);
                detail.shotAngle = 0;
                detail.forceDir = (otherMarble.componentTransform.CurrPos - ctrlMarble.componentTransform.CurrPos).normalized;
                detail.forceRate = 1f;

                detail.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                detail.linePoints.Add(otherMarble.componentTransform.CurrPos);
                planDetails.Add(detail);
            }
        }

        return planDetails;
    }

    /// <summary>
    /// Same selection as the straight version, but the plans come from CanShotMarble, which aims at
    /// a point beside the target instead of its centre.
    /// </summary>
    private AIDoBehavior Behavior_ShotTar()
    {
        var canCtrlMarble = GetCanCtrlMarble();
        var otherAliveMarble = GetOtherAliveMarble();

        var canShotMarble = new List<ShotPlanDetail>();
        for (int i = 0; i < canCtrlMarble.Count; i++)
        {
            PlayerMarbleInfo playerMarble = SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.
                GetFromGameUnitInfoDic(canCtrlMarble[i]) as PlayerMarbleInfo;
            canShotMarble.AddRange(CanShotMarble(playerMarble, otherAliveMarble));
        }

        ShotPlanDetail shotDetail = null;
        for (int i = 0; i < canShotMarble.Count;i++)
        {
            if (shotDetail == null)
            {
                shotDetail = canShotMarble[i];
            }
            else
            {
                if (shotDetail.dis > canShotMarble[i].dis)
                {
                    shotDetail = canShotMarble[i];
                }
            }
        }

        if (shotDetail != null)
        {
            var index = selfPlayer.GetMarbleIndexById(shotDetail.ctrlMarbleId);

            var behavior = new AIDoBehavior(index, shotDetail.forceDir, shotDetail.forceRate);
            return behavior;
        }
        return null;
    }

    /// <summary>
    /// For each target, aims at a random point offset sideways from its centre. The plus side is
    /// tried first, then the mirrored minus side with the same random scale. A plan is kept only if
    /// the corridor is clear and at least one cast actually touches the target.
    /// </summary>
    private List<ShotPlanDetail> CanShotMarble (PlayerMarbleInfo ctrlMarble, List<int> otherMarbles)
    {
        var planDetails = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; i++)
        {
            var isFind = false;

            var otherMarble = SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            var ignoreUnits = new List<int>() { ctrlMarble.uniqueId, otherMarble.uniqueId };

            // Perpendicular offset of length 2r, or r + 0.204 when the radius is below 0.204,
            // where r is the target's radius.
            var sidePoint = GetUnitCanShotSidePoint(ctrlMarble.componentTransform.CurrPos, otherMarble.componentTransform.CurrPos, otherMarble.componentTransform.MyRadius);
            // A scale of 0 aims dead centre and 1 aims at the full offset. For example, a 0.6
            // offset at rate 0.5 aims 0.3 off-centre.
            var rate = UnityEngine.Random.Range(0f, 1f);
            var tarPoint = otherMarble.componentTransform.CurrPos + sidePoint * rate;
            // Uses the overload with an int argument, which also requires the target's id among
            // the hit units so that the shot does not miss it.
            var isBlock = IsBlockInWay(ctrlMarble.componentTransform.CurrPos, tarPoint, ignoreUnits, otherMarble.uniqueId);
            if (!isBlock)
            {
                isFind = true;
            }

			if (!isFind)
            {
                // Same rate on the opposite side, giving a mirror image of the first aim point.
                tarPoint = otherMarble.componentTransform.CurrPos - sidePoint * rate;
                isBlock = IsBlockInWay(ctrlMarble.componentTransform.CurrPos, tarPoint, ignoreUnits, otherMarble.uniqueId);
                if (!isBlock)
                {
                    isFind = true;
                }
            }

            if (isFind)
            {
                var detail = new ShotPlanDetail();
                detail.ctrlMarbleId = ctrlMarble.uniqueId;
                detail.tarUnitId = otherMarble.uniqueId;
                detail.dis =  MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, tarPoint);
                // Angle in degrees between the centre line and the offset aim line, which grows
                // with the sideways offset.
                detail.shotAngle = Vector3.Angle(otherMarble.componentTransform.CurrPos - ctrlMarble.componentTransform.CurrPos, 
                    tarPoint - ctrlMarble.componentTransform.CurrPos);

                detail.forceDir = (tarPoint - ctrlMarble.componentTransform.CurrPos).normalized;
                detail.forceRate = 1f;

                detail.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                detail.linePoints.Add(tarPoint);
                planDetails.Add(detail);
            }
        }
        return planDetails;
    }

    /// <summary>
    /// Unit vectors every 10 degrees counter-clockwise from +x.
    /// </summary>
    private List<Vector3> GetTotalShotDir ()
    {
        var result = new List<Vector3>();
        // The inclusive bound gives 37 entries. Both 0 and 360 degrees produce about (1,0), so
        // that direction is twice as likely in random picks.
        for (int i = 0; i <= 360; i = i + 10)
        {
            float x = Mathf.Cos(i * Mathf.Deg2Rad);
            float y = Mathf.Sin(i * Mathf.Deg2Rad);
            result.Add(new Vector3(x,y,0));
        }
        return result;
    }

    /// <summary>
    /// Collects sweep plans from every selectable marble and picks one uniformly at random, not the
    /// nearest.
    /// </summary>
    private AIDoBehavior Behavior_ShotRandom ()
    {
        var canCtrlMarble = GetCanCtrlMarble();
        var canShotMarble = new List<ShotPlanDetail>();
        for (int i = 0; i < canCtrlMarble.Count; i++)
        {
            var playerMarble = SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.
                GetFromGameUnitInfoDic(canCtrlMarble[i]) as PlayerMarbleInfo;
            canShotMarble.AddRange(CanShotRandom(playerMarble));
        }

        ShotPlanDetail shotDetail = null;
        // Integer Random.Range excludes Count, so the index stays in range whenever the list is
        // non-empty.
        if (shotDetail == null && canShotMarble.Count > 0)
        {
            var rand = UnityEngine.Random.Range(0, canShotMarble.Count);
            shotDetail = canShotMarble[rand];
        }

        if (shotDetail != null)
        {
            var index = selfPlayer.GetMarbleIndexById(shotDetail.ctrlMarbleId);
            var behavior = new AIDoBehavior(index, shotDetail.forceDir, shotDetail.forceRate);
            return behavior;
        }

        return null;
    }

    /// <summary>
    /// Casts a length-6 corridor along each direction in the table from the shooter. It finds the
    /// nearest unit touched, blocking or not, and keeps the direction unless that unit is our own
    /// marble or an enterable hole prop.
    /// </summary>
    private List<ShotPlanDetail> CanShotRandom (PlayerMarbleInfo ctrlMarble)
    {
        var planDetails = new List<ShotPlanDetail>();
        var blockUnits = new List<int>();
        var ignoreUnits = new List<int>() { ctrlMarble.uniqueId };
        int firstBlockUnit = -1;

        for (int i = 0; i < totalShotDir.Count; i++)
        {
            blockUnits.Clear();
            // The boolean result is ignored. Only the ids that the three casts touched are used,
            // and they include ignored and non-blocking units.
            IsBlockInWay(ctrlMarble.componentTransform.CurrPos, ctrlMarble.componentTransform.CurrPos + totalShotDir[i] * 6f, ignoreUnits, blockUnits);
            // Removes the shooter itself, which the casts always touch because they start inside
            // it.
            for (int j = 0; j < ignoreUnits.Count; j++)
            {
                blockUnits.Remove(ignoreUnits[j]);
            }

            if (blockUnits.Count > 0)
            {
                // Nearest by centre distance from the shooter, not by position along the ray. It
                // returns -1 only if none of the ids has unit info.
                firstBlockUnit = GetFirstBlockUnit(ctrlMarble.componentTransform.CurrPos, blockUnits);
                if (firstBlockUnit != -1)
                {
                    // This is non-null, because GetFirstBlockUnit returns only ids whose info it
                    // found.
                    var firstBlockGameUnit = SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(firstBlockUnit);
                    //打到己方弹珠
                    if (firstBlockGameUnit.unitType == GameUnitType.PlayerMarble && 
                        selfPlayer.IsMyMarble(firstBlockGameUnit.uniqueId))
                    {
                        continue;
                    }

                    //打到可入洞道具
                    if (firstBlockGameUnit.unitType == GameUnitType.Prop && 
                        (firstBlockGameUnit as PropInfo).IsHole && (firstBlockGameUnit as PropInfo).CanEnterHole)
                    {
                        continue;
                    }

                    var detail = new ShotPlanDetail();
                    detail.ctrlMarbleId = ctrlMarble.uniqueId;
                    detail.tarUnitId = firstBlockUnit;
                    detail.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, firstBlockGameUnit.componentTransform.CurrPos);
                    detail.shotAngle = 0f;
                    detail.forceDir = totalShotDir[i];
                    detail.forceRate = 1f;
                    planDetails.Add(detail);
                }
            }
        }

        return planDetails;
    }

    /// <summary>
    /// Last resort: a random selectable marble, a random table direction and a random partial
    /// force.
    /// </summary>
    private AIDoBehavior Behavior_ShotDefault ()
    {
        var canCtrlMarble = GetCanCtrlMarble();
        var randCtrlMarble = canCtrlMarble[UnityEngine.Random.Range(0, canCtrlMarble.Count)];
        var ctrlMarbleIndex = selfPlayer.GetMarbleIndexById(randCtrlMarble);

        var finalDir = totalShotDir[UnityEngine.Random.Range(0, totalShotDir.Count)];
        // The float Range includes both ends, so the rate lies between 0.15 and 0.8 of maximum
        // force.
        var forceRate = UnityEngine.Random.Range(0.15f, 0.8f);

        return new AIDoBehavior(ctrlMarbleIndex, finalDir, forceRate);
    }

    /// <summary>
    /// Returns unique ids, not indices, of our marbles that CanSelect allows. The list order
    /// follows TotalMarbles.
    /// </summary>
    private List<int> GetCanCtrlMarble ()
    {
        var result = new List<int>();
        for (int i = 0; i < selfPlayer.TotalMarbles.Count; i++)
        {
            if (selfPlayer.CanSelect(i))
            {
                result.Add(selfPlayer.TotalMarbles[i].uniqueId);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns unique ids of the opponent's marbles that are still alive, in TotalMarbles order.
    /// </summary>
    private List<int> GetOtherAliveMarble ()
    {
        var result = new List<int>();
        for (int i = 0; i < otherPlayer.TotalMarbles.Count; i++)
        {
            if (otherPlayer.GetMarbleIsAliveByIndex(i))
            {
                result.Add(otherPlayer.TotalMarbles[i].uniqueId);
            }
        }
        return result;
    }

    /// <summary>
    /// Checks a corridor as three parallel linecasts: the centre line and two lines offset by
    /// ±0.204 perpendicular to it. Any one cast reporting a blocker makes the path blocked. This
    /// overload also gathers every touched unit id into blockUnits, without duplicates, across all
    /// three casts.
    /// </summary>
    private bool IsBlockInWay (Vector3 originPoint, Vector3 tarPoint, List<int> ignoreUnit, List<int> blockUnits)
    {
        var sidePoint = GetMarbleSidePoint(originPoint, tarPoint);
        var sidePoint1 = originPoint + sidePoint;
        var sidePoint2 = originPoint - sidePoint;
        var sidePoint3 = tarPoint + sidePoint;
        var sidePoint4 = tarPoint - sidePoint;

        var isBlock1 = IsBlockInLine(sidePoint1, sidePoint3, ignoreUnit, blockUnits);
        var isBlock2 = IsBlockInLine(originPoint, tarPoint, ignoreUnit, blockUnits);
        var isBlock3 = IsBlockInLine(sidePoint2, sidePoint4, ignoreUnit, blockUnits);

        if (!isBlock1 && !isBlock3 && !isBlock2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Same three-line corridor test without collecting hit ids.
    /// </summary>
    private bool IsBlockInWay(Vector3 originPoint, Vector3 tarPoint, List<int> ignoreUnit)
    {
        var sidePoint = GetMarbleSidePoint(originPoint, tarPoint);
        var sidePoint1 = originPoint + sidePoint;
        var sidePoint2 = originPoint - sidePoint;
        var sidePoint3 = tarPoint + sidePoint;
        var sidePoint4 = tarPoint - sidePoint;

        var isBlock1 = IsBlockInLine(sidePoint1, sidePoint3, ignoreUnit);
        var isBlock2 = IsBlockInLine(originPoint, tarPoint, ignoreUnit);
        var isBlock3 = IsBlockInLine(sidePoint2, sidePoint4, ignoreUnit);

        if (!isBlock1 && !isBlock3 && !isBlock2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Blocked unless all three casts are clear and at least one of them touched mustHaveUnit. The
    /// target can sit in ignoreUnit, so it does not block yet still counts as reached.
    /// </summary>
    private bool IsBlockInWay(Vector3 originPoint, Vector3 tarPoint, List<int> ignoreUnit, int mustHaveUnit)
    {
        var sidePoint = GetMarbleSidePoint(originPoint, tarPoint);
        var sidePoint1 = originPoint + sidePoint;
        var sidePoint2 = originPoint - sidePoint;
        var sidePoint3 = tarPoint + sidePoint;
        var sidePoint4 = tarPoint - sidePoint;

        var findHavItem = false;

        var blockUnitIds = new List<int>();

        var isBlock1 = IsBlockInLine(sidePoint1, sidePoint3, ignoreUnit, blockUnitIds);
        var isBlock2 = IsBlockInLine(originPoint, tarPoint, ignoreUnit, blockUnitIds);
        var isBlock3 = IsBlockInLine(sidePoint2, sidePoint4, ignoreUnit, blockUnitIds);
        
        // This is filled by all three casts together, so a graze by a single side cast is enough
        // to count as a hit.
        if (blockUnitIds.Contains(mustHaveUnit))
        {
            findHavItem = true;
        }

        if (findHavItem && !isBlock1 && !isBlock3 && !isBlock2)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Reports whether any non-ignored unit on the four scanned layers blocks the line. Colliders
    /// without a GameUnitCtrl are skipped. It does not stop at the first blocker, so blockUnits
    /// receives every unit hit.
    /// </summary>
    private bool IsBlockInLine(Vector3 originPoint, Vector3 tarPoint, List<int> ignoreUnit, List<int> blockUnits)
    {
        var isBlock = false;

        var hitInfos = Physics2D.LinecastAll(originPoint, tarPoint, LayerMask.GetMask("Obstacle", "Marble", "Prop", "MapPart"));

        for (int i = 0; i < hitInfos.Length; i++)
        {
            if (hitInfos[i].collider != null)
            {
                GameUnitCtrl gameUnit = hitInfos[i].collider.gameObject.GetComponent<GameUnitCtrl>();
                if (gameUnit == null)
                {
                    continue;
                }
                // The id is recorded before the ignore check, so ignored units still appear in
                // blockUnits.
                if (!blockUnits.Contains(gameUnit.unitInfo.uniqueId))
                {
                    blockUnits.Add(gameUnit.unitInfo.uniqueId);
                }

                if (ignoreUnit.Contains(gameUnit.unitInfo.uniqueId))
                {
                    continue;
                }
                else
                {
                    if (IsGameUnitBlock(gameUnit.unitInfo))
                    {
                        isBlock = true;
                    }
                }
            }
        }

        return isBlock;
    }

    /// <summary>
    /// Same as the collecting overload, minus the id recording.
    /// </summary>
    private bool IsBlockInLine(Vector3 originPoint, Vector3 tarPoint, List<int> ignoreUnit)
    {
        var isBlock = false;

        var hitInfos = Physics2D.LinecastAll(originPoint, tarPoint, LayerMask.GetMask("Obstacle", "Marble", "Prop", "MapPart"));

        for (int i = 0; i < hitInfos.Length; i++)
        {
            if (hitInfos[i].collider != null)
            {
                GameUnitCtrl gameUnit = hitInfos[i].collider.gameObject.GetComponent<GameUnitCtrl>();
                if (gameUnit == null)
                {
                    continue;
                }

                if (ignoreUnit.Contains(gameUnit.unitInfo.uniqueId))
                {
                    continue;
                }
                else
                {
                    if (IsGameUnitBlock(gameUnit.unitInfo))
                    {
                        isBlock = true;
                    }
                }
            }
        }

        return isBlock;
    }

    /// <summary>
    /// Decides whether a unit stops a planned shot. Obstacles and player marbles always block. Map
    /// parts block only when IsHoleSide is set. Props are decided by their effects. Any other unit
    /// type never blocks.
    /// </summary>
    private bool IsGameUnitBlock(GameUnitInfo info)
    {
        var unitType = info.unitType;
        switch (unitType)
        {
            case GameUnitType.Obstacle:
                return true;

            case GameUnitType.Prop:
                {
                    var prop = info as PropInfo;
                    // Effects are checked in order, and the first known effect of a deciding type
                    // wins. For example, a prop whose first configured effect is BuildingBounce
                    // does not block, even if it also has BuildingBlock.
                    for (int i = 0; i < prop.staticData.effects.Count; i++)
                    {
                        if (ConfigDataBase<CFG_PropEffect>.Contains(prop.staticData.effects[i]))
                        {
                            var temp = ConfigDataBase<CFG_PropEffect>.Get(prop.staticData.effects[i]);
                            switch (temp.effectType)
                            {
                                case (int)PropEffectType.BuildingBlock: return true;
                                case (int)PropEffectType.BuildingBounce: return false;
                                case (int)PropEffectType.BuildingHole: return false;
                            }
                        }
                    }
                    // A prop with no configured deciding effect blocks.
                    return true;
                }

            case GameUnitType.PlayerMarble:
                return true;

            case GameUnitType.MapPart:
                return (info as MapPartInfo).IsHoleSide;
        }

        return false;
    }

    /// <summary>
    /// Returns the id with the smallest XY distance from the origin, or -1. Ties keep the earlier
    /// id, and units at 1000 or more are never chosen.
    /// </summary>
    private int GetFirstBlockUnit(Vector3 orgin, List<int> blockUnits)
    {
        var result = -1;
        var dis = 1000f;

        GameUnitInfo gameInfo = null;
        for (int i = 0; i < blockUnits.Count; i++)
        {
            gameInfo = SingletonInstance<PreviewPlayModel>.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(blockUnits[i]);
            if (gameInfo != null)
            {
                var tempDis = MathTool.GetDistanceIgnoreZ(orgin, gameInfo.componentTransform.CurrPos);
                if (tempDis < dis)
                {
                    result = blockUnits[i];
                    dis = tempDis;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns a perpendicular to tar - origin of length 0.204. For example, origin (0,0) and tar
    /// (0,5) give an angle of 90 to the left, so the result is (0.204, 0). For tar (3,0) the angle
    /// is 180, giving (0, -0.204). The side flips between the upper and lower cases, which does not
    /// matter because callers use both ± offsets.
    /// </summary>
    private Vector3 GetMarbleSidePoint (Vector3 origin, Vector3 tar)
    {
        var angle = 0f;
        if (tar.y >= origin.y)
        {
            angle = Vector3.Angle((tar - origin), Vector3.left);
        }
        else
        {
            angle = Vector3.Angle((tar - origin), Vector3.right);
        }
        // x is sin and y is cos of the angle to the horizontal, which rotates the direction by 90
        // degrees.
        var x = Mathf.Sin(angle*Mathf.Deg2Rad)*0.204f;
        var y = Mathf.Cos(angle*Mathf.Deg2Rad)*0.204f;
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// Same perpendicular construction as GetMarbleSidePoint, but the length depends on the
    /// target's radius.
    /// </summary>
    private Vector3 GetUnitCanShotSidePoint (Vector3 origin, Vector3 tar, float radius)
    {
        var angle = 0f;
        // The length is r + max(r, 0.204). For example, r = 0.3 gives 0.6, and r = 0.1 gives
        // 0.304.
        var len = radius + radius;
        if ( radius < 0.204f)
        {
            len = radius + 0.204f;
        }

        if (tar.y >= origin.y)
        {
            angle = Vector3.Angle((tar - origin), Vector3.left);
        }
        else
        {
            angle = Vector3.Angle((tar - origin), Vector3.right);
        }

        var x = Mathf.Sin(angle * Mathf.Deg2Rad) * len;
        var y = Mathf.Cos(angle * Mathf.Deg2Rad) * len;
        return new Vector3(x, y, 0);
    }
}
