/*
 * Chooses and plays the computer player's shot in a marble game. GetAIBehavior tries a fixed chain
 * of Behavior_ methods, and each returns an AIDoBehavior (marble index, direction, force rate) or
 * null so the next one is tried. The Can... helpers turn Physics2D linecasts into ShotPlanDetail
 * candidates (distance, deflection angle, direction, force), and each Behavior_ method keeps one
 * candidate ranked by kill priority, angle or distance. DoAI starts the SimulateBehavior
 * coroutine, which waits, calls GetAIBehavior, animates the aiming arrow and then pushes the
 * marble through GamePlayCtrl. Every geometric query reads live unit positions from GamePlayModel,
 * so a result holds only for the board at the moment GetAIBehavior runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the two sides of one match: selfPlayer is the side the AI moves and otherPlayer the side
/// it aims at. Shot directions and level tuning are fixed at construction, while board state is
/// read fresh on each decision.
/// </summary>
public class PVEPlayAI
{
    /// <summary>
    /// Loaded only when the match is a RegionLevel and stays null otherwise; it is read only to
    /// find normalLevelData.
    /// </summary>
    private CFG_RegionLevels levelData;
    /// <summary>
    /// Main-line config whose NPCAddition2 and NPCAddition3 thresholds gate the extra hole shots in
    /// GetAIBehavior. It is set only for RegionLevel, which is also the only branch that reads it.
    /// </summary>
    private CFG_MainLine normalLevelData;
    #region cache

    /// <summary>
    /// The AI's own side. Plans store marble unique ids, which are turned back into this player's
    /// marble index when an AIDoBehavior is built.
    /// </summary>
    private PlayComponent_PlayerInfo selfPlayer;
    /// <summary>
    /// The opposing side, whose alive marbles are the targets of every two-ball shot and the source
    /// of threats in GetWillBeShotMarble.
    /// </summary>
    private PlayComponent_PlayerInfo otherPlayer;
    /// <summary>
    /// The running SimulateBehavior enumerator. It is kept so StopAI can stop that same instance,
    /// and it is set back to null when the coroutine reaches its end.
    /// </summary>
    private IEnumerator aiAction;
    /// <summary>
    /// Shot direction copied from the chosen behaviour after the aiming animation. PlayerPushMarble
    /// uses this value, not the flipped direction shown on the arrow.
    /// </summary>
    private Vector3 finalForceDir;

    /// <summary>
    /// Both properties look up GamePlayCenter on every access instead of caching it, so they always
    /// follow whichever model and controller are current.
    /// </summary>
    private GamePlayModelBase GamePlayModel => SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel;
    private GamePlayCtrlBase GamePlayCtrl => SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl;

    #endregion cache

    #region setting      

    /// <summary>
    /// Upper bound on a plan's total travel. Every Can... helper drops a candidate whose distance
    /// (cue path, plus the target's path for two-ball shots) is 12 or more.
    /// </summary>
    private float limitAICtrlDis = 12f;
    /// <summary>
    /// Filled in the constructor from GetTotalShotDir. CanShotRandom walks it in order as its list
    /// of escape directions, and Behavior_ShotDefault picks one entry at random.
    /// </summary>
    private List<Vector3> totalShotDir = new List<Vector3>();
    /// <summary>
    /// GetForceRateByDis multiplies its banded rate by this value and divides by the marble's top
    /// speed; for example, rate 1 with top speed 40 gives 1 × 20 / 40 = 0.5.
    /// </summary>
    private float standardAIForce = 20f; //ai标准力度 弹起划到最大力度

    /// <summary>
    /// Passed as the screen position when the aiming UI is first shown.
    /// </summary>
    private Vector2 outOfScreen = new Vector2(-2000, -2000);
    /// <summary>
    /// Sentinel meaning "no point found". Every geometric helper starts from it, and callers
    /// compare with != to decide whether a shot exists.
    /// </summary>
    private Vector3 noTarPoint = new Vector3(-2000, -2000, 0);
    /// <summary>
    /// Range in degrees of the sideways wobble in the fake aiming animations. AIBehavior_1 and
    /// AIBehavior_2 swing the arrow by a random 5 to 15 to one side and then to the other.
    /// </summary>
    private float angleBegin = 5;
    private float angleEnd = 15;

    #endregion setting

    //  inner class
    public class LinecastUnitResult
    {
        /// <summary>
        /// Start point of the cast. CheckPointCanEnter uses it to know which way the line travelled
        /// through the target.
        /// </summary>
        public Vector3 originPos;
        /// <summary>
        /// Set once the linecast passes the unit whose id was requested.
        /// </summary>
        public bool isGetTar;
        /// <summary>
        /// Set only when needNext was requested and a further blocking unit lies after the target.
        /// It tells callers that the last entry of hits/units is that next unit and not the target.
        /// </summary>
        public bool isGetNext;

        /// <summary>
        /// hits and units are appended in pairs, so the same index in both refers to one collider.
        /// Only blocking units and the target are recorded.
        /// </summary>
        public List<RaycastHit2D> hits = new List<RaycastHit2D>();
        public List<GameUnitCtrl> units = new List<GameUnitCtrl>();

        public LinecastUnitResult(Vector3 originPos)
        {
            this.originPos = originPos;
        }
    }

    /// <summary>
    /// Result of CheckMarbleCanEnter. isGetTar says at least one of the three side-by-side lines
    /// reached the area, and tarPoint is the end point to aim at, or noTarPoint.
    /// </summary>
    public class CheckCanEnterResult
    {
        public bool isGetTar;
        public Vector3 tarPoint;
    }

    /// <summary>
    /// Same shape as CheckCanEnterResult, but tarPoint is the point on the unit's edge where the
    /// line first touches it.
    /// </summary>
    public class CheckCanHitResult
    {
        public bool isGetTar;
        public Vector3 tarPoint;
    }

    /// <summary>
    /// hitPos is where the AI marble must strike the target, and toEnterPos is the point the target
    /// should then reach inside the area. hitPos is noTarPoint on failure.
    /// </summary>
    public class CanHitMarbleToEnterAreaResult
    {
        public Vector3 hitPos;
        public Vector3 toEnterPos;
    }

    /// <summary>
    /// Like CanHitMarbleToEnterAreaResult, with toHitPos being the point on the goal unit that the
    /// struck marble should reach.
    /// </summary>
    public class CanHitMarbleToHitUnitResult
    {
        public Vector3 hitPos;
        public Vector3 toHitPos;
    }

    /// <summary>
    /// Must run before DoAI or GetAIBehavior. In a RegionLevel, the current RegionLevelId must
    /// resolve in CFG_RegionLevels, because its level field is used straight away to load
    /// CFG_MainLine.
    /// </summary>
    public PVEPlayAI(PlayComponent_PlayerInfo player, PlayComponent_PlayerInfo other)
    {
        selfPlayer = player;
        otherPlayer = other;
        totalShotDir = GetTotalShotDir();
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType==GamePlayType.RegionLevel)
        {
            levelData =
            SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(SingletonInstance<GamePlayCenter>.GetInstance()
                .RegionLevelId);
            normalLevelData=SuperConfig.ConfigDataBase<CFG_MainLine>.Get(levelData.level);
        }
    }

    /// <summary>
    /// Starts a fresh decide-and-shoot coroutine on each call. aiAction always refers to the most
    /// recently started run, which is the one StopAI stops.
    /// </summary>
    public void DoAI()
    {
        aiAction = SimulateBehavior();
        SingletonMono<IEManager>.Instance.StartIE(aiAction);
    }

    /// <summary>
    /// Stops the latest run if it is still active. SimulateBehavior clears aiAction when it
    /// finishes, so a call after that does nothing.
    /// </summary>
    public void StopAI()
    {
        if (aiAction != null)
        {
            SingletonMono<IEManager>.Instance.StopIE(aiAction);
        }
    }

    /// <summary>
    /// 选择行为
    /// </summary>
    /// <returns></returns>
    public AIDoBehavior GetAIBehavior()
    {
        // Builds the decision as a priority chain: every later step runs only while behavior is
        // still null, so the first non-null result wins and no later step is evaluated.
        AIDoBehavior behavior = null;
        // Guide handling is consulted before any board analysis; a non-null result here skips the
        // whole search below.
        behavior = GetGuideBehavior();
        // An exception anywhere in the chain is caught below. Control then falls through to
        // Behavior_ShotDefault, so a decision is still produced for the turn.
        try
        {
            if (behavior == null)
            {
                // With no enterable hole on the board, the first attempt is to knock an opponent
                // into an obstacle that sits in a non-enterable hole.
                if (GetHole(1).Count == 0)
                {
                    //没有安全洞了
                    behavior = Behavior_HitTarToHoleObstacle(); //直接撞洞冲洞
                }
            }
            //如果由奖励配置或者关卡配置 还有狙击行为
            if (behavior == null)
            {
                // In the level editor the AI tries hitType 0: every selectable own marble against
                // every alive opponent.
                if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType== GamePlayType.LevelEditor)
                {
                    behavior = Behavior_HitTarToHole(0);
                }
                else
                {
                    if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType==GamePlayType.RegionLevel)
                    {
                        // The alive-count difference gates extra hole shots. For example, 5 own
                        // marbles against 4 opposing gives 1, so a civilian shot is tried when
                        // NPCAddition3 ≥ 1 and a killer shot when NPCAddition2 ≥ 1.
                        if (selfPlayer.GetAliveMarbles().Count-otherPlayer.GetAliveMarbles().Count<=normalLevelData.NPCAddition3)
                        {
                            behavior=Behavior_HitTarToHole(1);
                        }

                        if (selfPlayer.GetAliveMarbles().Count-otherPlayer.GetAliveMarbles().Count<=normalLevelData.NPCAddition2)
                        {
                            // A killer shot found here replaces any civilian shot from the step
                            // above. When none is found, the civilian result is kept.
                            AIDoBehavior tempBehavior=Behavior_HitTarToHole(2);
                            if (tempBehavior!=null)
                            {
                                behavior=tempBehavior;
                            }
                        }
                    }
                    
                }
            }
            if (behavior == null)
            {
                //'正确的一步' 击杀是第一步 
                //如果击杀点数同样，那可以以角色概率出击
                int selfKilllerCount = GetKillerCount(selfPlayer);
                int otherKillerCount = GetKillerCount(otherPlayer);
                // Compares alive killer marbles on each side. With fewer or equal killers the AI
                // always tries to move a civilian into a killer area; with exactly one more, only
                // on the random check; with two or more, this step is skipped.
                if ((selfKilllerCount - otherKillerCount) < 1)
                {
                    behavior = Behavior_EnterToKillerArea();
                }

                if ((selfKilllerCount - otherKillerCount) == 1)
                {
                    // The int Random.Range excludes 100, so the values 0 to 50 pass: 51 of the 100
                    // outcomes.
                    if (Random.Range(0, 100) <= 50)
                    {
                        behavior = Behavior_EnterToKillerArea();
                    }
                }
            }

            if (behavior == null)
            {
                // Next come own killers knocking an opponent into a direction area, then own
                // killers pushing an opponent into the first map part of an enterable hole.
                behavior = Behavior_HitTarToDirArea(2);
            }

            if (behavior == null)
            {
                behavior = Behavior_HitTarCloseHole(2);
            }

            //  方便主播
            if (behavior == null)
            {
                // Obstacle steps follow in order: knock an opponent into an obstacle inside a
                // non-enterable killer area, hit such an obstacle directly, then the same two for
                // non-enterable holes.
                behavior = Behavior_HitTarTokillerAreaObstacle();
            }

            if (behavior == null)
            {
                behavior = Behavior_HitKillerAreaObstacle();
            }

            if (behavior == null)
            {
                behavior = Behavior_HitTarToHoleObstacle();
            }

            if (behavior == null)
            {
                behavior = Behavior_HitHoleObstacle();
            }

            if (behavior == null)
            {
                // Int range 0 to 99 with <= 30 passes 31 of 100 outcomes. Type 3 pairs own
                // civilians with the opponent killers that can move next round.
                if (Random.Range(0, 100) <= 30)
                {
                    behavior = Behavior_HitTarToHole(3); //击打一切 多走一步
                }
            }
            
            if (behavior == null)
            {
                // Retried here without the killer-count condition used earlier, so it can now run
                // even when the AI leads in killers.
                behavior = Behavior_EnterToKillerArea();
            }

            if (behavior == null)
            {
                // Lower-value fallbacks follow: civilians into direction areas, threatened own
                // marbles into a safe area, a plain hit on any opponent, and finally a direction
                // that IsDangerousWay clears.
                behavior = Behavior_HitTarToDirArea(1);
            }

            if (behavior == null)
            {
                behavior = Behavior_EnterSafeArea();
            }
            
            if (behavior == null) //如果可以直接击杀就击杀
            {
                behavior = Behavior_HitTar();
            }

            if (behavior == null)
            {
                behavior = Behavior_ShotRandom();
            }
        }
        catch (System.Exception e)
        {
            // Only the message is logged, and the stack trace is dropped.
            Debug.LogError(e.Message);
        }

        if (behavior == null)
        {
            // Last resort, also reached after an exception: a random selectable marble, a random
            // direction from totalShotDir and a random rate from 0.15 to 0.8. It needs at least
            // one selectable marble.
            behavior = Behavior_ShotDefault();
        }

        return behavior;
    }

    /// <summary>
    /// Moves one own civilian straight into any killer area. Marbles are tried in order, and the
    /// search stops at the first with a plan. CanEnterKillerArea yields at most one plan per
    /// marble, so the distance comparison below has at most one candidate. Returns null when no
    /// killer area exists or no civilian can reach one.
    /// </summary>
    private AIDoBehavior Behavior_EnterToKillerArea()
    {
        //  击杀区域
        List<PropInfo> killerArea = GetKillerArea(0);
        if (killerArea.Count == 0)
        {
            return null;
        }

        //  AI可控球
        List<int> aiCanCtrl = GetSelfCanCtrlMarble(1);
        //  下一步的指引
        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;
            nextGuideDetail.AddRange(CanEnterKillerArea(ctrlMarble, killerArea));
            if (nextGuideDetail.Count > 0)
            {
                break;
            }
        }

        //  最近距离的那步
        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
            else if (closestGuideDetail.dis > nextGuideDetail[i].dis)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }
        CustomDebug.LogWarning($"Enter To Killer Area__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        // Plans carry unique ids, but AIDoBehavior needs the player's marble index, which
        // GetMarbleIndexById maps back.
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// Returns, as a one-item list, the first killer area in list order that CanMarbleEnterArea can
    /// reach within limitAICtrlDis; otherwise an empty list. shotAngle is the angle between aiming
    /// at the area's centre and aiming at the chosen end point. Force comes from
    /// GetArriveForceRateByDis, so the marble is meant to stop near that point.
    /// </summary>
    private List<ShotPlanDetail> CanEnterKillerArea(PlayerMarbleInfo ctrlMarble, List<PropInfo> killerAreas)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        Vector3 endPos = noTarPoint;

        for (int i = 0; i < killerAreas.Count; ++i)
        {
            endPos = CanMarbleEnterArea(ctrlMarble, killerAreas[i]);
            if (endPos != noTarPoint)
            {
                ShotPlanDetail item = new ShotPlanDetail();
                item.ctrlMarbleId = ctrlMarble.uniqueId;
                item.tarUnitId = killerAreas[i].uniqueId;
                // Distance from the marble to the end point inside the area, e.g. 5 units, which
                // is under the 12 limit and accepted.
                item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, endPos);
                if (item.dis < limitAICtrlDis)
                {
                    item.shotAngle = Vector3.Angle(killerAreas[i].componentTransform.CurrPos - ctrlMarble.componentTransform.CurrPos, endPos - ctrlMarble.componentTransform.CurrPos);
                    item.forceDir = (endPos - ctrlMarble.componentTransform.CurrPos).normalized;
                    item.forceRate = GetArriveForceRateByDis(item.dis, ctrlMarble);
                    item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                    item.linePoints.Add(endPos);
                    detail.Add(item);
                    return detail;
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// Counts a player's alive marbles whose state is killer. Dead indices are skipped before the
    /// unit lookup.
    /// </summary>
    private int GetKillerCount(PlayComponent_PlayerInfo player)
    {
        int count = 0;
        for (int i = 0; i < player.TotalMarbles.Count; ++i)
        {
            if (!player.GetMarbleIsAliveByIndex(i))
                continue;
            if ((GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(player.TotalMarbles[i].uniqueId) as
                    PlayerMarbleInfo).componentMarbleState.IsKiller)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 击球直击球洞的策略
    /// hitType 0.全弹珠 1.平民 2.刽子手 3.全部击打
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_HitTarToHole(int hitType = 0)
    {
        //  可击球洞
        List<PropInfo> holes = GetHole(1);
        // Only enterable holes (GetHole(1)) can be aims, so without one no plan can exist.
        if (holes.Count == 0)
        {
            return null;
        }

        List<int> aiCanCtrl;
        List<int> otherCanHit;
        switch (hitType)
        {
            case 0:
                aiCanCtrl = GetSelfCanCtrlMarble();
                otherCanHit = GetOtherAliveMarble();
                break;
            case 1:
                aiCanCtrl = GetSelfCanCtrlMarble(1);
                otherCanHit = GetOtherAliveMarble();
                break;
            case 2:
                aiCanCtrl = GetSelfCanCtrlMarble(2);
                otherCanHit = GetOtherAliveMarble();
                break;
            // Type 3 pairs own civilians with opponent killers that the opponent can move next
            // round.
            case 3:
                aiCanCtrl = GetSelfCanCtrlMarble(1);
                otherCanHit = GetOtherAliveMarble(3);
                break;
            // Any other type yields two empty lists, and the method returns null.
            default:
                aiCanCtrl = new List<int>();
                otherCanHit = new List<int>();
                break;
        }

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;

        // Unlike the enter behaviours, every own marble is examined and all plans are kept before
        // choosing.
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextGuideDetail.AddRange(CanHitTarToHole(ctrlMarble, otherCanHit, holes));
        }



        //  最优击打策略
        int maxPriority = 0;
        int tarPriority = 0;
        // Keeps the plan with the highest GetKillPriority; among equal priority the smaller
        // deflection angle wins, and on an exact tie the earlier plan stays. Example: plans
        // (priority 2, 40°), (3, 60°), (3, 20°) end with the last one. maxPriority starts at 0,
        // below every score (1 to 4), and the first plan seeds it.
        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            tarPriority = GetKillPriority(nextGuideDetail[i].ctrlMarbleId, nextGuideDetail[i].tarUnitId);
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
                maxPriority = tarPriority;
            }
            else if (tarPriority == maxPriority)
            {
                if (closestGuideDetail.shotAngle > nextGuideDetail[i].shotAngle)
                {
                    closestGuideDetail = nextGuideDetail[i];
                }

                maxPriority = tarPriority;
            }
            else if (tarPriority > maxPriority)
            {
                closestGuideDetail = nextGuideDetail[i];
                maxPriority = tarPriority;
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }
        CustomDebug.LogWarning($"Hit Tar To Hole {hitType}__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// Builds every two-ball plan for one cue marble. For each listed opponent and each hole,
    /// CanHitMarbleToHitUnit looks for a line that carries the opponent into the hole, with the
    /// hole's map parts ignored as blockers. Unlike most Can... helpers, it does not stop at the
    /// first success. GetWillBeShotMarble also calls it with the roles swapped.
    /// </summary>
    private List<ShotPlanDetail> CanHitTarToHole(PlayerMarbleInfo ctrlMarble, List<int> otherMarbles,
        List<PropInfo> holes)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        List<int> tarMapPart = new List<int>();

        for (int i = 0; i < otherMarbles.Count; ++i)
        {
            var otherMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            if (otherMarble == null)
            {
                continue;
            }

            for (int j = 0; j < holes.Count; ++j)
            {
                // CanHitMarbleToHitUnit appends the target marble's id to the ignore list it
                // receives, so the list is rebuilt from the hole's map parts before every call.
                tarMapPart.Clear();
                tarMapPart.AddRange(holes[j].inAreaMapPart);
                var checkHitInfo = CanHitMarbleToHitUnit(ctrlMarble, otherMarble, holes[j], tarMapPart);

                if (checkHitInfo.hitPos != noTarPoint)
                {
                    ShotPlanDetail item = new ShotPlanDetail();
                    item.ctrlMarbleId = ctrlMarble.uniqueId;
                    item.tarUnitId = otherMarble.uniqueId;
                    // Total travel is cue-to-contact plus target-to-goal; e.g. 3.5 + 4 = 7.5,
                    // which is under the 12 limit.
                    item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, checkHitInfo.hitPos) +
                               MathTool.GetDistanceIgnoreZ(otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                    if (item.dis < limitAICtrlDis)
                    {
                        // Deflection at the target: 0° means cue, target and goal lie in one
                        // straight line. Larger cuts get extra force from GetAddForceRateByAngle.
                        item.shotAngle = GetAngleBetweenThree(ctrlMarble.componentTransform.CurrPos,
                            otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                        item.forceDir = (checkHitInfo.hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                        item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, GetAddForceRateByAngle(item.shotAngle));
                        item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.hitPos);
                        item.linePoints.Add(otherMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.toHitPos);
                        detail.Add(item);
                    }
                }
            }
        }

        return detail;
    }

    //  击杀优先级 刽子手打刽子手 > 平民打刽子手 > 刽子手打平民 > 平民打平民
    private int GetKillPriority(int self, int other)
    {
        // Both ids are expected to be marble ids. Scores: killer hitting killer 4, civilian
        // hitting killer 3, killer hitting civilian 2, civilian hitting civilian 1.
        PlayerMarbleInfo selfMarble =
            GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(self) as PlayerMarbleInfo;
        PlayerMarbleInfo otherMarble =
            GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(other) as PlayerMarbleInfo;

        if (selfMarble.componentMarbleState.IsKiller && otherMarble.componentMarbleState.IsKiller)
        {
            return 4;
        }
        else if (!selfMarble.componentMarbleState.IsKiller && otherMarble.componentMarbleState.IsKiller)
        {
            return 3;
        }
        else if (selfMarble.componentMarbleState.IsKiller && !otherMarble.componentMarbleState.IsKiller)
        {
            return 2;
        }

        return 1;
    }

    /// <summary>
    /// 直接撞击敌人进入洞口
    /// hitType 1.平民 2.刽子手
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_HitTarCloseHole(int hitType)
    {
        //  可击球洞
        List<PropInfo> holes = GetHole(1);
        if (holes.Count == 0)
        {
            return null;
        }

        // hitType 1 uses own civilians and 2 own killers; any other value gives no cue marbles.
        // Opponents are always every alive marble.
        List<int> aiCanCtrl;
        List<int> otherCanHit = GetOtherAliveMarble();
        switch (hitType)
        {
            case 1:
                aiCanCtrl = GetSelfCanCtrlMarble(1);
                break;
            case 2:
                aiCanCtrl = GetSelfCanCtrlMarble(2);
                break;
            default:
                aiCanCtrl = new List<int>();
                break;
        }

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;
        // Each cue marble contributes at most one plan, the first CanHitTarCloseHole accepts. The
        // plans of all cue marbles are then ranked as in Behavior_HitTarToHole.
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextGuideDetail.AddRange(CanHitTarCloseHole(ctrlMarble, otherCanHit, holes));
        }

        //  最优击打策略
        int maxPriority = 0;
        int tarPriority = 0;
        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            tarPriority = GetKillPriority(nextGuideDetail[i].ctrlMarbleId, nextGuideDetail[i].tarUnitId);
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
                maxPriority = tarPriority;
            }
            else if (tarPriority == maxPriority)
            {
                if (closestGuideDetail.shotAngle > nextGuideDetail[i].shotAngle)
                {
                    closestGuideDetail = nextGuideDetail[i];
                }

                maxPriority = tarPriority;
            }
            else if (tarPriority > maxPriority)
            {
                closestGuideDetail = nextGuideDetail[i];
                maxPriority = tarPriority;
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }
        CustomDebug.LogWarning($"Hit Tar Close Hole {hitType}__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// Aims the opponent at the first map part listed for each hole rather than at the hole itself,
    /// with nothing ignored. Holes without a map part, or whose first id does not resolve, are
    /// skipped. Returns after the first plan within limitAICtrlDis, searching opponents in order
    /// and holes within each opponent.
    /// </summary>
    private List<ShotPlanDetail> CanHitTarCloseHole(PlayerMarbleInfo ctrlMarble, List<int> otherMarbles,
        List<PropInfo> holes)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; ++i)
        {
            var otherMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            if (otherMarble == null)
            {
                continue;
            }

            for (int j = 0; j < holes.Count; ++j)
            {
                if (holes[j].inAreaMapPart.Count == 0)
                {
                    continue;
                }

                GameUnitInfo hitMapPart = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(holes[j].inAreaMapPart[0]);
                if (hitMapPart == null)
                {
                    continue;
                }
                // A new empty list is passed because CanHitMarbleToHitUnit appends to it.
                var checkHitInfo = CanHitMarbleToHitUnit(ctrlMarble, otherMarble, hitMapPart, new List<int>());

                if (checkHitInfo.hitPos != noTarPoint)
                {
                    ShotPlanDetail item = new ShotPlanDetail();
                    item.ctrlMarbleId = ctrlMarble.uniqueId;
                    item.tarUnitId = otherMarble.uniqueId;
                    item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, checkHitInfo.hitPos) +
                               MathTool.GetDistanceIgnoreZ(otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                    if (item.dis < limitAICtrlDis)
                    {
                        item.shotAngle = GetAngleBetweenThree(ctrlMarble.componentTransform.CurrPos,
                            otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                        item.forceDir = (checkHitInfo.hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                        item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, GetAddForceRateByAngle(item.shotAngle));
                        item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.hitPos);
                        item.linePoints.Add(otherMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.toHitPos);
                        detail.Add(item);
                        return detail;
                    }
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// 攻击目标脚下洞口的障碍
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_HitTarToHoleObstacle()
    {
        //  障碍洞口
        List<PropInfo> holes = GetHole(2);
        if (holes.Count == 0)
        {
            return null;
        }

        // Any selectable own marble may cue any alive opponent. GetHole(2) lists the holes whose
        // CanEnterHole is false.
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();
        List<int> otherCanHit = GetOtherAliveMarble();

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextGuideDetail.AddRange(CanHitTarToHoleObstacle(ctrlMarble, otherCanHit, holes));
        }

        // Chooses the smallest deflection angle without looking at kill priority.
        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
            else if (closestGuideDetail.shotAngle > nextGuideDetail[i].shotAngle)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Hit Tar To Hole Obstacle__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// The goal unit is the first obstacle listed in each blocked hole. Returns the first plan
    /// within range, searching opponents in order and holes within each opponent.
    /// </summary>
    private List<ShotPlanDetail> CanHitTarToHoleObstacle(PlayerMarbleInfo ctrlMarble, List<int> otherMarbles,
        List<PropInfo> holes)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; ++i)
        {
            var otherMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            if (otherMarble == null)
            {
                continue;
            }

            for (int j = 0; j < holes.Count; ++j)
            {
                if (holes[j].inAreaObstalce.Count == 0)
                {
                    continue;
                }

                var hitObstacle =
                    GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(holes[j].inAreaObstalce[0]) as
                        ObstacleInfo;
                if (hitObstacle == null)
                {
                    continue;
                }

                // The hole's map parts are ignored so they do not count as blockers on the
                // target's path to the obstacle.
                List<int> ignore = new List<int>();
                ignore.AddRange(holes[j].inAreaMapPart);
                var checkHitInfo = CanHitMarbleToHitUnit(ctrlMarble, otherMarble, hitObstacle, ignore);

                if (checkHitInfo.hitPos != noTarPoint)
                {
                    ShotPlanDetail item = new ShotPlanDetail();
                    item.ctrlMarbleId = ctrlMarble.uniqueId;
                    item.tarUnitId = otherMarble.uniqueId;
                    item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, checkHitInfo.hitPos) +
                               MathTool.GetDistanceIgnoreZ(otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                    if (item.dis < limitAICtrlDis)
                    {
                        item.shotAngle = GetAngleBetweenThree(ctrlMarble.componentTransform.CurrPos,
                            otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                        item.forceDir = (checkHitInfo.hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                        item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, GetAddForceRateByAngle(item.shotAngle));
                        item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.hitPos);
                        item.linePoints.Add(otherMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.toHitPos);
                        detail.Add(item);
                        return detail;
                    }
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// 攻击障碍
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_HitHoleObstacle()
    {
        //  障碍洞口
        List<PropInfo> holes = GetHole(2);
        if (holes.Count == 0)
        {
            return null;
        }

        // Single-ball shot: the cue marble itself is aimed at a blocked hole's obstacle, and the
        // nearest plan wins.
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextGuideDetail.AddRange(CanHitHoleObstacle(ctrlMarble, holes));
        }

        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
            else if (closestGuideDetail.dis > nextGuideDetail[i].dis)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Hit Hole Obstacle__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// For each blocked hole whose first obstacle resolves, CanMarbleHitUnit searches for a clear
    /// straight line from the cue marble to that obstacle. The first hit within range is returned.
    /// </summary>
    private List<ShotPlanDetail> CanHitHoleObstacle(PlayerMarbleInfo ctrlMarble,
        List<PropInfo> holes)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        List<int> tarMapPart = new List<int>();

        for (int i = 0; i < holes.Count; ++i)
        {
            if (holes[i].inAreaObstalce.Count == 0)
            {
                continue;
            }

            var hitObstacle =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(holes[i].inAreaObstalce[0]) as
                    ObstacleInfo;
            if (hitObstacle == null)
            {
                continue;
            }

            // Refilled on each pass because CanMarbleHitUnit appends the cue marble's id to the
            // list it gets.
            tarMapPart.Clear();
            tarMapPart.AddRange(holes[i].inAreaMapPart);
            var hitPos = CanMarbleHitUnit(ctrlMarble, hitObstacle, tarMapPart);

            if (hitPos != noTarPoint)
            {
                ShotPlanDetail item = new ShotPlanDetail();
                item.ctrlMarbleId = ctrlMarble.uniqueId;
                item.tarUnitId = hitObstacle.uniqueId;
                item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, hitPos);
                if (item.dis < limitAICtrlDis)
                {
                    // Angle between aiming at the obstacle's centre and aiming at the contact
                    // point. No force bonus is added, since GetForceRateByDis gets 0.
                    item.shotAngle = Vector3.Angle(hitObstacle.componentTransform.CurrPos - ctrlMarble.componentTransform.CurrPos, hitPos - ctrlMarble.componentTransform.CurrPos);
                    item.forceDir = (hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                    item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, 0);
                    item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                    item.linePoints.Add(hitPos);
                    detail.Add(item);
                    return detail;
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// 攻击目标脚下击杀区的障碍
    /// </summary>
    private AIDoBehavior Behavior_HitTarTokillerAreaObstacle()
    {
        //  障碍击杀区
        List<PropInfo> killerArea = GetKillerArea(2);
        if (killerArea.Count == 0)
        {
            return null;
        }

        // Same flow as Behavior_HitTarToHoleObstacle, but the obstacles come from killer areas
        // whose CanEnterHole is false.
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();
        List<int> otherCanHit = GetOtherAliveMarble();

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextGuideDetail.AddRange(CanHitTarToKillerAreaObstacle(ctrlMarble, otherCanHit, killerArea));
        }

        // The smallest deflection angle wins.
        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
            else if (closestGuideDetail.shotAngle > nextGuideDetail[i].shotAngle)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Hit Tar To killer Area Obstacle__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// Two-ball shot at a blocked killer area's first obstacle. Returns the first plan within
    /// range, searching opponents in order and areas within each opponent.
    /// </summary>
    private List<ShotPlanDetail> CanHitTarToKillerAreaObstacle(PlayerMarbleInfo ctrlMarble, List<int> otherMarbles,
        List<PropInfo> killerAreas)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; ++i)
        {
            var otherMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            if (otherMarble == null)
            {
                continue;
            }

            for (int j = 0; j < killerAreas.Count; ++j)
            {
                if (killerAreas[j].inAreaObstalce.Count == 0)
                {
                    continue;
                }

                var hitObstacle =
                    GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(killerAreas[j].inAreaObstalce[0]) as
                        ObstacleInfo;
                if (hitObstacle == null)
                {
                    continue;
                }

                // A new empty list means only the target marble is ignored, so the area's own map
                // parts can block the target's path.
                var checkHitInfo = CanHitMarbleToHitUnit(ctrlMarble, otherMarble, hitObstacle, new List<int>());

                if (checkHitInfo.hitPos != noTarPoint)
                {
                    ShotPlanDetail item = new ShotPlanDetail();
                    item.ctrlMarbleId = ctrlMarble.uniqueId;
                    item.tarUnitId = otherMarble.uniqueId;
                    item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, checkHitInfo.hitPos) +
                               MathTool.GetDistanceIgnoreZ(otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                    if (item.dis < limitAICtrlDis)
                    {
                        item.shotAngle = GetAngleBetweenThree(ctrlMarble.componentTransform.CurrPos,
                            otherMarble.componentTransform.CurrPos, checkHitInfo.toHitPos);
                        item.forceDir = (checkHitInfo.hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                        item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, GetAddForceRateByAngle(item.shotAngle));
                        item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.hitPos);
                        item.linePoints.Add(otherMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.toHitPos);
                        detail.Add(item);
                        return detail;
                    }
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// 攻击击杀区
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_HitKillerAreaObstacle()
    {
        //  障碍击杀区
        List<PropInfo> killerArea = GetKillerArea(2);
        if (killerArea.Count == 0)
        {
            return null;
        }

        // Direct shot at a blocked killer area's first obstacle; the nearest plan wins.
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextGuideDetail.AddRange(CanHitKillerAreaObstacle(ctrlMarble, killerArea));
        }

        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
            else if (closestGuideDetail.dis > nextGuideDetail[i].dis)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Hit Killer Area Obstacle__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// Same as CanHitHoleObstacle but for killer areas, and with no ignored units besides the cue
    /// marble.
    /// </summary>
    private List<ShotPlanDetail> CanHitKillerAreaObstacle(PlayerMarbleInfo ctrlMarble,
        List<PropInfo> killerAreas)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();

        for (int i = 0; i < killerAreas.Count; ++i)
        {
            if (killerAreas[i].inAreaObstalce.Count == 0)
            {
                continue;
            }

            var hitObstacle =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(killerAreas[i].inAreaObstalce[0]) as
                    ObstacleInfo;
            if (hitObstacle == null)
            {
                continue;
            }

            var hitPos = CanMarbleHitUnit(ctrlMarble, hitObstacle, new List<int>());

            if (hitPos != noTarPoint)
            {
                ShotPlanDetail item = new ShotPlanDetail();
                item.ctrlMarbleId = ctrlMarble.uniqueId;
                item.tarUnitId = hitObstacle.uniqueId;
                item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, hitPos);
                if (item.dis < limitAICtrlDis)
                {
                    item.shotAngle = Vector3.Angle(hitObstacle.componentTransform.CurrPos - ctrlMarble.componentTransform.CurrPos, hitPos - ctrlMarble.componentTransform.CurrPos);
                    item.forceDir = (hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                    item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, 0);
                    item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                    item.linePoints.Add(hitPos);
                    detail.Add(item);
                    return detail;
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// 如果角色都在自己安全区外，则选择靠近安全区最近的角色
    /// 如果角色在自己安全区内，则用安全区内角色做最短路径的碰撞
    /// 如果角色一部分在安全区内，一部分在安全区外，先看是否安全区外角色能击出区外，还是安全区内角色击出区外
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_EnterSafeArea()
    {
        //  安全区
        List<AIAreaInfo> safeArea = GetSafeArea();
        if (safeArea.Count == 0)
        {
            return null;
        }

        // Only own marbles the opponent could put into a hole next turn are candidates, ordered
        // from most to least costly. The first of them outside a safe area that can reach one is
        // moved, and the rest are not examined.
        List<int> willBeShotMarbles = GetWillBeShotMarble();

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        ShotPlanDetail closestGuideDetail = null;
        for (int i = 0; i < willBeShotMarbles.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(willBeShotMarbles[i]) as PlayerMarbleInfo;

            // Marbles already in a safe area are left where they are.
            if (ctrlMarble.IsInSafeArea)
                continue;
            nextGuideDetail.AddRange(CanEnterSafeArea(ctrlMarble, safeArea));
            if (nextGuideDetail.Count > 0)
            {
                break;
            }
        }

        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            if (closestGuideDetail == null)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
            else if (closestGuideDetail.dis > nextGuideDetail[i].dis)
            {
                closestGuideDetail = nextGuideDetail[i];
            }
        }

        if (closestGuideDetail == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Enter Safe Area__{closestGuideDetail.dis}__{closestGuideDetail.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closestGuideDetail.ctrlMarbleId);
        DrawLines(closestGuideDetail.linePoints);
        return new AIDoBehavior(index, closestGuideDetail.forceDir, closestGuideDetail.forceRate);
    }

    /// <summary>
    /// Returns the first safe area, in list order, that the marble can reach within range, as a
    /// one-item list. Force comes from GetArriveForceRateByDis, so the marble is meant to stop
    /// inside.
    /// </summary>
    private List<ShotPlanDetail> CanEnterSafeArea(PlayerMarbleInfo ctrlMarble, List<AIAreaInfo> safeAreas)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        Vector3 endPos = noTarPoint;

        for (int i = 0; i < safeAreas.Count; ++i)
        {
            endPos = CanMarbleEnterArea(ctrlMarble, safeAreas[i]);
            if (endPos != noTarPoint)
            {
                ShotPlanDetail item = new ShotPlanDetail();
                item.ctrlMarbleId = ctrlMarble.uniqueId;
                item.tarUnitId = safeAreas[i].uniqueId;
                item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, endPos);
                if (item.dis < limitAICtrlDis)
                {
                    item.shotAngle = Vector3.Angle(safeAreas[i].componentTransform.CurrPos - ctrlMarble.componentTransform.CurrPos, endPos - ctrlMarble.componentTransform.CurrPos);
                    item.forceDir = (endPos - ctrlMarble.componentTransform.CurrPos).normalized;
                    item.forceRate = GetArriveForceRateByDis(item.dis, ctrlMarble);
                    item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                    item.linePoints.Add(endPos);
                    detail.Add(item);
                    return detail;
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// Predicts threats by swapping roles. Each opponent marble that can move next round is treated
    /// as the cue, and the AI's selectable marbles as targets, using the hole geometry of
    /// CanHitTarToHole. In the resulting plans, ctrlMarbleId is the opponent's marble and tarUnitId
    /// the AI's own. Returns an empty list when no enterable hole exists.
    /// </summary>
    private List<int> GetWillBeShotMarble()
    {
        List<int> result = new List<int>();
        List<PropInfo> holes = GetHole(1);
        if (holes.Count == 0)
        {
            return result;
        }

        List<int> aiCanCtrl = GetSelfCanCtrlMarble();
        List<int> otherCanHit = GetOtherAliveMarble(4);

        List<ShotPlanDetail> nextGuideDetail = new List<ShotPlanDetail>();
        for (int i = 0; i < otherCanHit.Count; ++i)
        {
            PlayerMarbleInfo tarMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherCanHit[i]) as PlayerMarbleInfo;

            nextGuideDetail.AddRange(CanHitTarToHole(tarMarble, aiCanCtrl, holes));
        }

        // Threatened own ids are grouped by GetKillPriority(opponent, own). A marble threatened in
        // several ways lands in several buckets.
        int level = 0;
        Dictionary<int, List<int>> shotLevel = new Dictionary<int, List<int>>();
        for (int i = 0; i < nextGuideDetail.Count; ++i)
        {
            level = GetKillPriority(nextGuideDetail[i].ctrlMarbleId, nextGuideDetail[i].tarUnitId);
            if (shotLevel.ContainsKey(level))
            {
                shotLevel[level].Add(nextGuideDetail[i].tarUnitId);
            }
            else
            {
                shotLevel.Add(level, new List<int>() { nextGuideDetail[i].tarUnitId });
            }
        }

        // Buckets are read from priority 4 down to 1, and duplicates are dropped, so each marble
        // appears once at its highest threat. Example: marble 7 in buckets 2 and 4 and marble 9 in
        // bucket 3 give [7, 9].
        for (int i = 4; i > 0; --i)
        {
            if (shotLevel.ContainsKey(i))
            {
                for (int j = 0; j < shotLevel[i].Count; ++j)
                {
                    if (!result.Contains(shotLevel[i][j]))
                        result.Add(shotLevel[i][j]);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 击打到安全区的目标
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_HitTarToDirArea(int type)
    {
        //  安全区
        List<AIAreaInfo> dirArea = GetDirArea();
        if (dirArea.Count == 0)
        {
            return null;
        }

        List<int> aiCanCtrl;
        // type 1 uses own civilians and 2 own killers; any other value gives no cue marbles and a
        // null result.
        List<int> otherCanHit = GetOtherAliveMarble();
        switch (type)
        {
            case 1:
                aiCanCtrl = GetSelfCanCtrlMarble(1);
                break;
            case 2:
                aiCanCtrl = GetSelfCanCtrlMarble(2);
                break;
            default:
                aiCanCtrl = new List<int>();
                break;
        }

        List<ShotPlanDetail> nextPreview = new List<ShotPlanDetail>();
        ShotPlanDetail closetPreview = null;
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextPreview.AddRange(CanHitTarToDirArea(ctrlMarble, otherCanHit, dirArea));
        }

        //  最近距离的那步
        int maxPriority = 0;
        int tarPriority = 0;
        // Same ranking as Behavior_HitTarToHole: highest kill priority first, then the smaller
        // deflection angle.
        for (int i = 0; i < nextPreview.Count; ++i)
        {
            tarPriority = GetKillPriority(nextPreview[i].ctrlMarbleId, nextPreview[i].tarUnitId);
            if (closetPreview == null)
            {
                closetPreview = nextPreview[i];
                maxPriority = tarPriority;
            }
            else if (tarPriority == maxPriority)
            {
                if (closetPreview.shotAngle > nextPreview[i].shotAngle)
                {
                    closetPreview = nextPreview[i];
                }

                maxPriority = tarPriority;
            }
            else if (tarPriority > maxPriority)
            {
                closetPreview = nextPreview[i];
                maxPriority = tarPriority;
            }
        }

        if (closetPreview == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Hit Tar To Dir Area{""}__{closetPreview.dis}__{closetPreview.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closetPreview.ctrlMarbleId);
        DrawLines(closetPreview.linePoints);
        return new AIDoBehavior(index, closetPreview.forceDir, closetPreview.forceRate);
    }

    /// <summary>
    /// For each opponent and direction area, asks for a two-ball shot whose entry heads within 30°
    /// of the area's para1 vector. Returns the first plan within range, searching opponents in
    /// order and areas within each opponent.
    /// </summary>
    private List<ShotPlanDetail> CanHitTarToDirArea(PlayerMarbleInfo ctrlMarble, List<int> otherMarbles,
        List<AIAreaInfo> dirAreas)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; ++i)
        {
            var otherMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            if (otherMarble == null)
            {
                continue;
            }

            for (int j = 0; j < dirAreas.Count; ++j)
            {
                // Direction areas use CheckMarbleCanEnter geometry, so toEnterPos is a point
                // inside the area rather than on its edge.
                var checkHitInfo = CanHitMarbleToEnterArea_LimitAngle(ctrlMarble, otherMarble, dirAreas[j], 30f);

                if (checkHitInfo.hitPos != noTarPoint)
                {
                    ShotPlanDetail item = new ShotPlanDetail();
                    item.ctrlMarbleId = ctrlMarble.uniqueId;
                    item.tarUnitId = otherMarble.uniqueId;
                    item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, checkHitInfo.hitPos) +
                               MathTool.GetDistanceIgnoreZ(otherMarble.componentTransform.CurrPos, checkHitInfo.toEnterPos);
                    if (item.dis < limitAICtrlDis)
                    {
                        item.shotAngle = GetAngleBetweenThree(ctrlMarble.componentTransform.CurrPos,
                            otherMarble.componentTransform.CurrPos, checkHitInfo.toEnterPos);
                        item.forceDir = (checkHitInfo.hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                        item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, GetAddForceRateByAngle(item.shotAngle));
                        item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.hitPos);
                        item.linePoints.Add(otherMarble.componentTransform.CurrPos);
                        item.linePoints.Add(checkHitInfo.toEnterPos);
                        detail.Add(item);
                        return detail;
                    }
                }
            }
        }

        return detail;
    }

    private AIDoBehavior Behavior_StraightHitTar()
    {
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();
        List<int> otherCanHit = GetOtherAliveMarble();

        List<ShotPlanDetail> nextPreview = new List<ShotPlanDetail>();
        ShotPlanDetail closetPreview = null;

        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextPreview.AddRange(CanStraightHitMarble(ctrlMarble, otherCanHit));

            if (nextPreview.Count > 0)
            {
                break;
            }
        }

        //  最近距离的那步
        for (int i = 0; i < nextPreview.Count; ++i)
        {
            if (closetPreview == null)
            {
                closetPreview = nextPreview[i];
            }
            else if (closetPreview.dis > nextPreview[i].dis)
            {
                closetPreview = nextPreview[i];
            }
        }

        if (closetPreview == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Straight Hit Tar__{closetPreview.dis}");
        int index = selfPlayer.GetMarbleIndexById(closetPreview.ctrlMarbleId);
        DrawLines(closetPreview.linePoints);
        return new AIDoBehavior(index, closetPreview.forceDir, closetPreview.forceRate);
    }

    private List<ShotPlanDetail> CanStraightHitMarble(PlayerMarbleInfo ctrlMarble, List<int> otherMarbles)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; ++i)
        {
            var otherMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            if (otherMarble == null)
            {
                continue;
            }

            var checkHitInfo = CheckMarbleCanHit(ctrlMarble.componentTransform.CurrPos,
                otherMarble.componentTransform.CurrPos, otherMarble.uniqueId, new List<int> { ctrlMarble.uniqueId });

            if (checkHitInfo.isGetTar && checkHitInfo.tarPoint != noTarPoint)
            {
                ShotPlanDetail item = new ShotPlanDetail();
                item.ctrlMarbleId = ctrlMarble.uniqueId;
                item.tarUnitId = otherMarble.uniqueId;
                item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, checkHitInfo.tarPoint);
                if (item.dis < limitAICtrlDis)
                {
                    item.shotAngle = 0;
                    item.forceDir = (checkHitInfo.tarPoint - ctrlMarble.componentTransform.CurrPos).normalized;
                    item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, 0.2f);
                    item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                    item.linePoints.Add(checkHitInfo.tarPoint);
                    detail.Add(item);
                    return detail;
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// 击打直接击打敌人
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_HitTar()
    {
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();
        List<int> otherCanHit = GetOtherAliveMarble();

        List<ShotPlanDetail> nextPreview = new List<ShotPlanDetail>();
        ShotPlanDetail closetPreview = null;
        // Cue marbles are tried in order, and the search stops at the first that can hit any
        // opponent. CanHitMarble returns at most one plan, so that plan is used.
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextPreview.AddRange(CanHitMarble(ctrlMarble, otherCanHit));
            if (nextPreview.Count > 0)
            {
                break;
            }
        }

        //  最近距离的那步
        for (int i = 0; i < nextPreview.Count; ++i)
        {
            if (closetPreview == null)
            {
                closetPreview = nextPreview[i];
            }
            else if (closetPreview.dis > nextPreview[i].dis)
            {
                closetPreview = nextPreview[i];
            }
        }

        if (closetPreview == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Hit Tar__{closetPreview.dis}__{closetPreview.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closetPreview.ctrlMarbleId);
        DrawLines(closetPreview.linePoints);
        return new AIDoBehavior(index, closetPreview.forceDir, closetPreview.forceRate);
    }

    /// <summary>
    /// Uses CanMarbleHitUnit with only the cue marble ignored, so any blocker on the three parallel
    /// lines rejects an angle. Returns the first opponent reachable within range, with no force
    /// bonus.
    /// </summary>
    private List<ShotPlanDetail> CanHitMarble(PlayerMarbleInfo ctrlMarble, List<int> otherMarbles)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();
        for (int i = 0; i < otherMarbles.Count; ++i)
        {
            var otherMarble = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(otherMarbles[i]) as PlayerMarbleInfo;
            if (otherMarble == null)
            {
                continue;
            }

            var hitPos = CanMarbleHitUnit(ctrlMarble, otherMarble, new List<int>());

            if (hitPos != noTarPoint)
            {
                ShotPlanDetail item = new ShotPlanDetail();
                item.ctrlMarbleId = ctrlMarble.uniqueId;
                item.tarUnitId = otherMarble.uniqueId;
                item.dis = MathTool.GetDistanceIgnoreZ(ctrlMarble.componentTransform.CurrPos, hitPos);
                if (item.dis < limitAICtrlDis)
                {
                    item.shotAngle = Vector3.Angle(otherMarble.componentTransform.CurrPos - ctrlMarble.componentTransform.CurrPos, hitPos - ctrlMarble.componentTransform.CurrPos);
                    item.forceDir = (hitPos - ctrlMarble.componentTransform.CurrPos).normalized;
                    item.forceRate = GetForceRateByDis(item.dis, ctrlMarble, 0);
                    item.linePoints.Add(ctrlMarble.componentTransform.CurrPos);
                    item.linePoints.Add(hitPos);
                    detail.Add(item);
                    return detail;
                }
            }
        }

        return detail;
    }

    /// <summary>
    /// Unit vectors every 10° from 0° to 360° inclusive: 37 entries, with the first and last both
    /// (1, 0, 0). CanShotRandom depends on this order and takes the first safe entry.
    /// </summary>
    private List<Vector3> GetTotalShotDir()
    {
        List<Vector3> detail = new List<Vector3>();
        for (int i = 0; i <= 360; i += 10)
        {
            float cosAngle = Mathf.Cos(i * Mathf.Deg2Rad);
            float sinAngle = Mathf.Sin(i * Mathf.Deg2Rad);

            detail.Add(new Vector3(cosAngle, sinAngle, 0));
        }
        return detail;
    }

    /// <summary>
    /// 击打远方随机不会导致失败的方向
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_ShotRandom()
    {
        // Each selectable marble contributes at most one safe direction, and one of those plans is
        // then picked uniformly at random.
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();

        List<ShotPlanDetail> nextPreview = new List<ShotPlanDetail>();
        ShotPlanDetail closetPreview = null;
        for (int i = 0; i < aiCanCtrl.Count; ++i)
        {
            PlayerMarbleInfo ctrlMarble =
                GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(aiCanCtrl[i]) as PlayerMarbleInfo;

            nextPreview.AddRange(CanShotRandom(ctrlMarble));
        }

        if(closetPreview==null&&nextPreview.Count>0)
        {
            // The int Random.Range excludes the upper bound, so every index is valid.
            int randomIndex = UnityEngine.Random.Range(0, nextPreview.Count);
            closetPreview = nextPreview[randomIndex];
        }
        if (closetPreview == null)
        {
            return null;
        }

        CustomDebug.LogWarning($"Shot Random_{closetPreview.dis}__{closetPreview.shotAngle}");
        int index = selfPlayer.GetMarbleIndexById(closetPreview.ctrlMarbleId);
        DrawLines(closetPreview.linePoints);
        return new AIDoBehavior(index, closetPreview.forceDir, closetPreview.forceRate);
    }

    /// <summary>
    /// Walks totalShotDir in order and returns the first direction IsDangerousWay clears, so for a
    /// given board a marble always gets its lowest-angle safe direction. The nominal distance 4
    /// falls in GetForceRateByDis's dis ≥ 3 band, giving base rate 1 before scaling.
    /// </summary>
    private List<ShotPlanDetail> CanShotRandom(PlayerMarbleInfo ctrlMarble)
    {
        List<ShotPlanDetail> detail = new List<ShotPlanDetail>();

        for (int i = 0; i < totalShotDir.Count; ++i)
        {
            // Each candidate direction is tested 16 units out from the marble.
            if (!IsDangerousWay(ctrlMarble, ctrlMarble.componentTransform.CurrPos + new Vector3(totalShotDir[i].x, totalShotDir[i].y) * (16f / totalShotDir[i].magnitude)))
            {
                //  安全方向
                ShotPlanDetail item = new ShotPlanDetail();
                item.ctrlMarbleId = ctrlMarble.uniqueId;
                item.tarUnitId = -1;
                item.dis = 4;
                if (item.dis < limitAICtrlDis)
                {
                    item.shotAngle = 0;
                    item.forceDir = totalShotDir[i]; 
                    item.forceRate = GetForceRateByDis(item.dis, ctrlMarble,0);
                    detail.Add(item);
                    return detail;
                }
            }
        }

        //同方向的如果全都不行  那放弃出击
        return detail;
    }

    /// <summary>
    /// Casts the centre line plus two parallel lines offset by GetMarbleSidePoint, ignoring the
    /// shooting marble. A line is dangerous when its first listed blocking unit is a hole, one of
    /// the AI's own marbles, a map part flagged IsHoleSide, or an AI area of type 2. Empty lines
    /// and other first units pass.
    /// </summary>
    private bool IsDangerousWay(PlayerMarbleInfo ctrlMarble,Vector3 tarPos)
    {
        List<int> checkIgnore = new List<int>() { ctrlMarble.uniqueId };
        List<Vector3> originPoss = new List<Vector3>();
        List<Vector3> tarPoss = new List<Vector3>();

        Vector3 totalSide = GetMarbleSidePoint(ctrlMarble.componentTransform.CurrPos, tarPos);

        Vector3 firstOri = ctrlMarble.componentTransform.CurrPos + totalSide;
        Vector3 firstTar = tarPos + totalSide;
        originPoss.Add(firstOri);
        tarPoss.Add(firstTar);

        originPoss.Add(ctrlMarble.componentTransform.CurrPos);
        tarPoss.Add(tarPos);

        Vector3 secondOri = ctrlMarble.componentTransform.CurrPos - totalSide;
        Vector3 secondTar = tarPos - totalSide;
        originPoss.Add(secondOri);
        tarPoss.Add(secondTar);

        List<GameUnitInfo> units = new List<GameUnitInfo>();
        for (int i = 0; i < originPoss.Count; ++i)
        {
            //判断安全路线
            units = GetLinecastUnit(originPoss[i], tarPoss[i], checkIgnore);
            if (units.Count == 0)
            {
                //无任何阻碍单位
                continue;
            }

            // Only units[0] is examined for each line; anything listed behind it does not affect
            // the result.
            switch (units[0].unitType)
            {
                case GameUnitType.Prop:
                    if ((units[0] as PropInfo).IsHole)
                    {
                        return true;
                    }

                    break;
                case GameUnitType.PlayerMarble:
                    if (selfPlayer.IsMyMarble(units[0].uniqueId))
                    {
                        return true;
                    }

                    break;
                case GameUnitType.MapPart:
                    if ((units[0] as MapPartInfo).IsHoleSide)
                    {
                        return true;
                    }
                    break;
                case GameUnitType.AIArea:
                    if ((units[0] as AIAreaInfo).staticData.areaType == 2)
                    {
                        return true;
                    }
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// 面对局势随机选择一个球随机方向出击
    /// </summary>
    /// <returns></returns>
    private AIDoBehavior Behavior_ShotDefault()
    {
        // Needs at least one selectable marble; Random.Range(0, Count) picks any of them.
        List<int> aiCanCtrl = GetSelfCanCtrlMarble();
        int canCtrlIndex= aiCanCtrl[Random.Range(0,aiCanCtrl.Count)];
        int index = selfPlayer.GetMarbleIndexById(canCtrlIndex);
        Vector3 forceDir = totalShotDir[Random.Range(0, totalShotDir.Count)];
        float forceRate = Random.Range(0.15f, 0.8f);
        CustomDebug.LogWarning("Shot Default");
        return new AIDoBehavior(index, forceDir, forceRate);
    }

    /// <summary>
    /// type 0.可以控制的都
    /// type 1.平民
    /// type 2.击杀者
    /// type other.无
    /// </summary>
    /// <returns></returns>
    private List<int> GetSelfCanCtrlMarble(int type = 0)
    {
        List<int> result = new List<int>();
        // Only indices for which CanSelect is true are considered, so unselectable marbles never
        // become cue marbles for any behaviour.
        for (int i = 0; i < selfPlayer.TotalMarbles.Count; ++i)
        {
            if (!selfPlayer.CanSelect(i))
                continue;
            int uniqueId = selfPlayer.TotalMarbles[i].uniqueId;
            PlayerMarbleInfo marbleInfo = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(uniqueId) as
                PlayerMarbleInfo;
            if (type == 0)
            {
                result.Add(uniqueId);
            }
            else if (type == 1)
            {
                if (!marbleInfo.componentMarbleState.IsKiller)
                {
                    result.Add(uniqueId);
                }
            }
            else if (type == 2)
            {
                if (marbleInfo.componentMarbleState.IsKiller)
                {
                    result.Add(uniqueId);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// type 0.存活
    /// type 1.平民
    /// type 2.刽子手
    /// type 3.下一局可操作的刽子手
    /// type 4.下一局可操作
    /// type other.存活
    /// </summary>
    /// <returns></returns>
    private List<int> GetOtherAliveMarble(int type = 0)
    {
        List<int> result = new List<int>();

        // Dead marbles are filtered first. Types 3 and 4 also require
        // otherPlayer.NextRoundCanCtrl, and type 0 or any unknown value falls to default and
        // returns every alive id.
        for (int i = 0; i < otherPlayer.TotalMarbles.Count; ++i)
        {
            if (otherPlayer.GetMarbleIsAliveByIndex(i))
            {
                int uniqueId = otherPlayer.TotalMarbles[i].uniqueId;
                PlayerMarbleInfo marbleInfo = GamePlayModel.componentLevelUnit.GetFromGameUnitInfoDic(uniqueId) as
                    PlayerMarbleInfo;
                switch (type)
                {
                    case 1:
                        if (!marbleInfo.componentMarbleState.IsKiller)
                        {
                            result.Add(uniqueId);
                        }

                        break;
                    case 2:
                        if (marbleInfo.componentMarbleState.IsKiller)
                        {
                            result.Add(uniqueId);
                        }

                        break;
                    case 3:
                        if (marbleInfo.componentMarbleState.IsKiller && otherPlayer.NextRoundCanCtrl(uniqueId))
                        {
                            result.Add(uniqueId);
                        }

                        break;
                    case 4:
                        if (otherPlayer.NextRoundCanCtrl(uniqueId))
                        {
                            result.Add(uniqueId);
                        }

                        break;
                    default:
                        result.Add(uniqueId);
                        break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// type 1.安全洞口
    /// type 2.触发洞口
    /// type other.全部
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private List<PropInfo> GetHole(int type)
    {
        List<PropInfo> result = new List<PropInfo>();
        // Scans every unit in TotalGameUnitInfo. Key enumeration order decides which hole the
        // first-match helpers try first.
        var keys = GamePlayModel.componentLevelUnit.TotalGameUnitInfo.Keys;
        foreach (var elem in keys)
        {
            if (GamePlayModel.componentLevelUnit.TotalGameUnitInfo[elem].unitType == GameUnitType.Prop)
            {
                PropInfo prop = GamePlayModel.componentLevelUnit.TotalGameUnitInfo[elem] as PropInfo;
                if (prop.IsHole)
                {
                    switch (type)
                    {
                        case 1:
                            if (prop.CanEnterHole)
                                result.Add(prop);
                            break;
                        case 2:
                            if (!prop.CanEnterHole)
                                result.Add(prop);
                            break;
                        default:
                            result.Add(prop);
                            break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same filter as GetHole, but on IsKillerArea, still split by CanEnterHole. Type 0, as
    /// Behavior_EnterToKillerArea uses, lands in default and returns every killer area.
    /// </summary>
    private List<PropInfo> GetKillerArea(int type)
    {
        List<PropInfo> result = new List<PropInfo>();
        var keys = GamePlayModel.componentLevelUnit.TotalGameUnitInfo.Keys;
        foreach (var elem in keys)
        {
            if (GamePlayModel.componentLevelUnit.TotalGameUnitInfo[elem].unitType == GameUnitType.Prop)
            {
                PropInfo prop = GamePlayModel.componentLevelUnit.TotalGameUnitInfo[elem] as PropInfo;
                if (prop.IsKillerArea)
                {
                    switch (type)
                    {
                        case 1:
                            if (prop.CanEnterHole)
                                result.Add(prop);
                            break;
                        case 2:
                            if (!prop.CanEnterHole)
                                result.Add(prop);
                            break;
                        default:
                            result.Add(prop);
                            break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Areas are found through the unit controllers, and each controller's AIAreaInfo is returned.
    /// areaType 1 marks safe areas.
    /// </summary>
    private List<AIAreaInfo> GetSafeArea()
    {
        List<AIAreaInfo> result = new List<AIAreaInfo>();
        var keys = GamePlayModel.componentLevelUnit.TotalGameUnitCtrl.Keys;
        foreach (var elem in keys)
        {
            if (GamePlayModel.componentLevelUnit.TotalGameUnitCtrl[elem].unitInfo.unitType == GameUnitType.AIArea)
            {
                AIAreaCtrl area = GamePlayModel.componentLevelUnit.TotalGameUnitCtrl[elem] as AIAreaCtrl;
                if (area.unitInfo.staticData.areaType == 1)
                {
                    result.Add(area.unitInfo);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// areaType 2 marks direction areas; IsDangerousWay also treats this type as a danger on an
    /// escape line.
    /// </summary>
    private List<AIAreaInfo> GetDirArea()
    {
        List<AIAreaInfo> result = new List<AIAreaInfo>();
        var keys = GamePlayModel.componentLevelUnit.TotalGameUnitCtrl.Keys;
        foreach (var elem in keys)
        {
            if (GamePlayModel.componentLevelUnit.TotalGameUnitCtrl[elem].unitInfo.unitType == GameUnitType.AIArea)
            {
                AIAreaCtrl area = GamePlayModel.componentLevelUnit.TotalGameUnitCtrl[elem] as AIAreaCtrl;
                if (area.unitInfo.staticData.areaType == 2)
                {
                    result.Add(area.unitInfo);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Casts only on the target's own layer and returns the point where the line meets that
    /// specific unit, or noTarPoint if it does not. CheckPointCanEnter casts from beyond the area
    /// back toward the entry to find where the line leaves the area.
    /// </summary>
    private Vector3 GetHitTarPoint(Vector3 originPos, Vector3 tarPos, GameUnitCtrl tarUnit)
    {
        Vector3 tarPoint = noTarPoint;
        RaycastHit2D[] hits = Physics2D.LinecastAll(originPos, tarPos,
            LayerMask.GetMask(LayerMask.LayerToName(tarUnit.gameObject.layer)));
        for (int i = 0; i < hits.Length; ++i)
        {
            GameUnitCtrl hit = hits[i].collider.gameObject.GetComponent<GameUnitCtrl>();
            if (hit == null)
            {
                continue;
            }

            if (hit.unitInfo.uniqueId == tarUnit.unitInfo.uniqueId)
            {
                tarPoint = hits[i].point;
                break;
            }
        }

        return tarPoint;
    }

    /// <summary>
    /// Returns every unit on the four gameplay layers that is not ignored and has willBlockWay set.
    /// Colliders without a GameUnitCtrl are skipped. IsDangerousWay reads the first entry, and
    /// IsLineBlockWay reads only the count.
    /// </summary>
    private List<GameUnitInfo> GetLinecastUnit(Vector3 origin, Vector3 tar, List<int> ignore)
    {
        List<GameUnitInfo> result = new List<GameUnitInfo>(0);
        RaycastHit2D[] hits = Physics2D.LinecastAll(origin, tar,
            LayerMask.GetMask("Obstacle", "Marble", "Prop", "MapPart"));
        
        for (int i = 0; i < hits.Length; ++i)
        {
            GameUnitCtrl hit = hits[i].collider.gameObject.GetComponent<GameUnitCtrl>();
            if (hit == null)
                continue;
            if (!ignore.Contains(hit.unitInfo.uniqueId) && hit.unitInfo.willBlockWay)
            {
                result.Add(hit.unitInfo);
            }
        }

        return result;
    }

    /// <summary>
    /// Walks the hits of one line and records blocking units plus the target. With needNext false
    /// it stops at the target; with needNext true it continues to the first blocking unit after the
    /// target and sets isGetNext. Blockers before the target are recorded too, which lets callers
    /// reject a line by counting units. needDraw adds a blue debug line.
    /// </summary>
    private LinecastUnitResult GetLinecastUnit(Vector3 origin, Vector3 tar, int tarId, List<int> ignore,
        bool needNext, bool needDraw)
    {
        LinecastUnitResult result = new LinecastUnitResult(origin);

        RaycastHit2D[] hits = Physics2D.LinecastAll(origin, tar,
            LayerMask.GetMask("Obstacle", "Marble", "Prop", "MapPart"));
        if (needDraw)
        {
            SingletonMono<LineDraw>.Instance.AddLine(new LineDetail(origin, tar, Color.blue));
        }

        for (int i = 0; i < hits.Length; ++i)
        {
            GameUnitCtrl hit = hits[i].collider.gameObject.GetComponent<GameUnitCtrl>();
            if (hit == null)
                continue;
            bool isBlock = (!ignore.Contains(hit.unitInfo.uniqueId) && hit.unitInfo.willBlockWay);
            // The target is recorded even when it does not have willBlockWay, unless it is in the
            // ignore list.
            if (hit.unitInfo.uniqueId == tarId && !ignore.Contains(hit.unitInfo.uniqueId))
            {
                isBlock = true;
            }

            if (isBlock)
            {
                result.hits.Add(hits[i]);
                result.units.Add(hit);
            }

            // isGetTar is set even for an ignored target, but in that case nothing is added to
            // hits or units for it.
            if (hit.unitInfo.uniqueId == tarId)
            {
                result.isGetTar = true;
                if (!needNext)
                {
                    break;
                }
            }

            // The next unit must be a real blocker found after the target; with needNext false
            // this point is never reached once the target is met.
            if (isBlock && needNext && result.isGetTar && hit.unitInfo.uniqueId != tarId)
            {
                result.isGetNext = true;
                break;
            }
        }

        return result;
    }

    #region 获取球和单位相关点的方法

    //if return noTarPoint then not can 
    private Vector3 CanMarbleEnterArea(PlayerMarbleInfo marble, GameUnitInfo area)
    {
        // Sweeps candidate end points around the line from the marble to the area's centre. Each
        // step tests standardPoint passed through Vector3RotateInXY with +i and −i, for i = 0, 3,
        // …, 87, and the first point CheckMarbleCanEnter accepts is returned.
        Vector3 tarPoint = noTarPoint;
        //get basic point
        Vector3 totalDir = area.componentTransform.CurrPos - marble.componentTransform.CurrPos;
        Vector3 originPoint = marble.componentTransform.CurrPos;
        // The fixed 16-unit probe used throughout: with the marble at (0,0) and the area at (3,4)
        // it is (9.6, 12.8).
        Vector3 standardPoint = originPoint + new Vector3(totalDir.x, totalDir.y) * (16f / totalDir.magnitude);

        Vector3 currPoint;
        List<int> ignoreUnits = new List<int>() { marble.uniqueId };
        CheckCanEnterResult result;
        int failCount = 0;
        // The sweep stops early when, within one step, neither side's lines reach the area at all;
        // wider offsets are then not tried.
        for (int i = 0; i < 90; i += 3)
        {
            failCount = 0;
            currPoint = standardPoint.Vector3RotateInXY(i);
            result = CheckMarbleCanEnter(originPoint, currPoint, area.uniqueId, ignoreUnits);
            if (!result.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (result.tarPoint != noTarPoint)
                {
                    return result.tarPoint;
                }
            }

            currPoint = standardPoint.Vector3RotateInXY(0 - i);
            result = CheckMarbleCanEnter(originPoint, currPoint, area.uniqueId, ignoreUnits);
            if (!result.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (result.tarPoint != noTarPoint)
                {
                    return result.tarPoint;
                }
            }

            if (failCount >= 2)
            {
                break;
            }
        }

        return tarPoint;
    }

    /// <summary>
    /// Models the marble as three parallel lines: the centre and ±0.204 sideways. The first pass
    /// finds how far the lines must run to reach the area. They are then shortened to the nearest
    /// such distance plus 0.204 and cast again. A shortened line that is blocked by another unit,
    /// or that reaches the area but fails CheckPointCanEnter, rejects the direction; otherwise the
    /// first accepted point, moved onto the centre line, is returned.
    /// </summary>
    private CheckCanEnterResult CheckMarbleCanEnter(Vector3 originPos, Vector3 tarPos, int tarId,
        List<int> ignoreUnits)
    {
        CheckCanEnterResult result = new CheckCanEnterResult();
        result.isGetTar = false;
        result.tarPoint = noTarPoint;

        List<Vector3> originPoss = new List<Vector3>();
        List<Vector3> tarPoss = new List<Vector3>();

        Vector3 totalSide = GetMarbleSidePoint(originPos, tarPos);

        Vector3 ofirstOri = originPos + totalSide;
        Vector3 ofirstTar = tarPos + totalSide;

        originPoss.Add(ofirstOri);
        tarPoss.Add(ofirstTar);

        originPoss.Add(originPos);
        tarPoss.Add(tarPos);

        Vector3 osecondOri = originPos - totalSide;
        Vector3 osecontTar = tarPos - totalSide;
        originPoss.Add(osecondOri);
        tarPoss.Add(osecontTar);


        //  看各线到终点的路程比例 取线到了终点的最短的
        int failCount = 0;
        float proportion = 1;
        for (int i = 0; i < originPoss.Count; ++i)
        {
            LinecastUnitResult data =
                GetLinecastUnit(originPoss[i], tarPoss[i], tarId, ignoreUnits, true, false);
            if (!data.isGetTar)
            {
                failCount++;
            }
            else
            {
                // needNext is true here, so when isGetNext is set the last hit is the unit behind
                // the area and the one before it is the area itself.
                int priority = data.isGetNext ? data.hits.Count - 2 : data.hits.Count - 1;
                if (priority >= data.hits.Count || priority < 0 || data.hits.Count==0)
                {
                    Debug.LogWarning($"{priority}___{data.isGetTar}___{data.isGetNext}____{data.units.Count}___{data.hits.Count}");
                }
                // Fraction of the 16-unit probe: an area met 6 units away gives (6 + 0.204) / 16 ≈
                // 0.388. The smallest fraction over the three lines is kept.
                float record = (MathTool.GetDistanceIgnoreZ(originPos, data.hits[priority].point) + 0.204f) / 16;
                if (record < proportion)
                {
                    proportion = record;
                }
            }
        }


        // At least one of the three lines must reach the area; the check fails only when all three
        // miss.
        result.isGetTar = (failCount < originPoss.Count);
        if(!result.isGetTar)
        {
            return result;
        }

        for (int i = 0; i < tarPoss.Count; ++i)
        {
            // Shortens each line in place to the chosen fraction of its length.
            tarPoss[i] = originPoss[i] + proportion * (tarPoss[i] - originPoss[i]);
        }

        int remianMarbleCount = 0;
        List<Vector3> ctrlPoses = new List<Vector3>();
        List<int> indexId = new List<int>();
        Vector3 hitPos = noTarPoint;
        // ignoreThis also excludes the area itself, so a shortened line that stops short of the
        // area is judged only on other blockers.
        List<int> ignoreThis = new List<int>();
        ignoreThis.AddRange(ignoreUnits);
        ignoreThis.Add(tarId);
        ; // 目标到目的地的球体线检测
        for (int i = 0; i < originPoss.Count; ++i)
        {
            LinecastUnitResult data =
                GetLinecastUnit(originPoss[i], tarPoss[i], tarId, ignoreUnits, true, true);
            if (!data.isGetTar)
            {
                failCount++;
                //  遇到障碍 障碍当球检测其他球是否可能抵达
                if (IsLineBlockWay(originPoss[i], tarPoss[i], ignoreThis))
                {
                    // A line that misses the area but meets another blocker counts against the
                    // direction; a line that simply stops short does not.
                    remianMarbleCount++;
                }
                continue;
            }

            // A point is produced only if the line's recorded units are the area alone, or the
            // area plus one unit behind it.
            hitPos = CheckPointCanEnter(data);
            if (hitPos == noTarPoint)
                remianMarbleCount++;
            else
            {
                indexId.Add(i);
                ctrlPoses.Add(hitPos);
            }
        }

        result.tarPoint = noTarPoint;
        if (remianMarbleCount > 0)
        {
            result.tarPoint = noTarPoint;
        }
        else
        {
            if (ctrlPoses.Count > 0)
            {
                // ctrlPoses[0] may lie on an offset side line. Adding originPos − originPoss[i]
                // shifts it by the side offset onto the centre line.
                result.tarPoint = ctrlPoses[0] + (originPos - originPoss[indexId[0]]);
            }
        }

        return result;
    }

    /// <summary>
    /// Check the point can check into area and return the right point or noTarPoint.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private Vector3 CheckPointCanEnter(LinecastUnitResult data)
    {
        Vector3 tarPoint = noTarPoint;
        if (!data.isGetTar)
        {
            return tarPoint;
        }

        // Allows only the area (plus the following unit when isGetNext) on the line; any extra
        // recorded blocker rejects. With a following unit, its centre must be more than 0.204 from
        // the area's centre, or no point is computed.
        int checkUnitCount = data.isGetNext ? 2 : 1;
        int totalUnitCount = data.units.Count;
        if (totalUnitCount > checkUnitCount)
        {
            return tarPoint;
        }

        bool isCanCalculate = false;
        int checkIndex;
        if (data.isGetNext)
        {
            checkIndex = totalUnitCount - 2;
            if (0.204f < MathTool.GetDistanceIgnoreZ(data.units[totalUnitCount - 1].unitInfo.componentTransform.CurrPos,
                    data.units[checkIndex].unitInfo.componentTransform.CurrPos))
                isCanCalculate = true;
        }
        else
        {
            checkIndex = totalUnitCount - 1;
            isCanCalculate = true;
        }

        if (isCanCalculate)
        {
            Vector3 interPoint = new Vector3(data.hits[checkIndex].point.x, data.hits[checkIndex].point.y);
            Vector3 interOffset = data.originPos - interPoint;
            // bestPoint lies 6 units beyond the entry point along the direction of travel; e.g.
            // entry (2,0) from origin (0,0) gives (8,0). Casting from there back to the entry on
            // the area's layer finds where the line exits the area.
            Vector3 bestPoint = interPoint - new Vector3(interOffset.x, interOffset.y) * (6f / interOffset.magnitude);
            Vector3 tarPointPlanA = GetHitTarPoint(bestPoint, interPoint, data.units[checkIndex]);

            if (tarPointPlanA != noTarPoint)
            {
                // Midpoint of the entry and exit points, i.e. the middle of the chord the line
                // cuts through the area.
                tarPoint = (interPoint + tarPointPlanA) * 0.5f;
            }
        }

        return tarPoint;
    }

    /// <summary>
    /// 检测球是否可以撞到单位
    /// ignoreUnits 设计位置用于拦截线的单位，但是拦截线的单位并非必要的
    /// </summary>
    /// <returns></returns>
    private Vector3 CanMarbleHitUnit(PlayerMarbleInfo marble, GameUnitInfo unit, List<int> ignoreUnits)
    {
        // Same sweep as CanMarbleEnterArea, but the accepted point is the contact point on the
        // unit's edge that CheckMarbleCanHit returns.
        Vector3 tarPoint = noTarPoint;
        //get basic point
        Vector3 totalDir = unit.componentTransform.CurrPos - marble.componentTransform.CurrPos;
        Vector3 originPoint = marble.componentTransform.CurrPos;
        Vector3 standardPoint = originPoint + new Vector3(totalDir.x, totalDir.y) * (16f / totalDir.magnitude);

        // Changes the caller's list by adding the cue marble's id, which is why callers pass a new
        // or refilled list each time.
        ignoreUnits.Add(marble.uniqueId);

        Vector3 currPoint;
        CheckCanHitResult result;
        int failCount = 0;
        for (int i = 0; i < 90; i += 3)
        {
            failCount = 0;
            currPoint = standardPoint.Vector3RotateInXY(i);
            result = CheckMarbleCanHit(originPoint, currPoint, unit.uniqueId, ignoreUnits);
            if (!result.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (result.tarPoint != noTarPoint)
                {
                    return result.tarPoint;
                }
            }

            currPoint = standardPoint.Vector3RotateInXY(0 - i);
            result = CheckMarbleCanHit(originPoint, currPoint, unit.uniqueId, ignoreUnits);
            if (!result.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (result.tarPoint != noTarPoint)
                {
                    return result.tarPoint;
                }
            }

            if (failCount >= 2)
            {
                break;
            }
        }

        return tarPoint;
    }

    /// <summary>
    /// Same three-line, two-pass scheme as CheckMarbleCanEnter, but with needNext false, so casts
    /// stop at the unit. The accepted point is where the line touches the unit, from
    /// CheckPointCanHit.
    /// </summary>
    private CheckCanHitResult CheckMarbleCanHit(Vector3 originPos, Vector3 tarPos, int tarId,
        List<int> ignoreUnits)
    {
        CheckCanHitResult result = new CheckCanHitResult();

        List<Vector3> originPoss = new List<Vector3>();
        List<Vector3> tarPoss = new List<Vector3>();
        Vector3 totalSide = GetMarbleSidePoint(originPos, tarPos);

        Vector3 ofirstOri = originPos + totalSide;
        Vector3 ofirstTar = tarPos + totalSide;
        originPoss.Add(ofirstOri);
        tarPoss.Add(ofirstTar);

        originPoss.Add(originPos);
        tarPoss.Add(tarPos);

        Vector3 osecondOri = originPos - totalSide;
        Vector3 osecontTar = tarPos - totalSide;
        originPoss.Add(osecondOri);
        tarPoss.Add(osecontTar);


        //  看各线到终点的路程比例 取线到了终点的最短的
        int failCount = 0;
        float proportion = 1;
        for (int i = 0; i < originPoss.Count; ++i)
        {
            var data = GetLinecastUnit(originPoss[i], tarPoss[i], tarId, ignoreUnits, false, false);
            if (!data.isGetTar)
            {
                failCount++;
            }
            else
            {
                // With needNext false, isGetNext is never set, so this picks the last recorded
                // unit, the target.
                int priority = data.isGetNext ? data.units.Count - 2 : data.units.Count - 1;
                float record = (MathTool.GetDistanceIgnoreZ(originPos, data.hits[priority].point) + 0.204f) / 16;
                if (record < proportion)
                {
                    proportion = record;
                }
            }
        }

        result.isGetTar = (failCount < originPoss.Count);
        if (!result.isGetTar)
        {
            return result;
        }


        for (int i = 0; i < tarPoss.Count; ++i)
        {
            tarPoss[i] = originPoss[i] + proportion * (tarPoss[i] - originPoss[i]);
        }

        int remianMarbleCount = 0;
        List<Vector3> ctrlPoses = new List<Vector3>();
        List<int> indexId = new List<int>();
        Vector3 hitPos = noTarPoint;
        
        List<int> ignoreThis = new List<int>();
        ignoreThis.AddRange(ignoreUnits);
        ignoreThis.Add(tarId);
        ; // 目标到目的地的球体线检测
        for (int i = 0; i < originPoss.Count; ++i)
        {
            var data = GetLinecastUnit(originPoss[i], tarPoss[i], tarId, ignoreUnits, false, true);
            if (!data.isGetTar)
            {
                failCount++;
                //  遇到障碍 障碍当球检测其他球是否可能抵达
                if (IsLineBlockWay(originPoss[i], tarPoss[i], ignoreThis))
                {
                    remianMarbleCount++;
                }
                continue;
            }

            hitPos = CheckPointCanHit(data);
            if (hitPos == noTarPoint)
                remianMarbleCount++;
            else
            {
                indexId.Add(i);
                ctrlPoses.Add(hitPos);
            }
        }

        result.tarPoint = noTarPoint;
        if (remianMarbleCount > 0)
        {
            result.tarPoint = noTarPoint;
        }
        else
        {
            if (ctrlPoses.Count > 0)
            {
                result.tarPoint = ctrlPoses[0] + (originPos - originPoss[indexId[0]]);
            }
        }

        return result;
    }

    /// <summary>
    /// Called only with needNext false, so isGetNext is false here. The line passes only when the
    /// target is its single recorded unit, and the result is that contact point with z = 0.
    /// </summary>
    private Vector3 CheckPointCanHit(LinecastUnitResult data)
    {
        Vector3 tarPoint = noTarPoint;
        if (!data.isGetTar)
        {
            return tarPoint;
        }

        int checkUnitCount = data.isGetNext ? 2 : 1;
        int totalUnitCount = data.units.Count;
        if (totalUnitCount > checkUnitCount)
        {
            return tarPoint;
        }

        bool isCanCalculate = false;
        int checkIndex;
        if (data.isGetNext)
        {
            checkIndex = totalUnitCount - 2;
            if (0.2f < MathTool.GetDistanceIgnoreZ(data.units[totalUnitCount - 1].unitInfo.componentTransform.CurrPos,
                    data.units[checkIndex].unitInfo.componentTransform.CurrPos))
                isCanCalculate = true;
        }
        else
        {
            checkIndex = totalUnitCount - 1;
            isCanCalculate = true;
        }

        if (isCanCalculate)
        {
            tarPoint = new Vector3(data.hits[checkIndex].point.x, data.hits[checkIndex].point.y);
        }

        return tarPoint;
    }

    /// <summary>
    /// 检测我方球是否可以撞到敌方单位进入目标  且不产生第二次（带第二次的情况交由正式方法检测）
    /// </summary>
    /// <param name="selfMarble"></param>
    /// <param name="tarMarbleInfo"></param>
    /// <param name="tarAreaInfo"></param>
    private CanHitMarbleToEnterAreaResult CanHitMarbleToEnterArea(PlayerMarbleInfo selfMarble,
        PlayerMarbleInfo tarMarbleInfo, GameUnitInfo tarAreaInfo)
    {
        CanHitMarbleToEnterAreaResult result = new CanHitMarbleToEnterAreaResult();
        result.hitPos = noTarPoint;

        Vector3 totalDir = tarAreaInfo.componentTransform.CurrPos - tarMarbleInfo.componentTransform.CurrPos;
        Vector3 originPoint = tarMarbleInfo.componentTransform.CurrPos;
        Vector3 standardPoint =
            originPoint + new Vector3(totalDir.x, totalDir.y) * (16f / totalDir.magnitude);

        Vector3 currPoint;
        List<int> ignoreUnits = new List<int>() { tarMarbleInfo.uniqueId };

        CheckCanEnterResult checkResult;
        int failCount = 0;
        for (int i = 0; i < 90; i += 3)
        {
            failCount = 0;
            currPoint = standardPoint.Vector3RotateInXY(i);
            checkResult = CheckMarbleCanEnter(originPoint, currPoint, tarAreaInfo.uniqueId, ignoreUnits);
            if (!checkResult.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (checkResult.tarPoint != noTarPoint)
                {
                    result.hitPos = MathTool.GetForceMarblePoint(tarMarbleInfo.componentTransform.CurrPos, checkResult.tarPoint);
                    result.toEnterPos = checkResult.tarPoint;
                    if (GetAngleBetweenThree(selfMarble.componentTransform.CurrPos, result.hitPos,  checkResult.tarPoint) <
                        GetMarbleCanHitAnlge(selfMarble.componentTransform.CurrPos,
                            tarMarbleInfo.componentTransform.CurrPos))
                    {
                        if (!IsMarbleBlockWay(selfMarble.componentTransform.CurrPos, result.hitPos,
                                new List<int>() { selfMarble.uniqueId, tarMarbleInfo.uniqueId }))
                        {
                            return result;
                        }
                    }
                }
            }

            currPoint = standardPoint.Vector3RotateInXY(0 - i);
            checkResult = CheckMarbleCanEnter(originPoint, currPoint, tarAreaInfo.uniqueId, ignoreUnits);
            if (!checkResult.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (checkResult.tarPoint != noTarPoint)
                {
                    result.hitPos = MathTool.GetForceMarblePoint(tarMarbleInfo.componentTransform.CurrPos, checkResult.tarPoint);
                    result.toEnterPos = checkResult.tarPoint;
                    if (GetAngleBetweenThree(selfMarble.componentTransform.CurrPos, result.hitPos, checkResult.tarPoint) <
                        GetMarbleCanHitAnlge(selfMarble.componentTransform.CurrPos,
                            tarMarbleInfo.componentTransform.CurrPos))
                    {
                        if (!IsMarbleBlockWay(selfMarble.componentTransform.CurrPos, result.hitPos,
                                new List<int>() { selfMarble.uniqueId, tarMarbleInfo.uniqueId }))
                        {
                            return result;
                        }
                    }
                }
            }

            if (failCount >= 2)
            {
                break;
            }
        }

        result.hitPos = noTarPoint;
        return result;
    }

    /// <summary>
    /// 检测我方球是否可以撞到敌方单位进入目标， 且不产生第二次（带第二次的情况交由正式方法检测）
    /// 限定角度要求
    /// </summary>
    /// <param name="selfMarble"></param>
    /// <param name="tarMarbleInfo"></param>
    /// <param name="tarAreaInfo"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    private CanHitMarbleToEnterAreaResult CanHitMarbleToEnterArea_LimitAngle(PlayerMarbleInfo selfMarble,
        PlayerMarbleInfo tarMarbleInfo, AIAreaInfo tarAreaInfo, float angle)
    {
        // Plans a two-ball shot into an AI area. It sweeps entry lines from the target marble
        // toward the area as CanMarbleEnterArea does, and derives hitPos from each entry point
        // with MathTool.GetForceMarblePoint. A candidate is accepted when the target's travel is
        // within angle of the area's para1 vector, the cut at hitPos is below
        // GetMarbleCanHitAnlge, and the cue's three-line path to hitPos is clear apart from both
        // marbles.
        CanHitMarbleToEnterAreaResult result = new CanHitMarbleToEnterAreaResult();
        result.hitPos = noTarPoint;

        Vector3 totalDir = tarAreaInfo.componentTransform.CurrPos - tarMarbleInfo.componentTransform.CurrPos;
        Vector3 originPoint = tarMarbleInfo.componentTransform.CurrPos;
        Vector3 standardPoint =
            originPoint + new Vector3(totalDir.x, totalDir.y) * (16f / totalDir.magnitude);

        Vector3 currPoint;
        List<int> ignoreUnits = new List<int>() { tarMarbleInfo.uniqueId };

        CheckCanEnterResult checkResult;
        int failCount = 0;
        for (int i = 0; i < 90; i += 3)
        {
            failCount = 0;
            currPoint = standardPoint.Vector3RotateInXY(i);
            checkResult = CheckMarbleCanEnter(originPoint, currPoint, tarAreaInfo.uniqueId, ignoreUnits);
            if (!checkResult.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (checkResult.tarPoint != noTarPoint)
                {
                    result.hitPos = MathTool.GetForceMarblePoint(tarMarbleInfo.componentTransform.CurrPos, checkResult.tarPoint);
                    result.toEnterPos = checkResult.tarPoint;
                    var checkPoint =
                        checkResult.tarPoint - tarMarbleInfo.componentTransform.CurrPos;
                    // Direction limit example: para1 (0,1) and travel (1,1) are 45° apart, which
                    // fails a 30° limit.
                    if (Vector3.Angle(tarAreaInfo.staticData.para1, checkPoint) <= angle)
                    {
                        //  hitPos 只是一个方向上的点
                        if (GetAngleBetweenThree(selfMarble.componentTransform.CurrPos,
                                result.hitPos, checkResult.tarPoint) <
                            GetMarbleCanHitAnlge(selfMarble.componentTransform.CurrPos,
                                tarMarbleInfo.componentTransform.CurrPos))
                        {
                            if (!IsMarbleBlockWay(selfMarble.componentTransform.CurrPos, result.hitPos,
                                    new List<int>() { selfMarble.uniqueId, tarMarbleInfo.uniqueId }))
                            {
                                return result;
                            }
                        }
                    }
                }
            }

            currPoint = standardPoint.Vector3RotateInXY(0 - i);
            checkResult = CheckMarbleCanEnter(originPoint, currPoint, tarAreaInfo.uniqueId, ignoreUnits);
            if (!checkResult.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (checkResult.tarPoint != noTarPoint)
                {
                    result.hitPos = MathTool.GetForceMarblePoint(tarMarbleInfo.componentTransform.CurrPos, checkResult.tarPoint);
                    result.toEnterPos = checkResult.tarPoint;
                    
                    var checkPoint = checkResult.tarPoint - tarMarbleInfo.componentTransform.CurrPos;
                    if (Vector3.Angle(tarAreaInfo.staticData.para1, checkPoint) <= angle)
                    {
                        if (GetAngleBetweenThree(selfMarble.componentTransform.CurrPos, result.hitPos,  checkResult.tarPoint) <
                            GetMarbleCanHitAnlge(selfMarble.componentTransform.CurrPos,
                                tarMarbleInfo.componentTransform.CurrPos))
                        {
                            if (!IsMarbleBlockWay(selfMarble.componentTransform.CurrPos, result.hitPos,
                                    new List<int>() { selfMarble.uniqueId, tarMarbleInfo.uniqueId }))
                            {
                                return result;
                            }
                        }
                    }
                }
            }

            if (failCount >= 2)
            {
                break;
            }
        }

        result.hitPos = noTarPoint;
        return result;
    }
    
    /// <summary>
    /// True when any of the three parallel lines (centre and ±0.204 sideways) meets a unit with
    /// willBlockWay that is not in the ignore list.
    /// </summary>
    public bool IsMarbleBlockWay(Vector3 originPos, Vector3 tarPos, List<int> ingoreUnits)
    {
        List<Vector3> originPoss = new List<Vector3>();
        List<Vector3> tarPoss = new List<Vector3>();

        Vector3 totalSide = GetMarbleSidePoint(originPos, tarPos);

        Vector3 firstOri = originPos + totalSide;
        Vector3 firstTar = tarPos + totalSide;
        originPoss.Add(firstOri);
        tarPoss.Add(firstTar);

        originPoss.Add(originPos);
        tarPoss.Add(tarPos);

        Vector3 secondOri = originPos - totalSide;
        Vector3 secondTar = tarPos - totalSide;
        originPoss.Add(secondOri);
        tarPoss.Add(secondTar);

        //  插入的阻隔判定
        for (int i = 0; i < originPoss.Count; ++i)
        {
            if (IsLineBlockWay(originPoss[i], tarPoss[i], ingoreUnits))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A single line is blocked when the list overload of GetLinecastUnit finds at least one such
    /// unit.
    /// </summary>
    public bool IsLineBlockWay(Vector3 originPos, Vector3 tarPos, List<int> ingoreUnits)
    {
        return GetLinecastUnit(originPos, tarPos, ingoreUnits).Count > 0;
    }

    /// <summary>
    /// 检测我方球是否可以撞到敌方球撞到自己的区域
    /// </summary>
    private CanHitMarbleToHitUnitResult CanHitMarbleToHitUnit(PlayerMarbleInfo selfMarble, PlayerMarbleInfo tarMarbleInfo,
        GameUnitInfo tarAreaInfo, List<int> ignoreUnits)
    {
        // Same search as the area version, without the para1 limit, aiming the target at a unit's
        // edge through CheckMarbleCanHit.
        CanHitMarbleToHitUnitResult result = new CanHitMarbleToHitUnitResult();
        result.hitPos = noTarPoint;

        Vector3 totalDir =
            tarAreaInfo.componentTransform.CurrPos - tarMarbleInfo.componentTransform.CurrPos;
        Vector3 originPoint = tarMarbleInfo.componentTransform.CurrPos;
        Vector3 standardPoint =
            originPoint + new Vector3(totalDir.x, totalDir.y) * (16f / totalDir.magnitude);

        // Changes the caller's list: the target marble's id is appended, so the target is not
        // counted as a blocker on its own path.
        ignoreUnits.Add(tarMarbleInfo.uniqueId);

        Vector3 currPoint;
        CheckCanHitResult checkResult;
        int failCount = 0;
        for (int i = 0; i < 90; i += 3)
        {
            failCount = 0;
            currPoint = standardPoint.Vector3RotateInXY(i);
            checkResult = CheckMarbleCanHit(originPoint, currPoint, tarAreaInfo.uniqueId, ignoreUnits);
            if (!checkResult.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (checkResult.tarPoint != noTarPoint)
                {
                    result.hitPos = MathTool.GetForceMarblePoint(tarMarbleInfo.componentTransform.CurrPos, checkResult.tarPoint);
                    result.toHitPos = checkResult.tarPoint;
                    // The turn at hitPos, measured by GetAngleBetweenThree, must stay under the
                    // limit for this cue-to-target distance, and the cue's path must be clear of
                    // everything except the two marbles.
                    if (GetAngleBetweenThree(selfMarble.componentTransform.CurrPos, result.hitPos, checkResult.tarPoint) <
                        GetMarbleCanHitAnlge(selfMarble.componentTransform.CurrPos,
                            tarMarbleInfo.componentTransform.CurrPos))
                    {
                        if (!IsMarbleBlockWay(selfMarble.componentTransform.CurrPos, result.hitPos,
                                new List<int>() { selfMarble.uniqueId, tarMarbleInfo.uniqueId }))
                        {
                            return result;
                        }
                    }
                }
            }

            currPoint = standardPoint.Vector3RotateInXY(0 - i);
            checkResult = CheckMarbleCanHit(originPoint, currPoint, tarAreaInfo.uniqueId, ignoreUnits);
            if (!checkResult.isGetTar)
            {
                failCount++;
            }
            else
            {
                if (checkResult.tarPoint != noTarPoint)
                {
                    result.hitPos = MathTool.GetForceMarblePoint(tarMarbleInfo.componentTransform.CurrPos, checkResult.tarPoint);
                    result.toHitPos = checkResult.tarPoint;
                    if (GetAngleBetweenThree(selfMarble.componentTransform.CurrPos, result.hitPos, checkResult.tarPoint) <
                        GetMarbleCanHitAnlge(selfMarble.componentTransform.CurrPos,
                            tarMarbleInfo.componentTransform.CurrPos))
                    {
                        if (!IsMarbleBlockWay(selfMarble.componentTransform.CurrPos, result.hitPos,
                                new List<int>() { selfMarble.uniqueId, tarMarbleInfo.uniqueId }))
                        {
                            return result;
                        }
                    }
                }
            }

            if (failCount >= 2)
            {
                break;
            }
        }

        result.hitPos = noTarPoint;
        return result;
    }

    #endregion 获取球和单位相关点的方法

    #region 计算数值

    //calculate force with the distance and the character of marble after you kow the direction
    private float GetForceRateByDis(float dis, PlayerMarbleInfo marble, float addValue)
    {
        // Base rate rises with distance in bands and is randomised within each band: dis 1.2 gives
        // 0.5 to 0.7, and dis ≥ 3 gives 1.
        float rate = 1f;
        if (dis >= 3)
        {
            rate = 1f;
        }
        else if (dis > 2.5f)
        {
            rate = Random.Range(0.9f, 1f);
        }
        else if (dis > 2f)
        {
            rate = Random.Range(0.7f, 0.9f);
        }
        else if (dis > 1.5)
        {
            rate = Random.Range(0.6f, 0.8f);
        }
        else if (dis > 1f)
        {
            rate = Random.Range(0.5f, 0.7f);
        }
        else if (dis > 0.5f)
        {
            rate = Random.Range(0.3f, 0.5f);
        }
        else
        {
            rate = Random.Range(0.15f, 0.3f);
        }

        // A bonus (the cut-angle bonus or a fixed value) is added before scaling.
        rate += addValue;

        float maxVelocity = (float)marble.componentMarbleMove.TotalMaxSpeed;
        // Negative or over-limit top speeds are replaced by the configured maximum shot velocity.
        if (maxVelocity < 0 || maxVelocity > SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity)
        {
            maxVelocity = SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity;
        }

        // Example: base 0.6 plus 0.2 gives 0.8; × 20 / top speed 32 gives 0.5. The result stays in
        // (0, 1], and a non-positive value becomes 0.03.
        rate = rate * standardAIForce / maxVelocity;
        if (rate <= 0)
        {
            rate = 0.03f;
        }
        if (rate>1f)
        {
            rate =1f;
        }
        return rate;
    }

    private float GetArriveForceRateByDis(float dis, PlayerMarbleInfo marble)
    {
        // Estimates the rate that stops the marble after dis. It combines MarbleFirctionRate with
        // the current map part's firction, weighted by the marble's drag profile.
        float mapPartFirction = marble.componentMarbleMove.MarbleFirctionRate;
        float drugReduceRate = 0;
        //calculate last drug rate
        for (int i = 0; i < marble.staticData.speedPer.Count; i++)
        {
            // Weighted sum over speed bands: speedPer [0.6, 0.2] with mapDragRate [a, b] gives
            // 0.4a + 0.4b + 0.2, the last speedPer being added on its own.
            if (i == 0)
            {
                drugReduceRate += (1 - marble.staticData.speedPer[i]) * marble.staticData.mapDragRate[i];
            }
            else
            {
                drugReduceRate += (marble.staticData.speedPer[i - 1] - marble.staticData.speedPer[i]) *
                                  marble.staticData.mapDragRate[i];
            }

            if (i == marble.staticData.speedPer.Count - 1)
            {
                drugReduceRate += marble.staticData.speedPer[i]; //最后一个值必须加
            }
        }

        // The map part's friction is scaled by the drag sum, and MarbleFirctionRate is added on
        // top.
        float marbleFirction = marble.CurrMapPart.mapInfo.staticData.firction * drugReduceRate;
        float totalFirction = mapPartFirction + marbleFirction;

        //friction = 1/2*a*t
        //dis = 1/2*a{(v/a)方}
        //f = ma  m=1
        float mulValue = dis * totalFirction;
        float maxSpeed = (float)marble.componentMarbleMove.TotalMaxSpeed;
        // Example: dis 5 with total friction 2 and top speed 20 gives 0.5. The result is capped at
        // 1, and a negative value becomes 0.1.
        float arriveRate = mulValue / maxSpeed;
        if (arriveRate < 0)
        {
            arriveRate = 0.1f;
        }

        if (arriveRate > 1)
        {
            arriveRate = 1;
        }

        return arriveRate;
    }

    private float GetAddForceRateByAngle(float angle)
    {
        // Extra force for sharper cuts in 5° steps: 57° adds 0.1, 72° adds 0.4, 80° adds 0.5, and
        // 55° or less adds nothing.
        float add = 0;
        if (angle > 75)
        {
            add = 0.5f;
        }
        else if (angle > 70)
        {
            add = 0.4f;
        }
        else if (angle > 65)
        {
            add = 0.3f;
        }
        else if (angle > 60)
        {
            add = 0.2f;
        }
        else if (angle > 55)
        {
            add = 0.1f;
        }

        return add;
    }

    /// <summary>
    /// 获得的点用于后面射线检测
    /// </summary>
    /// <returns></returns>
    private Vector3 GetMarbleSidePoint(Vector3 origin, Vector3 tar)
    {
        // Returns a 0.204-long offset perpendicular to origin→tar, used to place the two side
        // lines of a marble-wide corridor. Straight up gives (0.204, 0), straight left (0, 0.204),
        // straight right (0, −0.204), and up-right at 45° about (0.144, −0.144).
        float angle = 0;
        if (tar.y >= origin.y)
        {
            angle = Vector3.Angle(tar - origin, Vector3.left);
        }
        else
        {
            angle = Vector3.Angle(tar - origin, Vector3.right);
        }

        float offX = Mathf.Sin(angle * Mathf.Deg2Rad) * 0.204f;
        float offY = Mathf.Cos(angle * Mathf.Deg2Rad) * 0.204f;
        return new Vector3(offX, offY);
    }

    private Vector3 GetUnitCanShotSidePoint(Vector3 origin, Vector3 tar, float radius)
    {
        float angle = 0;
        float offset = radius + radius;
        if (0.204f > radius)
            offset = radius + 0.204f;
        if (tar.y >= origin.y)
        {
            angle = Vector3.Angle(tar - origin, Vector3.left);
        }
        else
        {
            angle = Vector3.Angle(tar - origin, Vector3.right);
        }

        float offX = Mathf.Sin(angle * Mathf.Deg2Rad) * offset;
        float offY = Mathf.Cos(angle * Mathf.Deg2Rad) * offset;
        return new Vector3(offX, offY);
    }

    private float GetAngleBetweenThree(Vector3 vec1, Vector3 vec2, Vector3 vec3)
    {
        // Turn angle at vec2 between the legs vec1→vec2 and vec2→vec3. (0,0), (1,0), (2,0) gives
        // 0, a straight line; (0,0), (1,0), (1,1) gives 90.
        return Vector3.Angle(vec2 - vec1, vec3 - vec2);
    }

    /// <summary>
    /// 0.204是指球的纯直径值
    /// </summary>
    /// <returns></returns>
    private float GetMarbleCanHitAnlge(Vector3 origin, Vector3 tar)
    {
        // Takes half the distance between the two marbles, then acos(0.204 / half) minus a 3°
        // margin. Marbles 4 apart give acos(0.102) ≈ 84.1°, so 81.1°. Under 0.408 apart the ratio
        // exceeds 1, Mathf.Acos yields NaN, and any < comparison against it is false, so no cut is
        // accepted.
        float dis = MathTool.GetDistanceIgnoreZ(origin, tar) * 0.5f;
        float angle = Mathf.Acos(0.204f / dis) * Mathf.Rad2Deg - 3f;
        return angle;
    }

    #endregion 计算数值

    #region 处理AI 辅助方法

    private IEnumerator SimulateBehavior()
    {
        // Waits the controller's pre-control time plus 0.8 s, then frame by frame while a guide
        // wait is active, so the board is read only after both.
        yield return new WaitForSeconds(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.BeforeCtrlWaitTime + 0.8f);
        while (SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.IsOnGuideWait)
        {
            yield return 0;
        }

        // The behaviour is chosen once here, and the board is not checked again during the
        // animation.
        AIDoBehavior behaveData = GetAIBehavior();
        yield return new WaitForSeconds(0.1f);
        GamePlayCtrl.SelectMarble(behaveData.marbleIndex);
        yield return new WaitForSeconds(0.3f);
        // The arrow is shown opposite the shot, like a drag direction; the push itself uses the
        // unflipped forceDir.
        Vector3 tarDir = behaveData.forceDir * -1;
        float disRate = 0;
        float forceRate = 0;

        GamePlayCtrl.ShowCtrlInfoItem(tarDir, 0, forceRate * behaveData.forceRate, GamePlayCtrl.maxForceValue,
            outOfScreen);
        float maxCtrlTime = 0.3f;
        float currCtrlTime = 0;
        // Ramps the shown force from 0 to the chosen rate over 0.3 s, counting only time outside
        // guide waits. forceRate is recomputed after the final increment, so it is 1 when the loop
        // ends and the animations get the full behaviour rate.
        while (currCtrlTime < maxCtrlTime)
        {
            CheckGuideWhenReadyShot();
            if (!SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.IsOnGuideWait)
            {
                currCtrlTime += Time.deltaTime;
            }

            yield return 0;
            forceRate = currCtrlTime / maxCtrlTime;
            if (forceRate > 1)
            {
                forceRate = 1;
            }

            GamePlayCtrl.ChangeCtrlInfoItem(tarDir, 0,
                forceRate * behaveData.forceRate,
                forceRate * behaveData.forceRate * GamePlayCtrl.maxForceValue,
                Vector2.zero);
        }

        // The int range gives 1 to 3: a direction-and-force wobble, a direction-only wobble, or a
        // force-only wobble.
        int ctrlDetail = Random.Range(1, 4);
        switch (ctrlDetail)
        {
            case 1:
                yield return AIBehavior_1(tarDir, disRate, forceRate * behaveData.forceRate,
                    forceRate * behaveData.forceRate * GamePlayCtrl.maxForceValue, Vector2.zero);
                break;
            case 2:
                yield return AIBehavior_2(tarDir, disRate, forceRate * behaveData.forceRate,
                    forceRate * behaveData.forceRate * GamePlayCtrl.maxForceValue, Vector2.zero);
                break;
            case 3:
                yield return AIBehavior_3(tarDir, disRate, forceRate * behaveData.forceRate,
                    forceRate * behaveData.forceRate * GamePlayCtrl.maxForceValue, Vector2.zero);
                break;
            default:
                yield return AIBehavior_3(tarDir, disRate, forceRate * behaveData.forceRate,
                    forceRate * behaveData.forceRate * GamePlayCtrl.maxForceValue, Vector2.zero);
                break;
        }

        yield return new WaitForSeconds(1f);
        GamePlayCtrl.HideCtrlInfoItem(true);
        finalForceDir = behaveData.forceDir;
        AIbehavior_Extend();
        while (SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.IsOnGuideWait)
        {
            yield return 0;
        }

        // The force vector is direction × rate × maxForceValue; e.g. rate 0.5 with maxForceValue
        // 10 pushes with length 5. aiAction is then cleared so StopAI has nothing left to stop.
        GamePlayCtrl.PlayerPushMarble(finalForceDir * behaveData.forceRate * GamePlayCtrl.maxForceValue);
        SingletonMono<LineDraw>.Instance.ClearLine();
        aiAction = null;
    }

    private IEnumerator AIBehavior_1(Vector3 tarDir, float disRate, float forceRate, float forceValue,
        Vector2 mousePos)
    {
        // Three legs of 0.4 s, 0.8 s and 0.4 s. The arrow swings 5–15° to one side while the force
        // moves to a random value below or above the real one, then swings to the other side with
        // the opposite force, and finally returns exactly to tarDir and forceRate.
        int angleRandomType = Random.Range(1, 3);
        int forceRandomType = Random.Range(1, 3);

        Vector3 beginShowDir = tarDir;
        Vector3 tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(0 - angleEnd, 0 - angleBegin));
        if (angleRandomType != 1)
        {
            tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(angleBegin, angleEnd));
        }

        Vector3 currShowDir = beginShowDir;
        float originForceRate = forceRate;
        float tarForceRate = Random.Range(0, forceRate);
        if (forceRandomType != 1)
        {
            tarForceRate = Random.Range(forceRate, 1);
        }

        float forceValueRate = originForceRate;
        float maxTime = 0.4f;
        float currTime = 0;
        float rate = 0f;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currShowDir = Vector3.Lerp(beginShowDir, tarShowDir, rate);
            forceValueRate = originForceRate + (rate) * (tarForceRate - originForceRate);
            // The shown value is scaled by forceValueRate / forceRate so it keeps the same ratio
            // to the real forceValue as the rate does.
            GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceValueRate,
                forceValueRate / forceRate * forceValue, mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        currShowDir = tarShowDir;
        forceValueRate = tarForceRate;

        originForceRate = tarForceRate;
        GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceValueRate, forceValueRate / forceRate * forceValue,
            mousePos);
        tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(angleEnd, angleBegin));
        if (angleRandomType != 1)
        {
            tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(0 - angleEnd, 0 - angleBegin));
        }

        beginShowDir = currShowDir;

        tarForceRate = Random.Range(forceRate, 1);
        if (forceRandomType != 1)
        {
            tarForceRate = Random.Range(0, forceRate);
        }

        maxTime = 0.8f;
        currTime = 0;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currShowDir = Vector3.Lerp(beginShowDir, tarShowDir, rate);
            forceValueRate = originForceRate + (rate) * (tarForceRate - originForceRate);
            GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceValueRate,
                forceValueRate / forceRate * forceValue, mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }


        currShowDir = tarShowDir;
        forceValueRate = tarForceRate;

        originForceRate = tarForceRate;
        GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceValueRate, forceValueRate / forceRate * forceValue,
            mousePos);

        beginShowDir = currShowDir;
        tarShowDir = tarDir;
        tarForceRate = forceRate;
        maxTime = 0.4f;
        currTime = 0;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currShowDir = Vector3.Lerp(beginShowDir, tarShowDir, rate);
            forceValueRate = originForceRate + (rate) * (tarForceRate - originForceRate);
            GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceValueRate,
                forceValueRate / forceRate * forceValue, mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, forceRate, forceValue,
            mousePos);
    }

    private IEnumerator AIBehavior_2(Vector3 tarDir, float disRate, float forceRate, float forceValue,
        Vector2 mousePos)
    {
        // Direction-only wobble with the same 0.4 s, 0.8 s, 0.4 s timing; the force stays fixed
        // throughout.
        int angleRandomType = Random.Range(1, 3);

        Vector3 beginShowDir = tarDir;
        Vector3 currShowDir = beginShowDir;
        Vector3 tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(0 - angleEnd, 0 - angleBegin));
        if (angleRandomType != 1)
        {
            tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(angleBegin, angleEnd));
        }

        float maxTime = 0.4f;
        float currTime = 0;
        float rate = 0;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currShowDir = Vector3.Lerp(beginShowDir, tarShowDir, rate);
            GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue,
                mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        currShowDir = tarShowDir;
        GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue,
            mousePos);

        maxTime = 0.8f;
        currTime = 0;
        tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(angleEnd, angleBegin));
        if (angleRandomType != 1)
        {
            tarShowDir = beginShowDir.Vector3RotateInXY(Random.Range(0 - angleEnd, 0 - angleBegin));
        }

        beginShowDir = currShowDir;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currShowDir = Vector3.Lerp(beginShowDir, tarShowDir, rate);
            GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue,
                mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        currShowDir = tarShowDir;
        GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue,
            mousePos);

        beginShowDir = currShowDir;
        maxTime = 0.4f;
        currTime = 0;
        tarShowDir = tarDir;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currShowDir = Vector3.Lerp(beginShowDir, tarShowDir, rate);
            GamePlayCtrl.ChangeCtrlInfoItem(currShowDir, disRate, forceRate, forceValue,
                mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, forceRate, forceValue,
            mousePos);
    }

    private IEnumerator AIBehavior_3(Vector3 tarDir, float disRate, float forceRate, float forceValue,
        Vector2 mousePos)
    {
        // Force-only wobble with the same timing; the direction stays at tarDir, and the last leg
        // returns the force exactly to forceRate.
        int forceRandomType = Random.Range(1, 3);
        float originForceRate = forceRate;
        float tarForceRate = Random.Range(0, forceRate);
        if (forceRandomType != 1)
        {
            tarForceRate = Random.Range(forceRate, 1);
        }

        float currForceRate = originForceRate;
        float maxTime = 0.4f;
        float currTime = 0;
        float rate = 0f;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currForceRate = originForceRate + (rate) * (tarForceRate - originForceRate);
            GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, currForceRate, currForceRate / forceRate * forceValue,
                mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        currForceRate = tarForceRate;
        originForceRate = tarForceRate;
        GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, currForceRate, currForceRate / forceRate * forceValue,
            mousePos);

        tarForceRate = Random.Range(forceRate, 1);
        if (forceRandomType != 1)
        {
            tarForceRate = Random.Range(0, forceRate);
        }

        maxTime = 0.8f;
        currTime = 0;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currForceRate = originForceRate + rate * (tarForceRate - originForceRate);
            GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, currForceRate, currForceRate / forceRate * forceValue,
                mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        currForceRate = tarForceRate;
        originForceRate = tarForceRate;
        GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, currForceRate, currForceRate / forceRate * forceValue,
            mousePos);

        tarForceRate = forceRate;
        maxTime = 0.4f;
        currTime = 0;
        while (currTime < maxTime)
        {
            rate = (currTime / maxTime);
            currForceRate = originForceRate + (rate) * (tarForceRate - originForceRate);
            GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, currForceRate, currForceRate / forceRate * forceValue,
                mousePos);
            yield return 0;
            currTime += Time.deltaTime;
        }

        GamePlayCtrl.ChangeCtrlInfoItem(tarDir, disRate, forceRate, forceValue,
            mousePos);
    }

    private void CheckGuideWhenReadyShot()
    {
        // Called every frame of the force ramp. Only in RegionLevel guide levels does it ask
        // PVEPlayCtrl to check its guide step.
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType !=GamePlayType.RegionLevel)
        {
            return;
        }

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            PVEPlayCtrl.GetInstance().CheckGuide_1030101();
        }
    }

    private AIDoBehavior GetGuideBehavior()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType !=GamePlayType.RegionLevel)
        {
            return null;
        }
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            if (SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
            {
            }
        }

        return null;
    }

    private void AIbehavior_Extend()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType !=GamePlayType.RegionLevel)
        {
            return;
        }

        if (SingletonInstance<GamePlayCenter>.GetInstance().IsGuideLevel)
        {
            if (SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
            {
                int guideId = SingletonInstance<GuideCtrl>.GetInstance().CurrGuideId;
                switch (guideId)
                {
                    default:
                        break;
                }
            }
        }
    }

    private Vector2 GetShotMarbleDir(int slefMarbleIndex, int tarMarbleIndex)
    {
        GameUnitInfo selfInfo =
            PVEPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(
                PVEPlayModel.GetInstance().OtherPlayer.GetMarbleByIndex(slefMarbleIndex).uniqueId);
        GameUnitInfo tarInfo = PVEPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(
            PVEPlayModel.GetInstance().SelfPlayer.GetMarbleByIndex(tarMarbleIndex).uniqueId);
        return (tarInfo.componentTransform.CurrPos - selfInfo.componentTransform.CurrPos).normalized;
    }

    #endregion 处理AI

    #region 调试用

    private void DrawLines(List<Vector3> points)
    {
    }

    #endregion 调试用
}
