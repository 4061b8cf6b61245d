/*
 * Shows the end-of-round result for the Wall little game and its WallLevel variant: win or lose
 * panels, which buttons appear and where, the level name, and a bar showing progress toward the
 * next reward. Control runs InitView, ShowDetail, CheckRank, then ShowReward, either at once or
 * after a rank window closes, and on a win the RewardProgressEffect coroutine. tranBtns is hidden
 * at the start of CheckRank and shown at the end of the reward step, so that group appears only
 * after the rank and reward steps. myUIData holds the round result, and ieRewardProgressEffect
 * holds the running animation so a new one can stop the old.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WallGameOverWindow : UIWindowBase {
    private UIData_WallGameOver myUIData;
    /// <summary>
    /// The animation currently running or pending; null when there is none.
    /// </summary>
    private IEnumerator ieRewardProgressEffect;
    //--------------------UIEvent--------------------
    public override void OnOpen() {
        RegisteredEvent();
        InitData();
        InitView();
    }
    public override void OnInit() {
        base.OnInit();
        InitUIField();
    }
    public override void OnHide() {
        base.OnHide();
        UnregisteredEvent();
    }
    public override void OnRefresh() {

    }
    //--------------------Anim--------------------
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    //--------------------Private--------------------
    private void InitUIField() {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSure"), Back);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBack"), Back);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnNext"), Next);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnReplay"), Replay);
        // btnSure with btnReplay02 is the pair used in level play, btnBack with btnReplay the
        // other pair; each pair calls the same handlers.
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnReplay02"), Replay);
    }
    private void InitData() {
        if (uiData == null) {
            myUIData = null;
            return;
        }

        myUIData = uiData as UIData_WallGameOver;
    }
    private void RegisteredEvent() {
        // Lets a doubled-reward answer replace the reward window opened by the progress animation.
        SingletonInstance<LittleGameCtrl>.GetInstance().onGetLittleGameDoubleReward += OnGetDoubleReward;
    }
    private void UnregisteredEvent() {
        SingletonInstance<LittleGameCtrl>.GetInstance().onGetLittleGameDoubleReward -= OnGetDoubleReward;
    }
    private void InitView() {
        if (myUIData == null) {
            CustomDebug.LogError("WallGameOverWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }

        // Next is offered only after a won Wall round that is not the last level; tranNextNeedAd
        // marks that going on needs an ad, the same check Next makes.
        if (myUIData.playType == GamePlayType.Wall && myUIData.isWin && !SingletonInstance<WallPlayModel>.GetInstance().IsCurrLastLevel) {
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnNext"), true);
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranNextNeedAd"), SingletonInstance<GamePlayCenter>.GetInstance().NextNeedAd_Wall());
        } else {
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnNext"), false);
        }

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranWin"), myUIData.isWin);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranLose"), !myUIData.isWin);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranLittleGame"), myUIData.playType == GamePlayType.Wall);
        // WallLevel shows the main-game panel and Wall the little-game panel; a play type that is
        // neither shows neither.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranMainGame"), myUIData.playType == GamePlayType.WallLevel);
        
        bool isShowReplay = false;
        // Both branches apply the same replay rule, only on a loss and only when CanReplay allows
        // it; they differ in which replay button and which exit button they use. With replay shown
        // the exit button moves to x = -220 to leave room, otherwise it is centred at 0.
        if (SingletonInstance<GamePlayCenter>.GetInstance().GetIsLevelPlay(myUIData.playType)) {
            if (!myUIData.isWin && SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType)) {
                isShowReplay = true;
            }

            ComponentAssertion.SetGameObjectActive(GetGameObject("btnReplay02"), isShowReplay);
            GetRectTransform("btnSure").localPosition = isShowReplay ? new Vector3(-220.0f, 0.0f, 0.0f) : new Vector3(0.0f, 0.0f, 0.0f);
        } else {
            if (!myUIData.isWin && SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType)) {
                isShowReplay = true;
            }
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnReplay"), isShowReplay);
            GetRectTransform("btnBack").localPosition = isShowReplay ? new Vector3(-220.0f, 0.0f, 0.0f) : new Vector3(0.0f, 0.0f, 0.0f);

            if (myUIData.isWin) {
                // On a win this replaces the replay-based position: centred when IsCurrLastLevel,
                // else at x = -220.
                GetRectTransform("btnBack").localPosition = SingletonInstance<WallPlayModel>.GetInstance().IsCurrLastLevel ? new Vector3(0.0f, 0.0f, 0.0f) : new Vector3(-220.0f, 0.0f, 0.0f);
            }
        }

        // Win and loss each get their own colour for the level-name text and for its background.
        Color imgColor = new Color(0.898f, 0.545f, 0.0f, 1.0f);
        if (!myUIData.isWin) {
            imgColor = new Color(0.584f, 0.713f, 0.945f, 1.0f);
        }
        GetText("txtLevelName").color = imgColor;

        Color imgBgColor = new Color(0.866f, 0.835f, 0.65f, 1.0f);
        if (!myUIData.isWin) {
            imgBgColor = new Color(0.101f, 0.192f, 0.278f, 1.0f);
        }
        GetImage("imgLevelNameBg").color = imgBgColor;

        // Kept hidden until the progress animation turns it on.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), false);

        ShowDetail();

        if (myUIData.isWin) {
            SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_win);
        } else {
            SoundManager.GetInstance().PlaySound(GameSoundEnum.Effect_fail);
        }

    }

    private void ShowDetail() {
        string levelName = "";

        // Uses GamePlayCenter's current-level flag rather than myUIData.playType; level play reads
        // the region's config name, otherwise the label is built from regionId.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay) {
            levelName = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(myUIData.regionId).name;
        } else {
            levelName = "第" + myUIData.regionId + "关";
        }

        ComponentAssertion.SetText(GetText("txtLevelName"), levelName);

        CheckRank();
    }

    private void CheckRank() {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), false);

        // Only a won Wall round that reached a new level opens the rank window first; ShowReward
        // then waits for that window's onClose.
        if (myUIData.playType == GamePlayType.Wall && myUIData.isWin && SingletonInstance<GamePlayCenter>.GetInstance().IsNewLittleGameLevel) {
            var _d = new UIData_LittleGameRank();
            _d.playType = myUIData.playType;
            _d.playEffect = true;
            _d.onClose += ShowReward;
            UIManager.OpenUIWindow<LittleGameRankWindow>(_d);
        } else {
            ShowReward();
        }
    }

    /// <summary>
    /// Works out where the reward bar starts and ends and shows the starting state. On a win it
    /// then animates the bar; on a loss it only shows the end value and reveals the buttons.
    /// </summary>
    private void ShowReward() {
        float beginRate = 0.0f;
        float endRate = 1.0f;
        int rewardId = 0;

        if (myUIData.playType == GamePlayType.Wall) {
            CFG_LittleGameWall nextLevelData = SingletonInstance<GamePlayCenter>.GetInstance().GetNextRewardWallLevel();
            // With no later reward level the bar is not drawn and tranBtns is shown straight away.
            if (nextLevelData == null) {
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
                return;
            }

            int endRegionId = nextLevelData.id;
            rewardId = nextLevelData.reward;

            // Stays 0 when there is no earlier reward level, so the bar counts from the start.
            int beginRegionId = 0;
            CFG_LittleGameWall lastLevelData = SingletonInstance<GamePlayCenter>.GetInstance().GetLastRewardWallLevel();
            if (lastLevelData != null) {
                beginRegionId = lastLevelData.id;
            }

            // A loss counts one level fewer than a win at the same region. With reward levels 5
            // and 10, a win at region 8 gives index 8, all 5, beginRate (8-5-1)/5 = 0.4 and
            // endRate 3/5 = 0.6; a loss at region 8 gives index 7, 0.2 and 0.4.
            int index = myUIData.isWin ? myUIData.regionId : myUIData.regionId - 1;
            int all = endRegionId - beginRegionId;

            beginRate = (float)(index - beginRegionId - 1) / all;
            // Only the low end of beginRate and the high end of endRate are clamped.
            if (beginRate < 0.0f) {
                beginRate = 0.0f;
            }

            endRate = (float)(index - beginRegionId) / all;
            if (endRate > 1.0f) {
                endRate = 1.0f;
            }
        } else {
            // Level mode maps the region to its little-game level through the region config's
            // level field and reads that level's reward.
            int littleGameLevelId = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(myUIData.regionId).level;
            CFG_LittleGameWall currLevelData = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(littleGameLevelId);
            // A level without a reward shows an empty bar with a fixed message, puts the marker at
            // the bottom (-142) and shows the buttons without animating.
            if (currLevelData.reward == 0) {
                GetImage("imgReward").fillAmount = 0;
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), false);
                GetRectTransform("tranRewardProgress").localPosition = new Vector3(0.0f, -142.0f, 0.0f);
                ComponentAssertion.SetText(GetText("txtRewardProgress"), "本关无奖励");
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
                return;
            } else {
                beginRate = 0;
                rewardId = currLevelData.reward;
                // Level mode has no partial progress: a win fills the bar from 0 to 1, a loss
                // shows 0.
                if (myUIData.isWin) {
                    endRate = 1;
                } else {
                    endRate = 0;
                }
            }
        }

        // A win first shows the start value and then animates to the end; a loss shows the end
        // value directly. In the example above, both a win and a loss at region 8 first show 0.4.
        float progress = myUIData.isWin ? beginRate : endRate;
        GetImage("imgReward").fillAmount = progress;
        // The percentage marker appears only strictly between empty and full; at exactly 1 the
        // open state shows instead.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), progress < 1.0f && progress > 0.0f);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), progress == 1.0f);
        // Maps 0..1 onto y from -142 to 142, so 0.4 puts the marker at -28.4.
        float posY = -142.0f + (284.0f * progress);
        GetRectTransform("tranRewardProgress").localPosition = new Vector3(0.0f, posY, 0.0f);
        // The int cast truncates, so 0.999 shows as 99% and only a full bar reads 100%.
        ComponentAssertion.SetText(GetText("txtRewardProgress"), (int)(progress * 100.0f) + "%");

        if (myUIData.isWin) {
            if (ieRewardProgressEffect != null) {
                // Stops an earlier animation so that two never drive the bar at once.
                StopCoroutine(ieRewardProgressEffect);
                ieRewardProgressEffect = null;
            }
            ieRewardProgressEffect = RewardProgressEffect(beginRate, endRate, rewardId);

            // Starts only while the component is active and enabled; otherwise the enumerator is
            // stored but not run.
            if (isActiveAndEnabled) {
                StartCoroutine(ieRewardProgressEffect);
            }
        } else {
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
        }
    }

    /// <summary>
    /// Waits 0.3 s, fills the bar frame by frame for 0.5 s, then waits 0.1 s before the reward
    /// step. Each frame sets fill, marker visibility, marker y and text from the same value.
    /// </summary>
    private IEnumerator RewardProgressEffect(float beginValue, float endValue, int rewardId) {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), true);
        yield return new WaitForSeconds(0.3f);

        float currValue = beginValue;
        float maxTime = 0.5f;
        float currTime = 0.0f;
        Vector3 pos = Vector3.zero;
        while (currTime < maxTime) {
            // Linear between the two rates by the elapsed share of maxTime; going from 0.4 to 0.6,
            // the value 0.25 s in is 0.5.
            currValue = beginValue + (endValue - beginValue) * (currTime / maxTime);
            if (currValue < 0.0f) {
                currValue = 0.0f;
            }
            if (currValue > 1.0f) {
                currValue = 1.0f;
            }
            GetImage("imgReward").fillAmount = currValue;
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), currValue < 1.0f && currValue > 0.0f);
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), currValue == 1.0f);
            pos.y = -142.0f + (284.0f * currValue);
            GetRectTransform("tranRewardProgress").localPosition = pos;
            ComponentAssertion.SetText(GetText("txtRewardProgress"), (int)(currValue * 100.0f) + "%");

            // Waits one frame; the time step is added afterwards, so the first frame draws
            // beginValue exactly.
            yield return 0;
            currTime += Time.deltaTime;
        }

        // The loop ends as soon as currTime reaches maxTime, so the last frame drawn inside it can
        // fall short of endValue; this sets endValue exactly.
        currValue = endValue;
        GetImage("imgReward").fillAmount = currValue;
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardProgress"), currValue < 1.0f && currValue > 0.0f);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranRewardOpen"), currValue == 1.0f);
        pos.y = -142.0f + (284.0f * currValue);
        GetRectTransform("tranRewardProgress").localPosition = pos;
        ComponentAssertion.SetText(GetText("txtRewardProgress"), (int)(currValue * 100.0f) + "%");

        yield return new WaitForSeconds(0.1f);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), false);

        //reward
        if (currValue == 1.0f) {
            CFG_Reward rewardData = SuperConfig.ConfigDataBase<CFG_Reward>.Get(rewardId);
            if (rewardData == null) {
                yield break;
            }

            var _d = new UIData_Reward(rewardData);
            // Opens without doubling; doubleFrom and the reward id in intArrayPara record which
            // mode and reward the window came from.
            _d.canDouble = false;
            _d.doubleFrom = myUIData.playType == GamePlayType.Wall ? DoubleRewardType.LittleGame_Wall : DoubleRewardType.LittleGame_Level;
            _d.intArrayPara.Add(rewardId);
            UIManager.OpenUIWindow<RewardWindow>(_d);
        }
        // Clears the field so that a later ShowReward finds nothing to stop.
        ieRewardProgressEffect = null;

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtns"), true);
    }

    private void OnGetDoubleReward(int rewardId) {
        // Hides any RewardWindow by name before opening one for the doubled reward id.
        UIManager.HideUI("RewardWindow");
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(SuperConfig.ConfigDataBase<CFG_Reward>.Get(rewardId)));
    }

    private void Back() {
        SingletonInstance<WallPlayCtrl>.GetInstance().Back();
    }
    private void Next() {
        // When an ad is needed, an ad request carrying the Wall play type is sent instead of
        // calling WallPlayCtrl.Next.
        if (SingletonInstance<GamePlayCenter>.GetInstance().NextNeedAd_Wall()) {
            var _p = new C2SWatchAd.C2SWatchAd_Para();
            _p.intParas.Add((int)GamePlayType.Wall);
            SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.LittleGame_NextLevel, _p);
        } else {
            SingletonInstance<WallPlayCtrl>.GetInstance().Next();
        }
    }
    private void Replay() {
        // Does nothing when replay is not allowed for this play type.
        if (!SingletonInstance<LittleGameModel>.GetInstance().CanReplay(myUIData.playType)) {
            return;
        }

        // Continuing goes through an ad request; its parameters are play type, zone id and region
        // id, in that order.
        var _p = new C2SWatchAd.C2SWatchAd_Para();
        _p.intParas.Add((int)myUIData.playType);
        _p.intParas.Add(myUIData.zoneId);
        _p.intParas.Add(myUIData.regionId);
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.LittleGameContinue, _p);
    }
}
