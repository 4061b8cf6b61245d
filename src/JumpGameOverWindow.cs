/*
 * Shows the result screen of a jump game, either the standalone little game (Jump) or a main-game
 * level (JumpLevel), from the UIData_JumpGameOver it opens with. InitView sets the win or loss
 * panels, colours and sound, and decides where the Next and revive buttons appear. ShowDetail
 * names the level, and CheckRank opens the rank window or goes straight to ShowReward. ShowReward
 * draws progress toward a reward, and on a win RewardProgressEffect animates it and may open
 * RewardWindow. The buttons hand off to JumpPlayCtrl or ask AdCtrl for an ad first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class JumpGameOverWindow : UIWindowBase
{
    UIData_JumpGameOver myUIData;

    /// <summary>
    /// The running progress animation, kept so that a repeated ShowReward stops it before starting
    /// a new one.
    /// </summary>
    IEnumerator ieRewardProgressEffect;

    public override void OnOpen()
    {
        RegisteredEvent();
        InitData();
        InitView();
    }


    public override void OnInit()
    {
        base.OnInit();

        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();

        UnregisteredEvent();
    }

    public override void OnRefresh()
    {

    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    void InitUIField()
    {
        // btnSure and btnBack both go back, and btnRelive and btnRelive02 both revive. Which one
        // of each pair is used depends on whether this is level play.
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSure"), Back);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBack"), Back);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnNext"), Next);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnRelive"), Relive);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnRelive02"), Relive);
    }

    void InitData()
    {
        if (this.uiData == null)
        {
            myUIData = null;
            return;
        }

        myUIData = this.uiData as UIData_JumpGameOver;
    }

    void RegisteredEvent()
    {
        // When LittleGameCtrl raises its double-reward event, OnGetDoubleReward replaces the open
        // RewardWindow. The handler is removed in OnHide.
        SingletonInstance<LittleGameCtrl>.GetInstance().onGetLittleGameDoubleReward += OnGetDoubleReward;
    }

    void UnregisteredEvent()
    {
        SingletonInstance<LittleGameCtrl>.GetInstance().onGetLittleGameDoubleReward -= OnGetDoubleReward;
    }

    void InitView()
    {
        if (myUIData == null)
        {
            CustomDebug.LogError("JumpGameOverWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }


        // Next appears only after winning the little game on a level that is not the last one, and
        // tranNextNeedAd shows whether moving on needs an ad.
        if (myUIData.playType == GamePlayType.Jump && myUIData.isWin && !SingletonInstance<JumpPlayModel>.GetInstance().IsCurrLastLevel)
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnNext"), true);
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranNextNeedAd"), SingletonInstance<GamePlayCenter>.GetInstance().NextNeedAd_Jump());
        }
        else
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnNext"), false);
        }

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranWin"), myUIData.isWin);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranLose"), !myUIData.isWin);

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranLittleGame"), myUIData.playType == GamePlayType.Jump);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranMainGame"), myUIData.playType == GamePlayType.JumpLevel);


        bool showRelive = false;
        // Level play pairs btnRelive02 with btnSure; otherwise btnRelive is paired with btnBack.
        // Revive is offered only on a loss with a replay still allowed: isJumpReplay unset in
        // level play, or CanReplay true and isJumpQuit unset otherwise.
        if (SingletonInstance<GamePlayCenter>.GetInstance().GetIsLevelPlay(myUIData.playType))
        {
            if (!myUIData.isWin && !SingletonInstance<GamePlayCenter>.GetInstance().isJumpReplay)
            {
                showRelive = true;
            }

            ComponentAssertion.SetGameObjectActive(GetGameObject("btnRelive02"), showRelive);
            // When the revive button shows, the main button moves 220 to the left beside it;
            // otherwise it is centred.
            GetRectTransform("btnSure").localPosition = showRelive ? new Vector3(-220, 0, 0) : new Vector3(0, 0, 0);
        }
        else
        {
            if (!myUIData.isWin && SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType) && !SingletonInstance<GamePlayCenter>.GetInstance().isJumpQuit)
            {
                showRelive = true;
            }

            ComponentAssertion.SetGameObjectActive(GetGameObject("btnRelive"), showRelive);
            GetRectTransform("btnBack").localPosition = showRelive ? new Vector3(-220, 0, 0) : new Vector3(0, 0, 0);

            // A win overrides the placement above: btnBack is centred on the last level, where
            // Next is hidden, and shifted left otherwise.
            if (myUIData.isWin)
            {
                GetRectTransform("btnBack").localPosition = SingletonInstance<JumpPlayModel>.GetInstance().IsCurrLastLevel ? new Vector3(0, 0, 0) : new Vector3(-220, 0, 0);
            }
        }


        Color txtLevelNameColor = new Color(0.898f, 0.545f, 0, 1);
        if (!myUIData.isWin)
        {
            txtLevelNameColor = new Color(0.584f, 0.713f, 0.945f, 1);
        }
        GetText("txtLevelName").color = txtLevelNameColor;

        Color txtLevelNameBgColor = new Color(0.866f, 0.835f, 0.65f, 1);
        if (!myUIData.isWin)
        {
            txtLevelNameBgColor = new Color(0.101f, 0.192f, 0.278f, 1);
        }
        GetImage("imgLevelNameBg").color = txtLevelNameBgColor;


        // The effect is shown only while RewardProgressEffect runs.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), false);

        ShowDetail();

        if (myUIData.isWin)
        {
            SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_win, 1);
        }
        else
        {
            SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_fail, 1);
        }
    }

    void ShowDetail()
    {
        string levelName = "";
        // In level play the name comes from CFG_RegionLevels; otherwise it is built from regionId
        // inside fixed text.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            levelName = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(myUIData.regionId).name;
        }
        else
        {
            levelName = "第" + myUIData.regionId + "关";
        }
        ComponentAssertion.SetText(GetText("txtLevelName"), levelName);


        CheckRank();
    }

    void CheckRank()
    {
        // The buttons stay hidden until the reward display finishes.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), false);
        // A first win on a new little-game level opens the rank window first. ShowReward is added
        // to its data's onClose, so the reward display follows that window.
        if (myUIData.playType == GamePlayType.Jump && myUIData.isWin && SingletonInstance<GamePlayCenter>.GetInstance().IsNewLittleGameLevel)
        {
            UIData_LittleGameRank rankData = new UIData_LittleGameRank();
            rankData.playType = myUIData.playType;
            rankData.playEffect = true;
            rankData.onClose += ShowReward;
            UIManager.OpenUIWindow<LittleGameRankWindow>(rankData);
        }
        else
        {
            ShowReward();
        }
    }


    void ShowReward()
    {
        float targetValues = 0;
        float endValues = 1;
        int rewardId = 0;

        // Progress runs from the last reward level to the next one. Example: last 0, next 4, win
        // on regionId 2 gives currLevel 2 and dis 4, so targetValues = (2-0-1)/4 = 0.25 and
        // endValues = 2/4 = 0.5.
        if (myUIData.playType == GamePlayType.Jump)
        {
            CFG_LittleGameJump lab = SingletonInstance<GamePlayCenter>.GetInstance().GetNextRewardJumpLevel();
            if (lab == null)
            {
                // When there is no next reward level, the buttons are shown and the method
                // returns.
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
                return;
            }

            int currStarLevel = lab.id;
            rewardId = lab.reward;
            int lastStarLevel = 0;
            CFG_LittleGameJump last = SingletonInstance<GamePlayCenter>.GetInstance().GetLastRewardJumpLevel();
            if (last != null)
            {
                lastStarLevel = last.id;
            }

            // A loss counts the level before regionId as reached, so losing on regionId 3 ends at
            // the same 0.5 as winning on regionId 2.
            int currLevel = myUIData.isWin ? myUIData.regionId : myUIData.regionId - 1;
            int dis = currStarLevel - lastStarLevel;

            // targetValues is the progress before this level and is floored at 0. endValues
            // includes this level and is capped at 1.
            targetValues = (float)(currLevel - lastStarLevel - 1) / (float)dis;
            if (targetValues < 0)
            {
                targetValues = 0;
            }

            endValues = (float)(currLevel - lastStarLevel) / (float)dis;
            if (endValues > 1)
            {
                endValues = 1;
            }
        }
        else
        {
            // Outside the little game, the region's level field picks the CFG_LittleGameJump row
            // that holds the reward.
            CFG_LittleGameJump cfg = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(myUIData.regionId).level);
            // A zero reward means the level gives nothing: the bar is emptied and its markers
            // hidden, a fixed message is shown, and the buttons appear at once.
            if (cfg.reward != 0)
            {
                targetValues = 0;
                rewardId = cfg.reward;
                // A level with a reward goes from empty to full on a win and stays empty on a
                // loss.
                endValues = myUIData.isWin ? 1 : 0;
            }
            else
            {
                GetImage("imgReward").fillAmount = 0;
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), false);
                GetRectTransform("tranRewardProgress").localPosition = new Vector3(0, -142, 0);
                ComponentAssertion.SetText(GetText("txtRewardProgress"), "本关无奖励");
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
                return;
            }
        }


        // A win shows the starting value and animates it to endValues; a loss shows endValues
        // directly, with no animation.
        float myValue = myUIData.isWin ? targetValues : endValues;

        GetImage("imgReward").fillAmount = myValue;
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), myValue < 1 && myValue > 0);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), myValue == 1);
        // The marker height maps 0..1 onto -142..142. With 0.25, posY = -142 + 284 * 0.25 = -71,
        // and the text reads 25%.
        float posY = -142 + (142 * 2) * myValue;
        GetRectTransform("tranRewardProgress").localPosition = new Vector3(0, posY, 0);
        ComponentAssertion.SetText(GetText("txtRewardProgress"), (int)(myValue * 100) + "%");

        if (myUIData.isWin)
        {
            if (ieRewardProgressEffect != null)
            {
                StopCoroutine(ieRewardProgressEffect);
                ieRewardProgressEffect = null;
            }
            ieRewardProgressEffect = RewardProgressEffect(targetValues, endValues, rewardId);
            // The coroutine is not started when the window is inactive, because Unity cannot run
            // coroutines there.
            if (isActiveAndEnabled)
            {
                StartCoroutine(ieRewardProgressEffect);
            }
        }
        else
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
        }
    }


    IEnumerator RewardProgressEffect(float beginValue, float endValue, int rewardId)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), true);

        yield return new WaitForSeconds(0.3f);

        float currValue = beginValue;
        float maxTime = 0.5f;
        float currTime = 0;

        Vector3 pos = Vector3.zero;
        // Interpolates from beginValue to endValue over 0.5 s, clamped to 0..1. For example, going
        // from 0.25 to 0.5, the bar shows 0.375 at 0.25 s.
        while (currTime < maxTime)
        {
            currValue = beginValue + (endValue - beginValue) * (currTime / maxTime);

            if (currValue < 0)
            {
                currValue = 0;
            }
            if (currValue > 1)
            {
                currValue = 1;
            }

            GetImage("imgReward").fillAmount = currValue;
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), currValue < 1 && currValue > 0);
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), currValue == 1);
            pos.y = -142 + (142 * 2) * currValue;
            GetRectTransform("tranRewardProgress").localPosition = pos;
            ComponentAssertion.SetText(GetText("txtRewardProgress"), (int)(currValue * 100) + "%");

            yield return 0;
            currTime += Time.deltaTime;
        }

        // The loop ends before reaching endValue exactly, so this final update sets it directly.
        currValue = endValue;

        GetImage("imgReward").fillAmount = currValue;
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), currValue < 1 && currValue > 0);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), currValue == 1);
        pos.y = -142 + (142 * 2) * currValue;
        GetRectTransform("tranRewardProgress").localPosition = pos;
        ComponentAssertion.SetText(GetText("txtRewardProgress"), (int)(currValue * 100) + "%");


        yield return new WaitForSeconds(0.1f);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), false);

        // A full bar is exactly 1 here: it comes from the cap, from an equal numerator and
        // denominator, or from the level case's literal 1.
        if (currValue == 1)
        {
            //获得奖励
            CFG_Reward lab = SuperConfig.ConfigDataBase<CFG_Reward>.Get(rewardId);
            if (lab == null)
            {
                yield break;
            }

            // Opens the reward with canDouble false. doubleFrom records which mode the reward came
            // from, and rewardId is also passed in intArrayPara.
            UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(lab) { canDouble = false, doubleFrom = myUIData.playType == GamePlayType.Jump ? DoubleRewardType.LittleGame :
            DoubleRewardType.WorldGame, intArrayPara = { rewardId } });
        }

        ieRewardProgressEffect = null;
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
    }


    void OnGetDoubleReward(int rewardId)
    {
        // Closes the current RewardWindow and opens a new one for the reward id that came with the
        // event.
        UIManager.HideUI("RewardWindow");
        CFG_Reward lab = SuperConfig.ConfigDataBase<CFG_Reward>.Get(rewardId);

        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(lab));
    }

    void Back()
    {
        SingletonInstance<JumpPlayCtrl>.GetInstance().Back();
    }


    void Next()
    {
        // When the next level needs an ad, an ad request is sent instead, and JumpPlayCtrl.Next is
        // not called here.
        if (SingletonInstance<GamePlayCenter>.GetInstance().NextNeedAd_Jump())
        {
            C2SWatchAd.C2SWatchAd_Para para = new C2SWatchAd.C2SWatchAd_Para();
            para.intParas.Add((int)PageType.进入下一关);
            SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.LittleGame_NextLevel, para);
            return;
        }

        SingletonInstance<JumpPlayCtrl>.GetInstance().Next();
    }

    void Relive()
    {
        // Repeats InitView's replay checks, so a click is ignored once revive is no longer
        // allowed.
        if (SingletonInstance<GamePlayCenter>.GetInstance().GetIsLevelPlay(myUIData.playType))
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().isJumpReplay)
            {
                return;
            }
        }
        else
        {
            if (!SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType))
            {
                return;
            }
        }

        // The ad request carries playType, zoneId and regionId in that order.
        C2SWatchAd.C2SWatchAd_Para para = new C2SWatchAd.C2SWatchAd_Para();
        para.intParas.Add((int)myUIData.playType);
        para.intParas.Add(myUIData.zoneId);
        para.intParas.Add(myUIData.regionId);
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.LittleGameContinue, para);
    }
}
