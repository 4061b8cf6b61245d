/*
 * Runs one match of a turn-based marble-flicking game. It resets per-game state, gives control to
 * each side in turn, turns a mouse drag into a push force, waits for the physics result, records
 * marbles knocked out or killed, and decides when the match ends. FirstRound and NextPlayerCtrl go
 * through PlayerCtrl, which starts a pre-turn wait followed by a turn countdown. A drag release
 * calls PlayerPushMarble, which enters the WaitResult stage until the level component calls
 * EndWaitResult back. DelayToNextRound then starts the next turn or ends the game. MarbleOut can
 * end the game at once, and it lengthens the next round delay through logicAddDelayTime, which
 * virtual hooks let subclasses supply results and game-over messages around.
 */
using UnityEngine;
using System.Collections;
using SuperConfig;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The out/kill lists and the reward lists have no initializer and stay null until StartGame runs,
/// so StartGame must be called before MarbleOut or any reward method. levelGoalDetails is the only
/// list holder built at construction.
/// </summary>
public class GamePlayCtrlBase
{
    #region 内容
    /// <summary>
    /// Parent for the aim item, the click areas and the marble-out effects. It must be assigned
    /// before CreateCtrlInfoItem or CreateMarbleClickArea run. Out effects use the copy on
    /// GamePlayCenter's controller, not necessarily this instance.
    /// </summary>
    public Transform tranCtrlInfoRoot;
    /// <summary>
    /// Scale of the push force. SelectMarble overwrites it with the selected marble's
    /// TotalMaxSpeed, so 30 only applies before any selection. With 30, a drag at half the maximum
    /// distance gives forceRate 0.25 and a force of 7.5.
    /// </summary>
    public float maxForceValue = 30;
    public GamePlayModelBase playModel;


    public GamePlayCtrlBase(GamePlayModelBase modelBase)
    {
        playModel = modelBase;
    }
    #endregion

    #region 游戏流转

    public Action onFirstRound;
    public Action onPlayerCtrl;
    public Action<int> onGameOverTimeDown;//游戏结束倒计时
    public Action<bool, bool, bool> onGameResult;//胜利状态，综合星级，开始星级

    /// <summary>
    /// True while DelayToNextRound's delayed action is pending. SelectMarble ignores selections
    /// during that time.
    /// </summary>
    private bool onDelayWait;
    /// <summary>
    /// Holds the running ReduceDelayTime coroutine so that MarbleOut can stop the previous one
    /// before it starts a new one. If it did not, two coroutines would drain the same value.
    /// </summary>
    private IEnumerator currReduceDelayTime;
    /// <summary>
    /// Extra seconds added to the next round delay. MarbleOut sets it to 1.5, it decays with frame
    /// time, and reading LogicDelayTime consumes it.
    /// </summary>
    private float logicAddDelayTime;
    /// <summary>
    /// Reading this property has a side effect: it resets logicAddDelayTime to 0, so it must be
    /// read once per delay. Example: roundDelayTime 1 with 0.9 extra left gives 1.9 seconds, and a
    /// second read would give 1.
    /// </summary>
    private float LogicDelayTime
    {
        get
        {
            float time = SingletonInstance<AppCenter>.GetInstance().config.roundDelayTime + logicAddDelayTime;
            logicAddDelayTime = 0;
            return time;
        }
    }

    /// <summary>
    /// Counts the extra delay down by frame time, so the longer the gap between a marble going out
    /// and the round ending, the less extra wait remains. A non-positive value exits at once.
    /// </summary>
    private IEnumerator ReduceDelayTime()
    {
        if (logicAddDelayTime <= 0)
        {
            yield break;
        }
        while (logicAddDelayTime > 0)
        {
            logicAddDelayTime -= Time.deltaTime;
            // Yielding 0 resumes on the next frame, so the decrement runs once per frame.
            yield return 0;
        }
        // The last subtraction can overshoot below zero, so the value is clamped back to 0.
        logicAddDelayTime = 0;
        currReduceDelayTime = null;
    }





    /// <summary>
    /// Resets everything a match accumulates: the result, the get/lose counters, goal progress, the
    /// out/kill lists and the reward lists. It also turns off the guide's UI-click bypass.
    /// </summary>
    public virtual void StartGame()
    {
        gameResult = null;

        SelfGetMarbleCount = 0;
        SelfLoseMarbleCount = 0;

        levelGoalDetails = new LevelGoalDetails();

        SelfOutMarble = new List<int>();
        SelfKillMarble = new List<int>();
        OtherOutMarble = new List<int>();
        OtherKillMarble = new List<int>();

        GetHoleRewardUnit = new List<int>();
        LevelRewardUnit = new List<int>();
        GetMarbleFromHoleRewardUnit = new List<int>();

        inGuideIgnoreClickUI = false;
    }

    public void FirstRound()
    {
        PlayerCtrl(true);
    }

    /// <summary>
    /// Does nothing once the stage is GameOver, so a pending delayed action cannot start a new turn
    /// after the game has ended.
    /// </summary>
    public void NextPlayerCtrl()
    {
        if (playModel.componentLevelStage.CurrGamePlayStage == GamePlayStage.GameOver)
        {
            return;
        }
        PlayerCtrl(false);
    }

