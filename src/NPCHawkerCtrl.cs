/*
 * Controls the hawker NPC's fruit game and gift box in response to app focus, server messages and
 * ads. On creation and whenever the app regains focus, it restarts two countdowns on the IEManager
 * coroutine host. One runs to the next fruit-game auto-refresh time of the day, the other to the
 * next gift refill. Ticks are stored in FruitGameAutoRefresh_LeftSec and GiftLeftTime and
 * forwarded to UI callbacks. Incoming answers update NPCHawkerModel before listeners are raised,
 * and the Send methods check the model's limits before starting an ad or a play request.
 */
using System;
using SuperConfig;
using System.Collections;

public class NPCHawkerCtrl : SingletonInstance<NPCHawkerCtrl>
{
    public override void OnInstance()
    {
        base.OnInstance();
        // Subscribing to focus resynchronises the countdowns with the clock after time spent in
        // the background. The direct call starts them right away.
        ApplicationManager.s_OnApplicationFocus += OnFocus;
        OnFocus(true);
    }

    void OnFocus(bool value)
    {
        if(value)
        {
            CheckFruitGameRefresh();
            CheckGiftRefresh();
        }
    }
    public void Get_RefreshDay()
    {
        SingletonInstance<NPCHawkerModel>.GetInstance().RefreshDay();
    }

    IEnumerator ieCheckFruitGameRefresh;
    /// <summary>
    /// Tries the breakfast, lunch and dinner times built by TimeTool.GetTimeByMin in that order,
    /// moving on while the candidate is earlier than now. For example, if breakfast has passed but
    /// lunch has not, the countdown runs to lunch. Once the dinner time has passed, no countdown
    /// starts.
    /// </summary>
    void CheckFruitGameRefresh()
    {
        DateTime beginRefreshTime = SingletonInstance<NPCHawkerModel>.GetInstance().npcHawker.fruitGame.refreshMarkTime;
        DateTime currTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;

        if (SingletonInstance<NPCHawkerModel>.GetInstance().CanAutoRefreshFruitGame == false)
        {
            return;
        }

        // The old coroutine is stopped first, so repeated focus events leave only one countdown
        // running.
        if(ieCheckFruitGameRefresh != null)
        {
            SingletonMono<IEManager>.Instance.StopCoroutine(ieCheckFruitGameRefresh);
            ieCheckFruitGameRefresh = null;
        }

        DateTime tarCheckTime = TimeTool.GetTimeByMin(currTime, SingletonInstance<NPCHawkerModel>.GetInstance().CFGFruitGame.breakfastTime);
        if(tarCheckTime < currTime)
        {
            tarCheckTime = TimeTool.GetTimeByMin(currTime, SingletonInstance<NPCHawkerModel>.GetInstance().CFGFruitGame.lunchTime);

        }
        if(tarCheckTime < currTime)
        {
            tarCheckTime = TimeTool.GetTimeByMin(currTime, SingletonInstance<NPCHawkerModel>.GetInstance().CFGFruitGame.dinnerTime);
        }
        if(tarCheckTime < currTime)
        {
            return;
        }

        double sec = (tarCheckTime - currTime).TotalSeconds;
        // A target exactly equal to now gives 0 seconds and starts no countdown.
        if (sec > 0)
        {
            FruitGameAutoRefresh_LeftSec = (int)sec;
            // The finish callback clears the handle, so the next check does not try to stop a
            // coroutine that has already ended.
            ieCheckFruitGameRefresh = SingletonMono<IEManager>.Instance.TimeDownSeconds(FruitGameAutoRefresh_LeftSec, OnFruitGameAutoRefreshCountDown, () => {
                ieCheckFruitGameRefresh = null;
            });
            SingletonMono<IEManager>.Instance.StartCoroutine(ieCheckFruitGameRefresh);
        }
    }

    public int FruitGameAutoRefresh_LeftSec { get; private set; }
    public Action<int> onFruitGameAutoRefreshCountDown;
    private void OnFruitGameAutoRefreshCountDown(int value)
    {
        FruitGameAutoRefresh_LeftSec = value;
        if (onFruitGameAutoRefreshCountDown != null)
        {
            onFruitGameAutoRefreshCountDown(FruitGameAutoRefresh_LeftSec);
        }
    }
    public Action onGet_RefreshFruitGame;
    public void Get_AutoToRefreshFruitGame(S2CPushFruitGameAutoRefresh msg)
    {
        SingletonInstance<NPCHawkerModel>.GetInstance().AutoToRefreshFruitGame(msg.marbleLib);
        // The fruit game gets a red-point notice only on the automatic refresh, not on the ad
        // refresh.
        SingletonInstance<RedPointCtrl>.GetInstance().AddNoticeModule(RedPointModel.Module.FruitGame);
        if (onGet_RefreshFruitGame != null)
        {
            onGet_RefreshFruitGame();
        }
    }

