/*
 * Builds and drives the results screen shown when a spin-style round ends, using the
 * UIData_CircleGameOver passed in on open. On open it subscribes to the double-reward event, reads
 * the data, then sets win/lose panels, button layout, level name and colours. ShowDetail,
 * CheckRank and ShowReward then run in sequence; an optional rank window can delay the reward step
 * until it closes. The reward bar is either set statically or animated by a coroutine, and the
 * action buttons under tranBtns stay hidden until that chain finishes.
 */
using SuperConfig;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面描述：转一转关卡结算界面
///</summary>

public class CircleGameOverWindow : UIWindowBase
{
    #region PrivateField
    /// <summary>
    /// Cast from the base uiData in InitData; null when no data was given or it is another type.
    /// </summary>
    UIData_CircleGameOver myUIData;
    /// <summary>
    /// Handle to the running bar animation, kept so a second ShowReward can stop the first before
    /// starting again.
    /// </summary>
    IEnumerator ieRewardProgressEffect;
    #endregion

    #region PublicMethod

    /// <summary>
    /// Order matters: InitView reads myUIData, so InitData must run before it.
    /// </summary>
    public override void OnOpen()
    {
        this.RegisteredEvent();
        this.InitData();
        this.InitView();
    }

    /// <summary>
    /// Button bindings are set once here rather than on each open. btnSure and btnBack share Back,
    /// and btnReplay and btnReplay02 share Replay; InitView decides which of each pair is
    /// positioned or shown.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();
        this.InitUIField();
    }

    /// <summary>
    /// Unsubscribing here balances the subscription made in OnOpen, so reopening the window does
    /// not add a second handler.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        this.UnregisteredEvent();
    }

    public override void OnRefresh()
    {
    }

    #endregion

    #region UIWindow Opration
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
    #endregion

    #region PrivateMethod
    void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(this.GetButton("btnSure"), Back);
        ComponentAssertion.ResetBtnEventAndSound(this.GetButton("btnBack"), Back);
        ComponentAssertion.ResetBtnEventAndSound(this.GetButton("btnNext"), Next);
        ComponentAssertion.ResetBtnEventAndSound(this.GetButton("btnReplay"), Replay);
        ComponentAssertion.ResetBtnEventAndSound(this.GetButton("btnReplay02"), Replay);
    }

    void InitData()
    {
        // A null uiData or a failed "as" cast both leave myUIData null, which InitView treats as
        // fatal and closes the window.
        if (this.uiData == null)
        {
            this.myUIData = null;
            return;
        }
        this.myUIData = this.uiData as UIData_CircleGameOver;
    }

    void RegisteredEvent() {
        SingletonInstance<LittleGameCtrl>.GetInstance().onGetLittleGameDoubleReward += this.OnGetDoubleReward;
    }

    void UnregisteredEvent() {
        SingletonInstance<LittleGameCtrl>.GetInstance().onGetLittleGameDoubleReward -= this.OnGetDoubleReward;
    }

    void InitView() {
        if (this.myUIData == null)
        {
            CustomDebug.LogError("CircleGameOverWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }

        // Next is offered only after a won Circle round that is not the last level. The ad marker
        // shows only when the next level requires an ad, matching the check in Next.
        if (this.myUIData.playType == GamePlayType.Circle && this.myUIData.isWin && !SingletonInstance<CirclePlayModel>.GetInstance().IsCurrLastLevel)
        {
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("btnNext"), true);
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranNextNeedAd"), SingletonInstance<GamePlayCenter>.GetInstance().NextNeedAd_Circle());
        }
        else {
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("btnNext"), false);   
        }

        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranWin"), this.myUIData.isWin);
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranLose"), !this.myUIData.isWin);

        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranLittleGame"), this.myUIData.playType == GamePlayType.Circle);
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranMainGame"), this.myUIData.playType == GamePlayType.CircleLevel);

        bool bBtnReplayShow = false;
        // Level-play rounds use the btnReplay02/btnSure pair and other rounds use
        // btnReplay/btnBack. In both branches the confirm button sits at x = 0 when alone and
        // shifts to x = -220 to make room for replay.
        if (SingletonInstance<GamePlayCenter>.GetInstance().GetIsLevelPlay(this.myUIData.playType))
        {
            if ((!myUIData.isWin)&&(SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType)))
            {
                bBtnReplayShow = true;
            }
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("btnReplay02"), bBtnReplayShow);
            this.GetRectTransform("btnSure").localPosition = !bBtnReplayShow ? new Vector3(0, 0, 0) : new Vector3(-220, 0, 0);
        }
        else
        {
            if ((!myUIData.isWin) && (SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType)))
            {
                bBtnReplayShow = true;
            }
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("btnReplay"), bBtnReplayShow);
            this.GetRectTransform("btnBack").localPosition = !bBtnReplayShow ? new Vector3(0, 0, 0) : new Vector3(-220, 0, 0);

            // On a win, the earlier replay-based position of btnBack is overwritten. It is centred
            // on the last level and moved to -220 otherwise, leaving space for btnNext.
            if (this.myUIData.isWin)
            {
                this.GetRectTransform("btnBack").localPosition = SingletonInstance<CirclePlayModel>.GetInstance().IsCurrLastLevel ? new Vector3(0, 0, 0) : new Vector3(-220, 0, 0);
            }

        }

        // The first colour of each pair is used on a win and the second on a loss. The first pair
        // goes to the level-name text and the second to its background image.
        Color imgLevelNameBg = new Color(0.898f, 0.545f, 0.0f, 1.0f);
        if (this.myUIData.isWin == false)
        {
            imgLevelNameBg = new Color(0.584f, 0.713f, 0.945f, 1.0f);
        }
        this.GetText("txtLevelName").color = imgLevelNameBg;

        Color txtLevelName = new Color(0.866f, 0.835f, 0.65f, 1.0f);
        if (this.myUIData.isWin == false)
        {
            txtLevelName = new Color(0.101f, 0.192f, 0.278f, 1.0f);
        }
        this.GetImage("imgLevelNameBg").color = txtLevelName;

        // The effect layer starts hidden; only RewardProgressEffect turns it on.
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranEffect"), false);

        this.ShowDetail();

        if (this.myUIData.isWin)
        {
            SoundManager.GetInstance().PlaySound((int)SoundType.GameSuccess, 1);
        }
        else
        {
            SoundManager.GetInstance().PlaySound((int)SoundType.GameFail, 1);
        }
    }

    void ShowDetail() {
        string tipStr = "";
        // When IsCurrLevelPlay is true, the name comes from the CFG_RegionLevels entry keyed by
        // regionId. Otherwise a numbered level label is built from regionId.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay == true)
        {
            tipStr = ConfigDataBase<CFG_RegionLevels>.Get(this.myUIData.regionId).name;
        }
        else 
        {
            tipStr = "第" + this.myUIData.regionId + "关";
        }

        ComponentAssertion.SetText(this.GetText("txtLevelName"), tipStr);
        this.CheckRank();
    }

    void CheckRank() {
        // Buttons are hidden until the reward step ends; every exit of ShowReward or
        // RewardProgressEffect that re-shows them depends on this.
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranBtns"), false);

        // Only a first-time win in a Circle round opens the rank window. ShowReward is then
        // deferred to that window's onClose, so the reward bar appears after the ranking is
        // dismissed.
        if (this.myUIData.playType == GamePlayType.Circle && this.myUIData.isWin == true && SingletonInstance<GamePlayCenter>.GetInstance().IsNewLittleGameLevel)
        {
            UIData_LittleGameRank rankData = new UIData_LittleGameRank()
            {
                playType = this.myUIData.playType,
                playEffect = true,
            };

            rankData.onClose += this.ShowReward;
            UIManager.OpenUIWindow<LittleGameRankWindow>(rankData);
        }
        else {
            this.ShowReward();
        }
    }


    void ShowReward()
    {
        float  beginValue = 0.0f;
        float  endValue = 1.0f;

        int rewardId = 0;

        // The bar covers the span between the last reward level and the next one. Example: last =
        // 10, next = 15, range = 5. A win on regionId 12 gives replayId 12, begin (12-10-1)/5 =
        // 0.2 and end 0.4. A loss on 12 counts progress only up to 11, giving begin 0 and end 0.2.
        if (this.myUIData.playType == GamePlayType.Circle)
        {
            CFG_LittleGameCircle Next = SingletonInstance<GamePlayCenter>.GetInstance().GetNextRewardCircleLevel();
            // With no further reward level there is nothing to show, so the buttons appear at
            // once.
            if (Next == null)
            {
                ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranBtns"), true);
                return;
            }

            int NextLevel = Next.id;
            rewardId = Next.reward;

            int lastLevel = 0;
            CFG_LittleGameCircle last = SingletonInstance<GamePlayCenter>.GetInstance().GetLastRewardCircleLevel();
            // With no earlier reward level, lastLevel stays 0 and progress counts from level 1.
            if (last != null)
            {
                lastLevel = last.id;
            }

            int replayId = 0;
            if (this.myUIData.isWin)
            {
                replayId = this.myUIData.regionId;
            }
            else
            {
                replayId = this.myUIData.regionId - 1;
            }

            int range = NextLevel - lastLevel;
            beginValue = (replayId - lastLevel - 1) * 1.0f / range;
            // Clamped so the bar stays within 0..1 when replayId lies outside the current reward
            // span.
            if (beginValue < 0)
            {
                beginValue = 0;
            }

            endValue = (replayId - lastLevel) * 1.0f / range;
            if (endValue > 1)
            {
                endValue = 1;
            }
        }
        else 
        {
            // Non-Circle rounds map regionId to a level through CFG_RegionLevels, then read that
            // level's CFG_LittleGameCircle entry. A reward there is all-or-nothing: full on a win,
            // empty on a loss.
            int lvlId = ConfigDataBase<CFG_RegionLevels>.Get(this.myUIData.regionId).level;
            CFG_LittleGameCircle cfg = ConfigDataBase<CFG_LittleGameCircle>.Get(lvlId);
            //红包不是进度条，直接发奖
            if (cfg.reward != 0)
            {
                beginValue = 0;
                rewardId = cfg.reward;
                endValue = this.myUIData.isWin ? 1 : 0;
            }
            else {
                // Without a reward, the bar, marker and open icon are reset and hidden, and a
                // no-reward text replaces the percentage.
                this.GetImage("imgReward").fillAmount = 0;
                ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardProgress"), false);
                ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardOpen"), false);
                this.GetRectTransform("tranRewardProgress").localPosition = new Vector3(0, -142.0f, 0);
                ComponentAssertion.SetText(this.GetText("txtRewardProgress"), "本关无奖励");
                ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranBtns"), true);
                return;
            }
        }

        // A win shows the starting value and then animates forward. A loss shows the end value
        // directly, with no animation.
        float progressValue = this.myUIData.isWin ? beginValue : endValue;
        this.GetImage("imgReward").fillAmount = progressValue;

        // The marker shows only strictly between 0 and 1. The open icon shows only at exactly 1,
        // so at 0 neither is visible.
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardProgress"), (progressValue < 1.0f) && (progressValue > 0));
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardOpen"), progressValue == 1.0f);

        // Maps progress to a y offset from -142 to 142, for example 0.5 gives 0.
        float pos_y = -142.0f + 284.0f * progressValue;
        this.GetRectTransform("tranRewardProgress").localPosition = new Vector3(0, pos_y, 0);
        // The cast truncates, so 0.999 reads as 99%.
        ComponentAssertion.SetText(this.GetText("txtRewardProgress"), ((int)(progressValue * 100)).ToString() + "%");

        if (this.myUIData.isWin) {
            if (this.ieRewardProgressEffect != null) {
                this.StopCoroutine(this.ieRewardProgressEffect);
                this.ieRewardProgressEffect = null;
            }

            this.ieRewardProgressEffect = this.RewardProgressEffect(beginValue, endValue, rewardId);

            // The coroutine is started only while the component is active and enabled, because
            // StartCoroutine needs an active behaviour.
            if (this.isActiveAndEnabled)
            {
                this.StartCoroutine(ieRewardProgressEffect);
            }
        }
        else {
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranBtns"), true);
        }
    }

    /// <summary>
    /// Shows the effect, waits 0.3 s, then moves the bar linearly from beginValue to endValue over
    /// 0.5 s of frame time. It then sets the exact end value, waits 0.1 s and hides the effect. A
    /// full bar opens the reward window before the buttons are shown.
    /// </summary>
    IEnumerator RewardProgressEffect(float beginValue, float endValue, int rewardId) {
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranEffect"), true);
        yield return new WaitForSeconds(0.3f);
        float currValue = beginValue;
        float maxTime = 0.5f;
        float currTime = 0.0f;
        Vector3 pos = Vector3.zero;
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

            this.GetImage("imgReward").fillAmount = currValue;
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardProgress"), (currValue < 1.0f) && (currValue > 0));
            ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardOpen"), currValue == 1.0f);
            pos.y = -142.0f + 284.0f * currValue;
            this.GetRectTransform("tranRewardProgress").localPosition = pos;
            ComponentAssertion.SetText(this.GetText("txtRewardProgress"), ((int)(currValue * 100)).ToString() + "%");
            // One frame passes before deltaTime is added, so the first frame draws beginValue
            // exactly.
            yield return 0;
            currTime += Time.deltaTime;
        }

        // The loop stops before currTime reaches maxTime, so the end state is written here
        // explicitly. This is what lets currValue equal 1.0 exactly for the reward check.
        currValue = endValue;
        this.GetImage("imgReward").fillAmount = currValue;
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardProgress"), (currValue < 1.0f) && (currValue > 0));
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranRewardOpen"), currValue == 1.0f);
        pos.y = -142.0f + 284.0f * currValue;
        this.GetRectTransform("tranRewardProgress").localPosition = pos;
        ComponentAssertion.SetText(this.GetText("txtRewardProgress"), ((int)(currValue * 100)).ToString() + "%");

        yield return new WaitForSeconds(0.1f);
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranEffect"), false);

        if (currValue == 1.0f)
        {
          
            CFG_Reward data = ConfigDataBase<CFG_Reward>.Get(rewardId);
            if (data == null)
            {
                yield break;
            }
            // The reward window is opened without doubling. doubleFrom records which round type it
            // came from, and the reward id is passed as the single int parameter.
            UIData_Reward uiData = new UIData_Reward(data) {
                canDouble = false,
                doubleFrom = this.myUIData.playType == GamePlayType.Circle ? DoubleRewardType.LittleGameCircleNum : DoubleRewardType.MainGameLevelNum,
                intArrayPara = {
                        rewardId,
                    }
            };
            UIManager.OpenUIWindow<RewardWindow>(uiData);
        }


        this.ieRewardProgressEffect = null;
        ComponentAssertion.SetGameObjectActive(this.GetGameObject("tranBtns"), true);
    }

    /// <summary>
    /// Handler for LittleGameCtrl's double-reward event: replaces any open RewardWindow with a new
    /// one built from the given reward id.
    /// </summary>
    void OnGetDoubleReward(int rewardId) {
        UIManager.HideUI("RewardWindow");
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(ConfigDataBase<CFG_Reward>.Get(rewardId)));
    }

    void Back() {
        SingletonInstance<CirclePlayCtrl>.GetInstance().Back();
    }

    void Next() {
        // When an ad is required, the ad controller handles continuing. Otherwise the round
        // controller advances directly.
        if (SingletonInstance<GamePlayCenter>.GetInstance().NextNeedAd_Circle())
        {
            C2SWatchAd.C2SWatchAd_Para pra = new C2SWatchAd.C2SWatchAd_Para();
            pra.intParas.Add(4);//0:NoAd; 1:Interstitial；2:MoreGames；3:Reward; 4:continue
            SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.LittleGame_NextLevel, pra);
        }
        else {
            SingletonInstance<CirclePlayCtrl>.GetInstance().Next();
        }
    }
    
    void Replay() {
        // Replay eligibility is checked again at click time, so a click does nothing if replay is
        // no longer allowed.
        if (SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType) == false)
        {
            return;
        }
        C2SWatchAd.C2SWatchAd_Para pra = new C2SWatchAd.C2SWatchAd_Para();
        // The ad request carries playType, zoneId and regionId in that order.
        pra.intParas.Add((int)myUIData.playType);
        pra.intParas.Add(myUIData.zoneId);
        pra.intParas.Add(myUIData.regionId);
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.LittleGameContinue, pra);
    }
    #endregion
}