    /// <summary>
    /// Advances the round counter first, because the first-round wait below reads the new
    /// CurrPlayerRoundIndex. It then sets the stage, clears the selection, raises the callbacks and
    /// starts the pre-turn wait and countdown.
    /// </summary>
    private void PlayerCtrl(bool isFirst)
    {
        if (isFirst)
        {
            playModel.componentLevelInfo.FirstRound();
        }
        else
        {
            playModel.componentLevelInfo.NextRound();
        }

        //                                                          当前关卡计数是否为1
        BeforeCtrlWaitTime = playModel.IsSelfCtrl ? 1f : 1f;
        // Only the first round adds waits. With NPCs present and AddCtrlRound above 0, the wait is
        // 1 + 1.6 + 2 + 2 = 6.6 seconds. With no NPC and no added rounds, it is 2.6 seconds.
        if (playModel.componentLevelInfo.CurrPlayerRoundIndex == 1)
        {
            BeforeCtrlWaitTime += 1.60f;

            //                                                                             当前游戏中是否没有npc
            if (!SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
            {
                BeforeCtrlWaitTime += 2f;
            }


            if (SingletonInstance<GamePlayCenter>.GetInstance().AddCtrlRound > 0)
            {
                BeforeCtrlWaitTime += 2f;
            }

        }
        
        // The stage is set before SetKillerMarble and the countdown, so IsPlayerCtrlStage is
        // already true for input checks during this turn.
        playModel.componentLevelStage.SetCurrGamePlayStage(playModel.IsSelfCtrl ? GamePlayStage.SelfCtrl : GamePlayStage.OtherCtrl);
        // Clears any selection carried over from the previous turn, so no marble is selected when
        // the turn starts.
        playModel.CurrCtrlPlayer.SelectNoMarble();
        if (isFirst)
        {
            if (onFirstRound != null)
            {
                onFirstRound();
            }
        }

        playModel.SetKillerMarble();
        playModel.CurrCtrlPlayer.CheckMarbleRoundDone();

        // Sets onBeforeWait, which blocks SelectMarble until BeforeCtrlWaitTime has elapsed.
        StartPlayerCtrlTimeDown();

        if (onPlayerCtrl != null)
        {
            onPlayerCtrl();
        }
    }



    /// <summary>
    /// Stops the countdown first, so PlayerCtrlTimeDown cannot also reach DelayToNextRound for this
    /// turn. It then registers EndWaitResult as the callback for when the physics settles.
    /// </summary>
    public void BeginWaitResult()
    {
        EndPlayerCtrlTimeDown();
        playModel.componentLevelInfo.SetOnWaitResultOver(EndWaitResult, true);
        playModel.componentLevelStage.SetCurrGamePlayStage(GamePlayStage.WaitResult);
    }

    /// <summary>
    /// Returning true means the subclass has taken over the flow, and the base class will not
    /// schedule the next round.
    /// </summary>
    protected virtual bool EndWaitResult_Extend()
    {
        return false;
    }

    void EndWaitResult()
    {
        // Unregisters itself before anything else, so the callback fires once per BeginWaitResult.
        playModel.componentLevelInfo.SetOnWaitResultOver(EndWaitResult, false);


        if (EndWaitResult_Extend())
        {
            return;
        }

        DelayToNextRound();
    }

    /// <summary>
    /// After LogicDelayTime seconds, it checks in order: the round limit, an existing GameOver
    /// stage, whether the goal is still reachable, and whether more than one player remains. It
    /// either ends the match or starts the next turn. Example: with MaxRound 10 and round index 10,
    /// the match ends with a Normal result.
    /// </summary>
    protected void DelayToNextRound()
    {
        onDelayWait = true;
        // LogicDelayTime is read exactly once here, which consumes any extra delay MarbleOut
        // added.
        SingletonMono<IEManager>.Instance.DelayAction(LogicDelayTime, () =>
        {
            onDelayWait = false;

            if (playModel.componentLevelInfo.CurrPlayerRoundIndex >= playModel.MaxRound)
            {
                MakeGameResult(GameOverType.Normal);
                SendGameOver();
                return;
            }

            if (playModel.componentLevelStage.CurrGamePlayStage == GamePlayStage.GameOver)
            {
                return;
            }
            if (!CheckCanCompleteLevelGoal())
            {
                MakeGameResult(GameOverType.Normal);
                SendGameOver();
                return;
            }
            if (playModel.GetNotOutPlayerCount() > 1)
            {
                NextPlayerCtrl();
            }
            else
            {
                MakeGameResult(GameOverType.Normal);
                SendGameOver();
            }
        });
    }

    /// <summary>
    /// Builds a SelfQuit result and sends game over. What both calls do depends on subclass
    /// overrides, since the base methods are empty.
    /// </summary>
    public virtual void QuitGame()
    {
        MakeGameResult(GameOverType.SelfQuit);

        SendGameOver();
    }
    /// <summary>
    /// 发送游戏结束的消息
    /// </summary>
    public virtual void SendGameOver()
    {
        
    }
    /// <summary>
    /// Idempotent through the stage check. It stops both AIs and the countdown before marking the
    /// stage GameOver, so no further turn or input logic runs.
    /// </summary>
    public virtual void GameOver()
    {
        if (playModel.componentLevelStage.CurrGamePlayStage == GamePlayStage.GameOver)
        {
            return;
        }

        if (playModel.enemyAI != null)
        {
            playModel.enemyAI.StopAI();
        }
        if (playModel.selfAI != null)
        {
            playModel.selfAI.StopAI();
        }

        playModel.componentLevelStage.SetCurrGamePlayStage(GamePlayStage.GameOver);

        EndPlayerCtrlTimeDown();
    }

    public virtual bool GetCanContinueLevel()
    {
        return false;
    }
    public virtual void WantRelive()
    {
    }
    public virtual void GiveUpRelive()
    {
    }
    public virtual void Next()
    {
    }

    public virtual bool CanQuickReplay()
    {
        return false;
    }

    public virtual void QuickReplay()
    {
        CanQuickReplay();
    }

    /// <summary>
    /// Hides both gameplay windows by name and then switches the application status to the main
    /// menu.
    /// </summary>
    public virtual void BackToMain()
    {
        var settlementData = SingletonInstance<SettlementModel>.GetInstance().SettlementData;
        if (!settlementData.isWin)
        {
            int passedRegionLevelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
        }

        UIManager.HideUI("PVPGamePlayWindow");
        UIManager.HideUI("GameOverWindow");
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }

    /// <summary>
    /// Returns -1 for extra levels. Otherwise it asks the level model for the level that follows
    /// the current region level in the current zone.
    /// </summary>
    public int GetNextLevelId()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsExtra)
        {
            return -1;
        }
        return SingletonInstance<LevelModel>.GetInstance().GetNextLevelInZone(SingletonInstance<GamePlayCenter>.GetInstance().ZoneId, SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId);
    }

    #endregion

    #region 玩家操作

    /// <summary>
    /// Ignored outside a control stage, while the next round is pending, during the pre-turn wait,
    /// for an index the player cannot select, or for the marble that is already selected.
    /// </summary>
    public void SelectMarble(int index)
    {
        if (!playModel.IsPlayerCtrlStage || onDelayWait || onBeforeWait)
        {
            return;
        }

        if (!playModel.CurrCtrlPlayer.CanSelect(index))
        {
            return;
        }

        if (index == playModel.CurrCtrlPlayer.CurrSelectMarbleIndex)
        {
            return;
        }

    
        // playModel.CurrSelectMarble still refers to the old marble here and to the new one after
        // SetSelectMarbleIndex, so the same lookup first deselects the old marble and then selects
        // the new one.
        GameUnitInfo tarUnitInfo = playModel.componentLevelUnit.GetFromGameUnitInfoDic(playModel.CurrSelectMarble);
        if (tarUnitInfo != null)
        {
            (tarUnitInfo as PlayerMarbleInfo).NotSelected();
        }

        playModel.CurrCtrlPlayer.SetSelectMarbleIndex(index);

        tarUnitInfo = playModel.componentLevelUnit.GetFromGameUnitInfoDic(playModel.CurrSelectMarble);
        if (tarUnitInfo != null)
        {
            (tarUnitInfo as PlayerMarbleInfo).Selected();
        }


        PlayerMarbleInfo marbleInfo = playModel.GetCurrCtrlMarble();
        // Each marble has its own top speed, so drag force scales differently per marble.
        maxForceValue = marbleInfo.componentMarbleMove.TotalMaxSpeed;
        SelectMarble_Extend();

    }

    protected virtual void SelectMarble_Extend()
    {

    }

    #region Marble Out

    public Action<int, PlayerMarbleCtrl, bool, Vector3> onMarbleOut;

    /// <param name="isDead">是否淘汰，淘汰需击杀</param>
    public void MarbleOut(int playerId, int marbleId, bool isDead, int holeId)
    {
        // In debug mode, the allKill switch turns every out into a kill.
        if (SingletonInstance<AppCenter>.GetInstance().debugMod)
        {
            if (GameConfigCtrl.Instance.allKill)
            {
                isDead = true;
            }
        }
        bool isSelf = playModel.IsSelfPlayerById(playerId);

        PlayerMarbleCtrl marbleCtrl = playModel.componentLevelUnit.GetFromGameUnitCtrlDic(marbleId) as PlayerMarbleCtrl;
        Vector3 effectPos;
        if (isDead)
        {
            playModel.GetPlayerById(playerId).ChangeMarbleState(marbleId, MarbleState.Die);
            if (isSelf)
            {
                OtherOutMarble.Add(marbleCtrl.unitInfo.staticId);
                OtherKillMarble.Add(marbleCtrl.unitInfo.staticId);
                SelfLoseMarbleCount++;
            }
            else
            {
                SelfOutMarble.Add(marbleCtrl.unitInfo.staticId);
                SelfKillMarble.Add(marbleCtrl.unitInfo.staticId);
                SelfGetMarbleCount++;

                CheckHoleRewardUnit(holeId, marbleCtrl.unitInfo.staticId, true);
            }
            
        }
        else
        {
            // A plain out of an enemy marble can still become a kill if the hole holds a
            // MarbleKill reward unit, as checked below.
            playModel.GetPlayerById(playerId).ChangeMarbleState(marbleId, MarbleState.Out);
            if (isSelf)
            {
                OtherOutMarble.Add(marbleCtrl.unitInfo.staticId);
            }
            else
            {
                SelfOutMarble.Add(marbleCtrl.unitInfo.staticId);
                // CheckHoleRewardUnit returns -1 when the hole has no reward unit, and the reward
                // unit's config id otherwise.
                var rewardUnitId = CheckHoleRewardUnit(holeId, marbleCtrl.unitInfo.staticId, false);

                if (SuperConfig.ConfigDataBase<CFG_RewardUnit>.Contains(rewardUnitId))
                {
                    if (SuperConfig.ConfigDataBase<CFG_RewardUnit>.Get(rewardUnitId).rewardType == (int)LevelRewardUnitType.MarbleKill)
                    {
                        isDead = true;
                        SelfKillMarble.Add(marbleCtrl.unitInfo.staticId);
                        SelfGetMarbleCount++;
                    }
                }

            }
        }

        // Statistics code: 0 for an enemy marble out, 1 for an enemy marble killed, 2 for your own
        // marble out, and 3 for your own marble killed.
        int outType = 0;
        if (!isSelf && isDead)
        {
            outType = 1;
        }
        if (isSelf && !isDead)
        {
            outType = 2;
        }
        if (isSelf && isDead)
        {
            outType = 3;
        }
        SingletonInstance<DataStatisticsMgr>.GetInstance().MainLine_MarleOut(marbleCtrl.unitInfo.staticId, outType);

        // The effect defaults to the marble's position and moves to the hole's position when the
        // hole unit is found. When holeId is -1, the marble's own id is looked up instead.
        effectPos = marbleCtrl.transform.position;
        // A failing lookup is only logged, so the effect still shows at the marble's position and
        // the rest of MarbleOut runs.
        try
        {
            if (holeId == -1)
            {
                holeId = marbleId;
            }
            GameUnitCtrl tarUnit = playModel.componentLevelUnit.GetFromGameUnitCtrlDic(holeId);
            if (tarUnit != null)
            {
                effectPos = tarUnit.transform.position;
            }
        }
        catch (Exception ex)
        {
            CustomDebug.LogError(ex.Message);
        }

        if (onMarbleOut != null)
        {
            onMarbleOut(playerId, marbleCtrl, isDead, effectPos);
        }
        ShowMarbleOutEffect(playerId, marbleCtrl, isDead, effectPos);

        if (onChatBehavior != null)
        {
            // Passes whose turn it is, who owns the marble, and whether it was killed, so the chat
            // reaction matches the event.
            onChatBehavior(GetBehaviorType(playModel.IsSelfCtrl, isSelf, isDead));
        } 

        // Only enemy marbles count toward the level goal.
        if (!isSelf)
        {
            ChangeLevelGoalData(marbleCtrl.unitInfo, isDead);
        }

        // On a reward level, the game ends once the other player is out. Otherwise it ends when at
        // most one player is still in, or when the goal is met. On a no-goal level,
        // CheckIsCompleteLevelGoal returns true, so the first enemy marble out ends a non-reward
        // game.
        bool forceGameOver = false;
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsRewardLevel)
        {

            if (playModel.OtherPlayer.IsPlayerOut)
            {
                forceGameOver = true;
            }
        }
        else
        {
            if (playModel.GetNotOutPlayerCount() <= 1)
            {
                forceGameOver = true;
            }
        }
        if (!SingletonInstance<GamePlayCenter>.GetInstance().IsRewardLevel)
        {
            if (CheckIsCompleteLevelGoal())
            {
                forceGameOver = true;
            }
        }
        if (forceGameOver)
        {
            MakeGameResult(GameOverType.Normal);
            SendGameOver();
        }


        // Restarts the decay so that the extra delay counts from this latest out. The previous
        // decay coroutine is stopped so only one is running.
        if (currReduceDelayTime != null)
        {
            SingletonMono<IEManager>.Instance.StopCoroutine(currReduceDelayTime);
        }
        currReduceDelayTime = ReduceDelayTime();
        if (isDead)
        {
            logicAddDelayTime = 1.0f + 0.5f;
        }
        else
        {
            logicAddDelayTime = 1.0f + 0.5f;
        }
        SingletonMono<IEManager>.Instance.StartCoroutine(currReduceDelayTime);
    }

    /// <summary>
    /// Maps three flags to eight chat behaviours. Example: local turn, an enemy marble (isSelf
    /// false), killed, gives SlefTurn_BeKilledMarble. The initial value is replaced on every path.
    /// </summary>
    private ChatBehaviorType GetBehaviorType(bool isSelfCtrl, bool isSelf, bool isKill)
    {
        ChatBehaviorType chatBehaviorType = ChatBehaviorType.SlefTurn_OutMarble;
        if (isSelfCtrl)
        {
            if (isSelf)
            {
                if (isKill)
                {
                    chatBehaviorType = ChatBehaviorType.SlefTurn_KillMarble;
                }
                else
                {
                    chatBehaviorType = ChatBehaviorType.SlefTurn_OutMarble;
                }
            }
            else
            {
                if (isKill)
                {
                    chatBehaviorType = ChatBehaviorType.SlefTurn_BeKilledMarble;
                }
                else
                {
                    chatBehaviorType = ChatBehaviorType.SlefTurn_BeOutMarble;
                }
            }
        }
        else
        {
            if (isSelf)
            {
                if (isKill)
                {
                    chatBehaviorType = ChatBehaviorType.OtherTurn_KillMarble;
                }
                else
                {
                    chatBehaviorType = ChatBehaviorType.OtherTurn_OutMarble;
                }
            }
            else
            {
                if (isKill)
                {
                    chatBehaviorType = ChatBehaviorType.OtherTurn_BeKilledMarble;
                }
                else
                {
                    chatBehaviorType = ChatBehaviorType.OtherTurn_BeOutMarble;
                }
            }
        }
        return chatBehaviorType;
    }

    /// <summary>
    /// Picks the effect text: one key for any out that is not a kill, another for your own marble
    /// killed, and a third for an enemy marble killed. It destroys the effect after one second.
    /// </summary>
    void ShowMarbleOutEffect(int playerId, PlayerMarbleCtrl marbleCtrl, bool isDead, Vector3 effectPos)
    {
        bool isSelf = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.IsSelfPlayerById(playerId);

        var effect = GameObject.Instantiate<UIItemMarbleOutEffect>(ResourceManager.Load<UIItemMarbleOutEffect>("killEffectItem"));

        if (effect != null)
        {
            if (isDead == false)
            {
                effect.SetKillText("D_ETEX_jstt_00");
            }
            else if (isSelf)
            {
                effect.SetKillText("D_ETEX_kill_00");
            }
            else
            {
                effect.SetKillText("D_ETEX_kill_01");
            }


            effect.transform.SetParent(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.tranCtrlInfoRoot);

            effect.transform.localScale = Vector3.one;
            effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
            // effectPos is a world-side position used as a local position, so it lines up only
            // because the effect is parented under tranCtrlInfoRoot.
            effect.transform.localPosition = effectPos;
            SingletonMono<IEManager>.Instance.DelayAction(1.0f, () =>
            {
                // The effect may already be gone when the delay fires, for example after a scene
                // change, so it is checked before Destroy.
                if (effect != null && effect.gameObject != null)
                {
                    GameObject.Destroy(effect.gameObject);
                }
            });
        }
    }

    /// <summary>
    /// Seconds the player must wait before the turn countdown starts. PlayerCtrl sets it for each
    /// turn.
    /// </summary>
    public float BeforeCtrlWaitTime { get; private set; }
    void StartPlayerCtrlTimeDown()
    {
        onBeforeWait = true;
        iePlayerCtrlTimeDown = PlayerCtrlTimeDown(BeforeCtrlWaitTime);
        SingletonMono<IEManager>.Instance.StartCoroutine(iePlayerCtrlTimeDown);
    }

    /// <summary>
    /// Stops the countdown coroutine and hides the countdown UI. The reference is kept, so a later
    /// call hides the UI again.
    /// </summary>
    void EndPlayerCtrlTimeDown()
    {
        if (iePlayerCtrlTimeDown != null)
        {
            SingletonMono<IEManager>.Instance.StopCoroutine(iePlayerCtrlTimeDown);

            if (onShowPlayerCtrlTimeDown != null)
            {
                onShowPlayerCtrlTimeDown(false);
            }
        }
    }

    IEnumerator iePlayerCtrlTimeDown;
    public Action<bool> onShowPlayerCtrlTimeDown;
    bool onBeforeWait = false;

    public Action<float, float> onPlayerCtrlTimeDown;
    float currCtrlTime;
    /// <summary>
    /// First waits waitTime, then counts down from MaxCrlTime, pausing while a guide is running.
    /// When time runs out, it deselects the marble, drops mouse input and moves to the next round,
    /// so a player who does not shoot loses the turn.
    /// </summary>
    IEnumerator PlayerCtrlTimeDown(float waitTime)
    {
        // Set before the wait so the countdown always starts full.
        currCtrlTime = playModel.MaxCrlTime;

        yield return new WaitForSeconds(waitTime);
        onBeforeWait = false;

        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType == GamePlayType.Training)
        {
            PVEPlayCtrl.GetInstance().CheckRoundBeginGuide();
        }

        // With no NPC, the coroutine stops after the pre-turn wait, so there is no countdown and
        // no automatic turn pass.
        if (SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
        {
            yield break;
        }

        if (onShowPlayerCtrlTimeDown != null)
        {
            onShowPlayerCtrlTimeDown(true);
        }

        // The value is reported before it is decremented. With MaxCrlTime 15, the first report is
        // 15, and each later frame lowers it by the frame time. During a guide, the decrement is
        // skipped, so time is frozen.
        while (currCtrlTime > 0)
        {
            yield return 0;
            if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
            {
                if (currCtrlTime < 0)
                {
                    currCtrlTime = 0;
                }
                if (onPlayerCtrlTimeDown != null)
                {
                    onPlayerCtrlTimeDown(currCtrlTime, playModel.MaxCrlTime);
                }
                currCtrlTime -= Time.deltaTime;
            }
        }

        if (onShowPlayerCtrlTimeDown != null)
        {
            onShowPlayerCtrlTimeDown(false);
        }

        if (playModel.CurrCtrlPlayer.CurrSelectMarble != null)
        {
            int uniqueId = playModel.CurrCtrlPlayer.CurrSelectMarble.uniqueId;
            GameUnitInfo tarUnitInfo = playModel.componentLevelUnit.GetFromGameUnitInfoDic(uniqueId);
            if (tarUnitInfo != null)
            {
                (tarUnitInfo as PlayerMarbleInfo).NotSelected();
            }
        }

        // Input is cleared and unregistered before the round moves on, so a drag that is still
        // held cannot push a marble in the next turn.
        ClearMouseInput();

        RemovePlayerCtrlStageInputEvent();
        DelayToNextRound();
    }
    #endregion

    #region LevelGoalData
    /// <summary>
    /// Keeps every enemy marble removed this match, with whether it was killed.
    /// </summary>
    public class LevelGoalDetails
    {
        public List<OutMarble> outMarbles = new List<OutMarble>();
        /// <summary>
        /// 获取指定类型下关卡目标的进度
        /// </summary>
        public int GetLevelGoalProgress(NormalLevelGoalType type)
        {
            if (type == NormalLevelGoalType.None)
            {
                return 0;
            }
            int count = 0;
            for (int i = 0; i < outMarbles.Count; i++)
            {
                if (type == NormalLevelGoalType.Out)
                {
                    count += 1;
                }
            }
            return count;
        }
        public class OutMarble
        {
            public int staticId;
            public bool isKilled;
        }
    }

    public Action onChangeLevelGoalData;

    public LevelGoalDetails levelGoalDetails = new LevelGoalDetails();

    /// <summary>
    /// Appends one entry per enemy marble removed and notifies listeners so the goal display can
    /// refresh.
    /// </summary>
    public void ChangeLevelGoalData(PlayerMarbleInfo marble, bool isDead)
    {
        LevelGoalDetails.OutMarble data = new LevelGoalDetails.OutMarble();
        data.staticId = marble.staticId;
        data.isKilled = isDead;
        levelGoalDetails.outMarbles.Add(data);

        if (onChangeLevelGoalData != null)
        {
            onChangeLevelGoalData();
        }
    }

    /// <summary>
    /// Always 0 in the level editor. Otherwise it measures progress using the goal type from the
    /// current level's config.
    /// </summary>
    public int GetCurrCompleteLevelGoalCount()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType == GamePlayType.LevelEditor)
        {
            return 0;
        }
        CFG_MainLine config = SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel;
        return levelGoalDetails.GetLevelGoalProgress((NormalLevelGoalType)config.levelGoalType);
    }

    /// <summary>
    /// The level editor returns 999, a count no goal reaches, so CheckCanCompleteLevelGoal does not
    /// end editor games. Otherwise it returns the number of enemy marbles still alive.
    /// </summary>
    public int GetLeftGoalMarbleCount()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType == GamePlayType.LevelEditor)
        {
            return 999;
        }
        return playModel.OtherPlayer.GetAliveMarbles().Count;
    }

    /// <summary>
    /// The goal is still reachable if the marbles still needed do not exceed the enemy marbles
    /// alive. Example: goal 5 with 2 done needs 3; with only 2 alive, this returns false and
    /// DelayToNextRound ends the game.
    /// </summary>
    public bool CheckCanCompleteLevelGoal()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType == GamePlayType.LevelEditor)
        {
            return true;
        }
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsNoneGoalLevel)
        {
            return true;
        }
        CFG_MainLine config = SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel;
        int half = config.levelGoalPara - GetCurrCompleteLevelGoalCount();
        int other = GetLeftGoalMarbleCount();
        if (half <= other)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Never complete in the editor, so editor games do not end on the goal. Always complete on a
    /// no-goal level. Otherwise it compares progress against levelGoalPara.
    /// </summary>
    public bool CheckIsCompleteLevelGoal()
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType == GamePlayType.LevelEditor)
        {
            return false;
        }
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsNoneGoalLevel)
        {
            return true;
        }
        CFG_MainLine config = SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel;
        int half = GetCurrCompleteLevelGoalCount();
        return half >= config.levelGoalPara;
    }
    #endregion

    #region 游戏结果

    public class GamePlayResult
    {
        public bool isWin;
        public GameOverType overType;
    }
    public GamePlayResult gameResult;
    /// <summary>
    /// The base does nothing. Subclasses fill gameResult and decide win or loss.
    /// </summary>
    public virtual void MakeGameResult(GameOverType type)
    {

    }


    #endregion

    #region 新手引导
    /// <summary>
    /// 是否等待新手引导资源加载
    /// </summary>
    public bool IsOnGuideWait { get; private set; }
    /// <summary>
    /// Lets the guide system mark that it is waiting for resources to load.
    /// </summary>
    public void SetIsOnGuideWait(bool vaulue)
    {
        IsOnGuideWait = vaulue;
    }
    #endregion

    #region 奖励单位
    /// <summary>
    /// Static ids of hole reward units that paid out, with one entry per payout.
    /// GetHoleRewardUnitTimes counts entries here.
    /// </summary>
    public List<int> GetHoleRewardUnit { get; private set; }
    /// <summary>
    /// Marble static ids added by MarbleMul holes. A marble appears once per extra marble granted.
    /// </summary>
    public List<int> GetMarbleFromHoleRewardUnit { get; private set; }
    /// <summary>
    /// Applies the reward unit sitting in the hole, if there is one, and returns its config id. If
    /// there is none, it returns -1. The id is returned even when the reward type does not pay out
    /// for this kind of removal.
    /// </summary>
    int CheckHoleRewardUnit(int holeId, int marbleId, bool isKill)
    {
        if (playModel.componentLevelUnit.IsExistGameUnitInfoDic(holeId))
        {
            PropInfo marbleHole = playModel.componentLevelUnit.GetFromGameUnitInfoDic(holeId) as PropInfo;

            if (marbleHole != null)
            {
                if (marbleHole.inAreaRewardUnit != null)
                {
                    bool getReward = false;
                    var rewardUnitInfo = marbleHole.inAreaRewardUnit.unitInfo;
                    switch ((LevelRewardUnitType)rewardUnitInfo.staticData.rewardType)
                    {
                        // Coin and energy units pay out on every out or kill.
                        case LevelRewardUnitType.FixedCoin:
                            {
                                getReward = true;
                                break;
                            }
                        case LevelRewardUnitType.CoinAdd:
                            {
                                getReward = true;
                                break;
                            }
                        case LevelRewardUnitType.Energy:
                            {
                                getReward = true;
                                break;
                            }
                        case LevelRewardUnitType.MarbleMul:
                            {
                                //击杀弹珠的时候，生成凝珠
                                if (isKill)
                                {
                                    // The reward parameter is a count. With rewardPara 2, the
                                    // killed marble's id is added twice.
                                    int getType = (int)rewardUnitInfo.staticData.rewardPara;
                                    for (int i = 0; i < getType; i++)
                                    {
                                        GetMarbleFromHoleRewardUnit.Add(marbleId);
                                    }
                                    getReward = true;
                                }
                                break;
                            }
                        case LevelRewardUnitType.MarbleKill:
                            {
                                // A MarbleKill unit pays out only on a plain out. MarbleOut then
                                // turns that out into a kill using the returned id.
                                if (!isKill)
                                {
                                    getReward = true;
                                }
                                break;
                            }
                    }

                    if (getReward)
                    {
                        GetHoleRewardUnit.Add(rewardUnitInfo.staticId);
                        if (onGetHoleRewardUnit != null)
                        {
                            onGetHoleRewardUnit(rewardUnitInfo.staticData, marbleHole.componentTransform.CurrPos, marbleId);
                        }
                    }

                    // With effectTimes 0, the unit stays in the hole for later marbles. Any other
                    // value removes it after this marble.
                    if (rewardUnitInfo.staticData.effectTimes != 0)
                    {
                        marbleHole.RemoveFromInAreaRewardUnit();
                        rewardUnitInfo.Disappear();
                    }
                    return rewardUnitInfo.staticData.id;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Counts how many times the reward unit with this static id has paid out in this match.
    /// </summary>
    public int GetHoleRewardUnitTimes(int id)
    {
        int count = 0;
        for (int i = 0; i < GetHoleRewardUnit.Count; i++)
        {
            if (GetHoleRewardUnit[i] == id)
            {
                count += 1;
            }
        }
        return count;
    }

    public List<int> LevelRewardUnit { get; private set; }
    /// <summary>
    /// Reward units picked up outside a hole. MarbleKill and MarbleMul types are skipped because
    /// they only act through CheckHoleRewardUnit. The marble argument passed on is 0.
    /// </summary>
    public void GetLevelRewardUnit(RewardUnitInfo unit)
    {
        if (unit.staticData.rewardType == (int)LevelRewardUnitType.MarbleKill || 
            unit.staticData.rewardType == (int)LevelRewardUnitType.MarbleMul)
        {
            return;
        }
        LevelRewardUnit.Add(unit.staticId);
        if (onGetLevelRewardUnit != null)
        {
            onGetLevelRewardUnit(unit.staticData, unit.componentTransform.CurrPos, 0);
        }
    }
    #endregion


    #region Chat

    public Action<int, int> onGetPlayerChat;

    public Action<ChatBehaviorType> onChatBehavior;

    public void GetPlayerChat(int playerId, int chatId)
    {
        if (onGetPlayerChat != null)
        {
            onGetPlayerChat(playerId, chatId);
        }
    }
    /// <summary>
    /// Sending only raises onGetPlayerChat on this client.
    /// </summary>
    public void SendPlayerChat(int playerId, int chatId)
    {
        GetPlayerChat(playerId, chatId);
    }

    #endregion

    #region ctrl

    /// <summary>
    /// Prevents the mouse handlers and the click hook from being registered twice.
    /// </summary>
    bool isAddPlayerInputEvent = false;
    public void AddPlayerCtrlStageInputEvent()
    {
        if (isAddPlayerInputEvent)
        {
            return;
        }
        isAddPlayerInputEvent = true;
        AddMouseEvent();
        AddClickEvent();
    }

    /// <summary>
    /// Unconditional, so it is safe to call even when nothing was added. It also removes the
    /// drag-axis handler in case a drag is in progress.
    /// </summary>
    public void RemovePlayerCtrlStageInputEvent()
    {
        isAddPlayerInputEvent = false;
        RemoveMouseEvent();
        RemoveClickEvent();
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, false);
    }


    public Action<int, int> onPlayerPushMarble;
    /// <summary>
    /// Assumes a marble is selected, which the mouse-down and mouse-up checks guarantee. Order:
    /// remove the selection visual, push the marble, enter WaitResult (which stops the countdown),
    /// then mark that marble as done for the round.
    /// </summary>
    public void PlayerPushMarble(Vector3 force)
    {
        int marbleId = playModel.CurrCtrlPlayer.CurrSelectMarble.uniqueId;
        GameUnitInfo tarUnitInfo = playModel.componentLevelUnit.GetFromGameUnitInfoDic(marbleId);
        if (tarUnitInfo != null)
        {
            (tarUnitInfo as PlayerMarbleInfo).NotSelected();
        }

        PlayerMarbleInfo pushedMarble = playModel.componentLevelUnit.GetFromGameUnitInfoDic(marbleId) as PlayerMarbleInfo;
        if (pushedMarble != null)
        {
            pushedMarble.PlayerPushMarble(force);
        }
        else
        {
            Debug.LogError("can not find marbleInfo by uniqueId : " + marbleId);
        }

        BeginWaitResult();

        // Marks the pushed marble as used so CheckMarbleRoundDone and CanSelect can account for
        // it.
        playModel.CurrCtrlPlayer.SetMarbleRoundDoneByIndex(playModel.CurrCtrlPlayer.CurrSelectMarbleIndex);

        if (onPlayerPushMarble != null)
        {
            onPlayerPushMarble(0, playModel.CurrCtrlPlayer.CurrSelectMarbleIndex);
        }
    }
    #endregion


    #region 输入
    //mouse
    void AddMouseEvent()
    {
        // Left button only (button 0). Down starts a drag, and up releases the shot.
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left, true);
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left, true);
    }

    void RemoveMouseEvent()
    {
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonDown, Input_MouseDown_Left, false);
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseButtonAction(0, MouseButtonInputType.ButtonUp, Input_MouseUp_Left, false);
    }

    /// <summary>
    /// Raw drag vector in screen pixels, current position minus origin. The shot goes the opposite
    /// way.
    /// </summary>
    public Vector2 ctrlDir;
    private float currMouseDis;
    /// <summary>
    /// Square of mouseDisRate, so small drags give little force. A drag rate of 0.5 gives 0.25.
    /// </summary>
    protected float mouseForceRate;
    protected float mouseDisRate;
    Vector2 originMousePos;
    Vector2 currMousePos;
    Vector2 MouseDir { get { return currMousePos - originMousePos; } }
    float MaxDragDis { get { return SingletonInstance<AppCenter>.GetInstance().config.maxDragDis; } }

    bool isLeftMouseDown = false;

    protected Vector3 finallForceDir;


    /// <summary>
    /// When true, a press over UI still starts a drag, which the guide needs when it highlights UI.
    /// </summary>
    protected bool inGuideIgnoreClickUI = false;
    /// <summary>
    /// Returns false when the pointer has not moved, so Input_MouseAxis skips work. While the drag
    /// rate keeps changing, it accumulates frame time and triggers a drag shake whenever the
    /// configured interval is reached. mouseDisRate here is the value from the previous move.
    /// </summary>
    bool SetCurrMousePos(Vector2 pos)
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
                    shakeInterval = 0;
                    SingletonInstance<ShakeMgr>.GetInstance().Shake_CtrlDrag();
                }
            }
            return true;
        }
        return false;
    }
    public virtual void Input_MouseAxis_Extend()
    {

    }
    /// <summary>
    /// Clamps the drag length to MaxDragDis. Example: with a maximum of 200 pixels, a 100-pixel
    /// drag gives disRate 0.5 and forceRate 0.25, and a 300-pixel drag is clamped to 1 and 1.
    /// </summary>
    void GetMouseDisData()
    {
        currMouseDis = Vector2.Distance(currMousePos, originMousePos);
        if (currMouseDis > MaxDragDis)
        {
            currMouseDis = MaxDragDis;
        }
        mouseDisRate = currMouseDis / MaxDragDis;
        mouseForceRate = Mathf.Pow(mouseDisRate, 2f);
        ctrlDir = MouseDir;

        Input_MouseAxis_Extend();
    }

    float lastMouseDisRate = -1;
    /// <summary>
    /// Starts at 1, so the first change in drag rate can shake immediately when the configured
    /// interval is at most about one second.
    /// </summary>
    float shakeInterval = 1f;

    public event Action<Vector2> onInput_MouseDown_Left;
    /// <summary>
    /// A second press while already dragging is ignored, so the origin of an ongoing drag is never
    /// reset.
    /// </summary>
    void Input_MouseDown_Left()
    {
        if (!CheckInput_LeftMouseDown())
        {
            return;
        }
        if (isLeftMouseDown)
        {
            return;
        }
        isLeftMouseDown = true;
        // Current and origin positions start equal, so the aim item first shows zero force.
        originMousePos = Input.mousePosition;
        SetCurrMousePos(originMousePos);
        GetMouseDisData();
        ShowCtrlInfoItem(ctrlDir, mouseDisRate, mouseForceRate, mouseForceRate * maxForceValue, originMousePos);

        // The axis handler is registered only while the button is held, and removed on release or
        // on a timeout.
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, true);

        if (onInput_MouseDown_Left != null)
        {
            onInput_MouseDown_Left(Input.mousePosition);
        }
    }

    public event Action<Vector2> onInput_MouseAxis;
    void Input_MouseAxis()
    {
        if (!SetCurrMousePos(Input.mousePosition))
        {
            return;
        }
        GetMouseDisData();

        ChangeCtrlInfoItem(ctrlDir, mouseDisRate, mouseForceRate, mouseForceRate * maxForceValue, currMousePos);

        if (onInput_MouseAxis != null)
        {
            onInput_MouseAxis(Input.mousePosition);
        }
    }

    /// <summary>
    /// Turns a direction into a Z rotation, offset by 90 degrees. For example, (0,-1) gives 0 and
    /// (1,0) gives 90.
    /// </summary>
    float GetMouseAngle(Vector3 dir)
    {
        float angel = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 90f;
        return angel;
    }

    /// <summary>
    /// Cancels a drag in progress without shooting. It is used when the turn timer runs out.
    /// </summary>
    void ClearMouseInput()
    {
        if (!isLeftMouseDown)
        {
            return;
        }
        isLeftMouseDown = false;
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, false);

        HideCtrlInfoItem(false);
    }

    /// <summary>
    /// 扩展鼠标抬起逻辑
    /// </summary>
    public virtual bool Input_MouseUp_Left_Extend()
    {
        return true;
    }

    public event Action onInput_MouseUp_Left;
    /// <summary>
    /// The drag state and axis handler are cleared before any check, so cancelled drags also stop
    /// tracking. onInput_MouseUp_Left fires even when the shot is then cancelled.
    /// </summary>
    void Input_MouseUp_Left()
    {
        if (!isLeftMouseDown)
        {
            return;
        }

        isLeftMouseDown = false;
        SingletonInstance<PlayerInputMgr>.GetInstance().SetMouseAxisAction(Input_MouseAxis, false);

        if (onInput_MouseUp_Left != null) onInput_MouseUp_Left();

        if (!CheckInput_LeftMouseUp())
        {
            HideCtrlInfoItem(false);

            return;
        }

        // The push points opposite the drag, like a slingshot. A drag of (-3,-4) normalizes to
        // (-0.6,-0.8) and becomes (0.6,0.8). The z component is 0 because ctrlDir is 2D.
        finallForceDir = ctrlDir.normalized;
        finallForceDir.y = -finallForceDir.y;
        finallForceDir.x = -finallForceDir.x;

        if (!Input_MouseUp_Left_Extend())
        {
            HideCtrlInfoItem(false);
            return;
        }
        else
        {
            HideCtrlInfoItem(true);
        }

        // Force magnitude is forceRate times maxForceValue. For a full-length drag it equals the
        // marble's TotalMaxSpeed.
        PlayerPushMarble(finallForceDir * mouseForceRate * maxForceValue);
    }


    /// <summary>
    /// A drag starts only during a control stage with a marble selected, outside bands of height
    /// limitMouseCtrl at the top and bottom of the screen, and not over UI unless the guide bypass
    /// is on.
    /// </summary>
    bool CheckInput_LeftMouseDown()
    {
        if (!playModel.IsPlayerCtrlStage)
        {
            return false;
        }
        if (playModel.CurrCtrlPlayer.CurrSelectMarble == null)
        {
            return false;
        }

        if (Input.mousePosition.y < limitMouseCtrl)
        {
            return false;
        }

        if (Input.mousePosition.y > Screen.height - limitMouseCtrl)
        {
            return false;
        }

        if (!inGuideIgnoreClickUI)
        {
            // Uses touch 0's fingerId when a touch exists, otherwise the mouse pointer (-1).
            if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {
                return false;
            }
        }

        return true;
    }
    bool CheckInput_LeftMouseUp()
    {
        if (playModel.IsPlayerCtrlStage && playModel.CurrCtrlPlayer.CurrSelectMarble != null)
        {
            if (IsInCancelArea(currMousePos))
            {
                return false;
            }
            // A forceRate below 0.01 means a drag under one tenth of the maximum distance, because
            // the rate is squared. Such a drag is treated as a cancel.
            if (mouseForceRate >= 0.01f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Computed once from Screen.height when the controller is built, so a later change in screen
    /// size does not update it.
    /// </summary>
    float limitMouseCtrl = 0.15625f * Screen.height;
    #region 取消拖拽区域

    /// <summary>
    /// Stored in pairs: the even index is the lower-left corner and the next index is the
    /// upper-right corner of one area, in screen coordinates.
    /// </summary>
    List<Vector2> cancelArea = new List<Vector2>();

    /// <summary>
    /// Bounds are inclusive, and a trailing entry without a pair is ignored.
    /// </summary>
    bool IsInCancelArea(Vector2 point)
    {
        for (int i = 0; i < cancelArea.Count; i += 2)
        {
            if (cancelArea.Count > (i + 1))
            {
                if (point.x >= cancelArea[i].x && point.x <= cancelArea[i + 1].x &&
                    point.y >= cancelArea[i].y && point.y <= cancelArea[i + 1].y)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces all areas. A null array leaves none, and null images are skipped. Each image adds
    /// its rect's half-size around its screen position as two corners.
    /// </summary>
    public void SetCancelArea(Image[] areas)
    {
        cancelArea.Clear();
        if (areas == null)
        {
            return;
        }
        float halfSizeX;
        float halfSizeY;
        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i] != null)
            {
                halfSizeX = areas[i].rectTransform.rect.width * 0.5f;
                halfSizeY = areas[i].rectTransform.rect.height * 0.5f;
                Vector2 screemPos = UITools.GetScreenPosByUI(areas[i].transform as RectTransform);
                cancelArea.Add(new Vector2(screemPos.x - halfSizeX, screemPos.y - halfSizeY));
                cancelArea.Add(new Vector2(screemPos.x + halfSizeX, screemPos.y + halfSizeY));
            }
        }
    }
    #endregion
    #region 点击
    
    bool isAddClickEvent = false;
    /// <summary>
    /// Hooks ClickScene into the application update loop. The flag stops the same handler from
    /// being added twice.
    /// </summary>
    private void AddClickEvent()
    {
        if (isAddClickEvent)
        {
            return;
        }
        isAddClickEvent = true;
        ApplicationManager.s_OnApplicationUpdate += ClickScene;
    }

    protected virtual bool IgnoreClick()
    {
        return false;
    }

    /// <summary>
    /// Runs every frame but acts only on the local player's turn. A press followed by a release
    /// within one second of real time counts as a tap on a marble.
    /// </summary>
    void ClickScene()
    {
        if (playModel.componentLevelStage.CurrGamePlayStage != GamePlayStage.SelfCtrl)
        {
            return;
        }
        if (IgnoreClick())
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            clickTime = Time.realtimeSinceStartup;
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (Time.realtimeSinceStartup - clickTime < 1f)
            {
                // Casts from 10 units further along z to the clicked point, hitting only the
                // MarbleClick layer.
                clickScenePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                tarScenePos = clickScenePos;
                clickScenePos.z += 10;
                hits = Physics2D.LinecastAll(clickScenePos, tarScenePos, LayerMask.GetMask("MarbleClick"));

                CheckAndSelectMarble();
            }
        }
    }
    Vector3 clickScenePos;
    Vector3 tarScenePos;
    RaycastHit2D[] hits;
    float clickTime = 0;
    /// <summary>
    /// Among all click areas hit, it picks the one whose centre is closest to its hit point. The
    /// starting value of 1000 means a hit farther away than that is never chosen, and -1 means no
    /// area was hit.
    /// </summary>
    void CheckAndSelectMarble()
    {
        float disMin = 1000;
        float dis;
        int index = -1;
        for (int i = 0; i < hits.Length; i++)
        {
            MarbleClickAreaItem clickScript = hits[i].collider.gameObject.GetComponent<MarbleClickAreaItem>();
            if (clickScript != null)
            {
                dis = MathTool.GetDistanceIgnoreZ(hits[i].point, clickScript.transform.position);
                if (dis < disMin)
                {
                    disMin = dis;
                    index = clickScript.marbleIndex;
                }
            }
        }

        if (index != -1)
        {
            SelectMarble(index);
        }
    }

    void RemoveClickEvent()
    {
        isAddClickEvent = false;
        ApplicationManager.s_OnApplicationUpdate -= ClickScene;
    }
    #endregion

    #region 辅助
    /// <summary>
    /// Result of an aim probe. per is the ray's sideways offset as a fraction from 0 to 1, and
    /// realDis is the hit distance after the edge correction.
    /// </summary>
    public class MarbleAimHitResult
    {
        public RaycastHit2D hit;
        public Vector3 originPos;
        public float per;
        public float realDis;
    }
    public CtrlInfoItem ctrlInfoItem;
    /// <summary>
    /// Must run before any drag, because the show, change and hide methods use ctrlInfoItem without
    /// a null check.
    /// </summary>
    public void CreateCtrlInfoItem()
    {
        ctrlInfoItem = GameObject.Instantiate<CtrlInfoItem>(ResourceManager.Load<CtrlInfoItem>("CtrlInfoItem"));
        ctrlInfoItem.gameObject.SetActive(false);
        ctrlInfoItem.transform.SetParent(tranCtrlInfoRoot);
        ctrlInfoItem.transform.localPosition = Vector3.zero;
        ctrlInfoItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
        ctrlInfoItem.transform.localScale = Vector3.one;
    }

    private Vector3 aimRotation = Vector3.zero;

    public Action<bool> onCtrlStateChange;

    public Action<Vector2> onShowCtrlInfoItem;
    /// <summary>
    /// Chooses the glove: the first hand in config by default, the equipped glove on the local
    /// player's turn, and the level's NPC hand on an opponent turn in training. It then places the
    /// aim item on the selected marble and draws its first state.
    /// </summary>
    public void ShowCtrlInfoItem(Vector3 dir, float disRate, float forceRate, float forceValue, Vector2 originPos)
    {
        int gloveId = ConfigDataBase<CFG_Hand>.All[0].id;
        if (SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.IsSelfCtrl)
        {
            gloveId = SingletonInstance<BooksModel>.GetInstance().CurrEffectGlove.id;
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType == GamePlayType.Training)
        {
            gloveId = SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.NPCHand;
        }
        ctrlInfoItem.ShowCtrlReady(gloveId);
        ctrlInfoItem.SetAimLine(playModel.GetCurrCtrlMarble().componentMarbleMove.MarbleAimLine, playModel.GetCurrCtrlMarble().staticData.marbleQuality);
        int uniqueId = playModel.CurrCtrlPlayer.CurrSelectMarble.uniqueId;
        ctrlInfoItem.transform.localPosition = playModel.componentLevelUnit.GetFromGameUnitInfoDic(uniqueId).componentTransform.CurrPos;
        ChangeCtrlInfoItem(dir, disRate, forceRate, forceValue, originPos);


        if (onShowCtrlInfoItem != null)
        {
            onShowCtrlInfoItem(originPos);
        }
        if (onCtrlStateChange != null)
        {
            onCtrlStateChange(false);
        }
    }
    public Action<Vector2, float, float> onChangeCtrlInfoItem;
    /// <summary>
    /// Rotates the aim to match the drag and fills the force bar as force over maxShotVelocity.
    /// Example: force 15 with a maximum of 30 fills it halfway.
    /// </summary>
    public void ChangeCtrlInfoItem(Vector3 dir, float disRate, float forceRate, float force, Vector2 currPos)
    {

        aimRotation.z = GetMouseAngle(dir);
        ctrlInfoItem.ChangeRotate(aimRotation);

        float percent = force / SingletonInstance<AppCenter>.GetInstance().config.maxShotVelocity;
        ctrlInfoItem.SetForceText(force);
        ctrlInfoItem.SetForceSprite(percent);

        if (onChangeCtrlInfoItem != null)
        {
            onChangeCtrlInfoItem(currPos, disRate, forceRate);
        }
    }

    /// <summary>
    /// Previews a shot: it projects a 16-unit line opposite the drag from the marble, finds what it
    /// hits first, and marks the contact point. When the target is a marble, it also shows where
    /// the target goes and how the shooter deflects.
    /// </summary>
    void CheckAimInfo(Vector3 dir)
    {
        if (dir == Vector3.zero)
        {
            ctrlInfoItem.tranAim.SetGameObjectActive(false);
            ctrlInfoItem.HideTarDir();
            ctrlInfoItem.HideSelfDir();
            return;
        }
        ctrlInfoItem.tranAim.SetGameObjectActive(true);
        Vector3 originPos = playModel.GetCurrCtrlMarble().componentTransform.CurrPos;
        // The drag direction is scaled to length 16 and reversed. Example: dir (3,4), with
        // magnitude 5, gives an offset of (-9.6,-12.8).
        Vector3 tarPos = originPos + new Vector3(dir.x, dir.y) * -1 * (16 / dir.magnitude);
        var hitResult = GetMarbleHit(originPos, tarPos, new List<int> { playModel.GetCurrCtrlMarble().uniqueId });


        if (hitResult != null)
        {
            float sideDis = 0.102f * (1 - hitResult.per);
            float verticalValue = Mathf.Sqrt(0.041616f - sideDis * sideDis);
            // Places the contact point along the 16-unit line, using the corrected hit distance as
            // a fraction of 16.
            Vector3 realHitPos = originPos + (tarPos - originPos) * ((hitResult.hit.distance - verticalValue) / 16f);
            ctrlInfoItem.SetMarblePoint(realHitPos);
            ctrlInfoItem.SetAimLine((hitResult.hit.distance - verticalValue - ConstData.MARBLE_DIAMETER) * 100, 1);
            ctrlInfoItem.HideTarDir();
            ctrlInfoItem.HideSelfDir();

            GameUnitCtrl obj = hitResult.hit.collider.gameObject.GetComponent<GameUnitCtrl>();
            if (obj.unitInfo.unitType == GameUnitType.PlayerMarble)
            {
                PlayerMarbleCtrl targetMarble = obj as PlayerMarbleCtrl;
                if (targetMarble != null)
                {
                    Vector3 targetMarblePos = targetMarble.unitInfo.componentTransform.CurrPos;
                    Vector3 hitPoint = new Vector3(hitResult.hit.point.x, hitResult.hit.point.y);
                    Vector3 tarDir = Vector3.zero;

                    tarDir.z = GetMouseAngle(hitPoint - targetMarble.unitInfo.componentTransform.CurrPos);
                    bool isSelf = targetMarble.unitInfo.ownerPlayer.IsSelfPlayer;
                    // Quality difference between the shooter and the target, passed to the
                    // target-direction display.
                    int force = playModel.GetCurrCtrlMarble().staticData.marbleQuality - targetMarble.unitInfo.staticData.marbleQuality;
                    ctrlInfoItem.ShowTarDir(targetMarblePos, tarDir, isSelf, force);

                    Vector3 startDir = (realHitPos - originPos).normalized;
                    Vector3 hitDir = (targetMarblePos - hitPoint).normalized;
                    float angle = Vector3.Angle(startDir, hitDir);
 

                    Vector3 positiveDir1 = ExpandMethod.Vector3RotateInXY(startDir, angle);//顺时针
                    Vector3 negativeDir1 = ExpandMethod.Vector3RotateInXY(startDir, (-angle));//逆时针

                    // Rotating the start direction by +angle and by -angle, and keeping whichever
                    // lands closer to the hit direction, tells which side the deflection goes.
                    bool isPositive = MathTool.GetDistanceIgnoreZ(positiveDir1, hitDir) <= MathTool.GetDistanceIgnoreZ(negativeDir1, hitDir);

                    float angleSelf = 0;
                    // Almost head-on hits (5 degrees or less) show the shooter continuing
                    // straight.
                    if (angle <= 5)
                    {
                        angleSelf = 0;
                    }
                    else
                    {
                        // With equal masses, the fixed 90 is used. For example, a 30-degree hit on
                        // the positive side rotates the shooter by -60 degrees. Unequal masses use
                        // the formula in the comment below.
                        float angle90 = 90;
                        if (playModel.GetCurrCtrlMarble().componentMarbleMove.MarbleMass != targetMarble.unitInfo.componentMarbleMove.MarbleMass)
                        {
                            float massSelf = playModel.GetCurrCtrlMarble().componentMarbleMove.MarbleMass;
                            float massOther = targetMarble.unitInfo.componentMarbleMove.MarbleMass;
                            float angleTemp = angle * Mathf.Deg2Rad;
                                                                    //(massSelf - massOther) * cos(angle) / sqrt(massSelf * Mass Self + Mass Other * Mass Other - 2 * massSelf * Mass Other * cos(2 * angle))
                            angle90 = Mathf.Acos((massSelf - massOther) * Mathf.Cos(angleTemp) / Mathf.Sqrt(massSelf * massSelf + massOther * massOther - 2 * massSelf * massOther * Mathf.Cos(2 * angleTemp))) * Mathf.Rad2Deg;
                        }

                        if (isPositive)
                        {
                            angleSelf = angle - angle90;
                        }
                        else
                        {
                            angleSelf = angle90 - angle;
                        }
                    }
                    Vector3 finalDir = ExpandMethod.Vector3RotateInXY(startDir, angleSelf);

                    tarDir.z = GetMouseAngle(finalDir * -1);
                    ctrlInfoItem.ShowSelfDir(realHitPos, tarDir);
                }
            }
        }
    }

    /// <summary>
    /// Casts 21 parallel lines: the centre line plus ten steps of sidePoint/10 on each side. It
    /// keeps the hit with the smallest corrected distance. Entry 0 gets per 0, entries 1 and 2 get
    /// per 0.1, and entries 3 and 4 get per 0.2, so both sides of step k share per k/10.
    /// </summary>
    MarbleAimHitResult GetMarbleHit(Vector3 originPoint, Vector3 tarPoint, List<int> ignoreUnit)
    {
        MarbleAimHitResult result = null;
        Vector3 sidePoint = MathTool.GetMarbleSidePoint(originPoint, tarPoint);
        List<Vector3> originPoints = new List<Vector3>();
        List<Vector3> tarPoints = new List<Vector3>();
        originPoints.Add(originPoint);
        tarPoints.Add(tarPoint);

        int dirCount = 10;
        Vector3 tempSide = sidePoint;
        for (int i = 1; i <= dirCount; i++)
        {
            tempSide = sidePoint * ((float)i / dirCount);
            originPoints.Add(originPoint + tempSide);
            tarPoints.Add(tarPoint + tempSide);

            originPoints.Add(originPoint - tempSide);
            tarPoints.Add(tarPoint - tempSide);
        }

        float per = 0;
        float sideDis = 0;
        float verticalValue = 0;

        float realDis = 0;
        for (int i = 0; i < originPoints.Count; i++)
        {
            MarbleAimHitResult hitResult = GetHit(originPoints[i], tarPoints[i], ignoreUnit);
            if (hitResult != null)
            {
                int index = i / 2;
                if (i % 2 > 0)//是否是逆时针
                {
                    index++;
                }
                per = ((float)index / dirCount);
                sideDis = 1.02f * per * 0.2f; //最大左右浮动
                verticalValue = Mathf.Sqrt(0.041616f - sideDis * sideDis);//边角高度 

                realDis = hitResult.hit.distance - verticalValue;

                if (result == null || result.realDis > realDis)
                {
                    result = hitResult;
                    result.per = per;
                    result.realDis = realDis;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the first array entry that is a game unit, is not in ignoreUnit, and is not a prop
    /// other than a hole. Props that are not holes do not block the preview.
    /// </summary>
    MarbleAimHitResult GetHit(Vector3 originPoint, Vector3 tarPoint, List<int> ignoreUnit)
    {
        RaycastHit2D[] hits = Physics2D.LinecastAll(originPoint, tarPoint, LayerMask.GetMask("Obstacle", "Marble", "Prop"));

        GameUnitCtrl obj;
        int index = 0;

        bool isFound = false;
        for (int i = 0; i < hits.Length; i++)
        {
            index = i;
            obj = hits[i].collider.gameObject.GetComponent<GameUnitCtrl>();
            if (obj == null)
            {
                continue;
            }
            if (ignoreUnit.Contains(obj.unitInfo.uniqueId))
            {
                continue;
            }


            if (obj.unitInfo.unitType == GameUnitType.Prop)
            {
                PropInfo propInfo = obj.unitInfo as PropInfo;
                if (!(propInfo).IsHole)
                {
                    continue;
                }
            }
            isFound = true;
            break;
        }

        if (isFound)
        {
            MarbleAimHitResult hitResult = new MarbleAimHitResult();
            hitResult.originPos = originPoint;
            hitResult.hit = hits[index];
            return hitResult;
        }
        else
        {
            return null;
        }
    }


    public Action<bool> onHideCtrlInfoItem;
    /// <summary>
    /// A shot plays the shot animation, and any other case simply hides the item.
    /// onCtrlStateChange(true) mirrors the false raised in ShowCtrlInfoItem.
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

    /// <summary>
    /// Creates one click area per local marble. marbleIndex is the marble's position in
    /// TotalMarbles, which CheckAndSelectMarble passes straight to SelectMarble.
    /// </summary>
    protected void CreateMarbleClickArea()
    {
        for (int i = 0; i < playModel.SelfPlayer.TotalMarbles.Count; i++)
        {
            MarbleClickAreaItem area = GameObject.Instantiate<MarbleClickAreaItem>(ResourceManager.Load<MarbleClickAreaItem>("MarbleClickAreaItem"));
            area.transform.SetParent(tranCtrlInfoRoot);
            area.transform.localRotation = Quaternion.Euler(Vector3.zero);
            area.transform.localScale = Vector3.one;
            area.marbleIndex = i;
            area.marbleInfo = playModel.componentLevelUnit.GetFromGameUnitInfoDic(playModel.SelfPlayer.TotalMarbles[i].uniqueId) as PlayerMarbleInfo;
            area.transform.localPosition = area.marbleInfo.componentTransform.CurrPos;
            area.AddEvent();
        }
    }
    #endregion
    #endregion
    #endregion


    #region 引导

    public Action<CFG_RewardUnit, Vector3, int> onGetHoleRewardUnit;
    public Action<CFG_RewardUnit, Vector3, int> onGetLevelRewardUnit;

    #endregion


    #region 移动辅助



    /// <summary>
    /// Static ids of enemy marbles removed by the local side. A marble appears here whether it was
    /// killed or only knocked out.
    /// </summary>
    public List<int> SelfOutMarble { get; private set; }
    public List<int> SelfKillMarble { get; private set; }
    /// <summary>
    /// Static ids of the local player's own marbles lost. Kills also go into OtherKillMarble.
    /// </summary>
    public List<int> OtherOutMarble { get; private set; }
    public List<int> OtherKillMarble { get; private set; }
    /// <summary>
    /// Enemy marbles killed, counting hole kills that came from MarbleKill rewards.
    /// </summary>
    public int SelfGetMarbleCount { get; set; }
    public int SelfLoseMarbleCount { get; set; }
    #endregion

}