    public void Send_AdToRefreshFruitGame()
    {
        if(SingletonInstance<NPCHawkerModel>.GetInstance().CanAdRefreshFruitGame == false)
        {
            return;
        }
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.RefreshFruitGamePlay, null);
    }

    public void Get_AdToRefreshFruitGame(S2CAnsFruitGameAdRefresh msg)
    {
        SingletonInstance<NPCHawkerModel>.GetInstance().AdToRefreshFruitGame(msg.marbleLib);
        if (onGet_RefreshFruitGame != null)
        {
            onGet_RefreshFruitGame();
        }
    }

    public Action<int> onGet_PlayFruitGame;
    public void Send_AdToGetFruitGameCoin()
    {
        // The ad is offered only for state 0, where CanPlayFruitGame found coins below
        // FruitGamePrice.
        if (SingletonInstance<NPCHawkerModel>.GetInstance().CanPlayFruitGame != 0)
        {
            return;
        }
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.PlayFruitGame, null);
    }

    /// <summary>
    /// Plays paid by an ad skip the state check; other plays need state 1.
    /// </summary>
    public void Send_PlayFruitGame(bool isAd = false)
    {
        if (isAd == false)
        {
            if (SingletonInstance<NPCHawkerModel>.GetInstance().CanPlayFruitGame < 1)
            {
                return;
            }
        }
        
        C2SPlayFruitGame cg = new C2SPlayFruitGame();
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_PlayFruitGame(cg);
    }

    public void Get_PlayFruitGame(S2CAnsPlayFruitGame msg)
    {
        // The model adds each getIndex only once, so a repeated answer is not counted as another
        // play.
        SingletonInstance<NPCHawkerModel>.GetInstance().AddFruitGameGetIndex(msg.getIndex);
        if(onGet_PlayFruitGame != null)
        {
            onGet_PlayFruitGame(msg.getIndex);
        }
    }



    IEnumerator ieGiftRefresh;
    /// <summary>
    /// Counts down to the next gift refill while giftCount is below MaxNum. The remaining time is
    /// flashTime minutes minus the seconds since beginRefreshTime; for example, flashTime 30 with
    /// 600 s elapsed leaves 1200 s. Nothing starts if the start time is in the future, the box is
    /// full, or the time is already used up.
    /// </summary>
    void CheckGiftRefresh()
    {
        DateTime beginRefreshTime = SingletonInstance<NPCHawkerModel>.GetInstance().npcHawker.gift.beginRefreshTime;
        DateTime currTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
        if (currTime < beginRefreshTime)
        {
            return;
        }
        CFG_Hawker_Gift cfgHawkerGift = SingletonInstance<NPCHawkerModel>.GetInstance().CFGHawkerGift;
        if (SingletonInstance<NPCHawkerModel>.GetInstance().npcHawker.gift.giftCount < cfgHawkerGift.MaxNum)
        {
            
            int testPastTime = (int)(currTime - beginRefreshTime).TotalSeconds;
            int leftTime = cfgHawkerGift.flashTime * 60 - testPastTime;
            if (leftTime > 0)
            {
                // The running countdown is stopped first, so focus events and added gifts do not
                // stack timers.
                if (ieGiftRefresh != null)
                {
                    SingletonMono<IEManager>.Instance.StopIE(ieGiftRefresh);
                    ieGiftRefresh = null;
                }
                ieGiftRefresh = SingletonMono<IEManager>.Instance.TimeDownSeconds(leftTime, OnGiftRefresh, null);
                SingletonMono<IEManager>.Instance.StartIE(ieGiftRefresh);
            }
        }
    }
    public int GiftLeftTime { get; private set; }
    public Action<int> onGiftRefresh;
    void OnGiftRefresh(int sec)
    {
        GiftLeftTime = sec;
        if(onGiftRefresh != null)
        {
            onGiftRefresh(sec);
        }
    }
    public Action onAddGift;
    /// <summary>
    /// Applies a refill, clamped by the model, stores its new start time and restarts the countdown
    /// from that time.
    /// </summary>
    public void AddGift(int count, DateTime time)
    {
        SingletonInstance<NPCHawkerModel>.GetInstance().ChangeGiftCount(count);
        SingletonInstance<NPCHawkerModel>.GetInstance().SetBeginRefreshTime(time);
        CheckGiftRefresh();
        if(onAddGift != null)
        {
            onAddGift();
        }
    }

    public void Send_OpenGift()
    {
        if(SingletonInstance<NPCHawkerModel>.GetInstance().CanOpenGift == false)
        {
            return;
        }
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.OpenHawkerGift, null);
    }

    public Action<S2CAnsOpenHawkerGift> onOpenGift;
    public void Get_OpenGift(S2CAnsOpenHawkerGift msg)
    {
        SingletonInstance<NPCHawkerModel>.GetInstance().ChangeGiftCount(-1);
        // Opening a gift from a full box drops the count to MaxNum - 1, which restarts the refill
        // timer from now. Opening from a box already below full keeps the running timer.
        if(SingletonInstance<NPCHawkerModel>.GetInstance().npcHawker.gift.giftCount == SingletonInstance<NPCHawkerModel>.GetInstance().CFGHawkerGift.MaxNum - 1)
        {
            SingletonInstance<NPCHawkerModel>.GetInstance().SetBeginRefreshTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime);
            CheckGiftRefresh();
        }
        if(onOpenGift != null)
        {
            onOpenGift(msg);
        }
    }
}
