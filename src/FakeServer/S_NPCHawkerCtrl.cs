/*
 * Runs three time-driven loops for the hawker NPC. The first is a daily reset. The second
 * refreshes the fruit-game marble library at the breakfast, lunch and dinner minutes. The third is
 * a gift counter that refills one gift per flashTime minutes up to MaxNum. Each Check method
 * compares a saved time in S_NPCHawkerModel.LocalData with AppTimeModel's current time, applies
 * any refresh that is due, and arms a coroutine for the next boundary. All three run without
 * pushes when the singleton is created and with pushes whenever the app regains focus. Each player
 * action first tests a model condition and returns silently when it fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FakeServer
{
    public class S_NPCHawkerCtrl : SingletonInstance<S_NPCHawkerCtrl>
    {
        /// <summary>
        /// One field per loop; each holds that loop's pending timer or null.
        /// </summary>
        IEnumerator ieCheckTimeToRefreshDay = null;
        IEnumerator ieCheckFruitGameRefresh = null;
        IEnumerator ieGiftRefresh = null;

        #region 触发刷新相关

        #region 初始化

        public override void OnInstance()
        {
            base.OnInstance();

            CheckDayRefresh(false);
            CheckFruitGameRefresh(false);
            CheckGiftRefresh(false);
            ApplicationManager.s_OnApplicationFocus += OnFocus;
        }

        private void OnFocus(bool value)
        {
            if (value)
            {
                CheckDayRefresh(true);
                CheckFruitGameRefresh(true);
                CheckGiftRefresh(true);
            }
        }

        #endregion


        #region CheckDayRefresh时间检测

        /// <summary>
        /// Refreshes when TimeTool.IsDayToFresh reports that the daily reset minute
        /// (ConstData.DAILY_REFRESH_MIN) has passed since lastCheckTime, or when the clock has
        /// moved behind that saved time.
        /// </summary>
        private void CheckDayRefresh(bool needSendMsg)
        {
            DateTime lastTime = S_NPCHawkerModel.GetInstance().LocalData.lastCheckTime;
            DateTime currTime = AppTimeModel.GetInstance().CurrTime;

            bool needRefresh = false;
            if (TimeTool.IsDayToFresh(lastTime, currTime, ConstData.DAILY_REFRESH_MIN))
            {
                needRefresh = true;
            }
            if (currTime < lastTime)
            {
                needRefresh = true;
            }
            if (needRefresh)
            {
                // When the reset happens at or after the breakfast minute, the marble library is
                // refreshed at once as well, using the same needSendMsg.
                S_NPCHawkerModel.GetInstance().RefreshDay();

                //特殊处理水果游戏
                if (AppTimeModel.GetInstance().CurrTime.Hour * 60 + AppTimeModel.GetInstance().CurrTime.Minute >=
                    S_NPCHawkerModel.GetInstance().CFGFruitGame.breakfastTime)
                {
                    //新的一天，直接是一次自动刷新
                    AutoRefreshFruitGame(needSendMsg);
                }
                if (needSendMsg)
                {
                    var msg = new S2CPushHawkerDayRefresh();
                    ServerMsgHandler.GetInstance().SendMsg_PushHawkerDayRefresh(msg);
                }
            }
            // The old day timer is stopped on every call, whether or not a refresh happened, so
            // repeated focus checks leave at most one pending.
            if (ieCheckTimeToRefreshDay != null)
            {
                IEManager.Instance.StopCoroutine(ieCheckTimeToRefreshDay);
                ieCheckTimeToRefreshDay = null;
            }
            // Seconds until the next daily reset; a timer is armed only if that is within two
            // hours (7200 s).
            double pastsecond = (TimeTool.GetTimeToDayFresh(currTime, ConstData.DAILY_REFRESH_MIN) - currTime).TotalSeconds;
            if (pastsecond > 0 && pastsecond <= 60 * 120)
            {
                ieCheckTimeToRefreshDay = IEManager.Instance.DelaySecondInvokeAction((float)pastsecond, () =>
                {
                    // The timed reset does not repeat the fruit game refresh done in the immediate
                    // path. It fires after the login push, so the client is always told.
                    S_NPCHawkerModel.GetInstance().RefreshDay();
                    var msg = new S2CPushHawkerDayRefresh();
                    ServerMsgHandler.GetInstance().SendMsg_PushHawkerDayRefresh(msg);
                    ieCheckTimeToRefreshDay = null;
                });
                IEManager.Instance.StartCoroutine(ieCheckTimeToRefreshDay);
            }
        }

        #endregion

        #region CheckFruitGameRefresh时间检测

        /// <summary>
        /// Runs only while the model allows auto refresh. Slots are tested latest first (dinner,
        /// lunch, breakfast), and only one refresh is done however many were missed. A slot counts
        /// as missed when the current minute of the day has reached it and the last refresh was
        /// either on an earlier date or earlier that day than the slot. Example with slots 480, 720
        /// and 1080: last mark 09:00 (540), now 13:00 (780). Dinner is not reached, lunch is, and
        /// 540 &lt; 720, so one refresh runs.
        /// </summary>
        private void CheckFruitGameRefresh(bool needSendMsg)
        {
            DateTime lastTime = S_NPCHawkerModel.GetInstance().LocalData.fruitGame.refreshMarkTime;
            DateTime currTime = AppTimeModel.GetInstance().CurrTime;
            bool needRefresh = false;
            if (S_NPCHawkerModel.GetInstance().CanAutoRefreshFruitGame)
            {
                int lastTimeMin = lastTime.Hour * 60 + lastTime.Minute;
                int currTimeMin = currTime.Hour * 60 + currTime.Minute;
                if (!needRefresh)
                {
                    int refreshTimeMin = S_NPCHawkerModel.GetInstance().CFGFruitGame.dinnerTime;
                    if (currTimeMin >= refreshTimeMin)
                    {
                        if (lastTime.Date < currTime.Date)
                        {
                            needRefresh = true;
                        }
                        else if (lastTimeMin < refreshTimeMin)
                        {
                            needRefresh = true;
                        }
                    }
                }
                if (!needRefresh)
                {
                    int refreshTimeMin = S_NPCHawkerModel.GetInstance().CFGFruitGame.lunchTime;
                    if (currTimeMin >= refreshTimeMin)
                    {
                        if (lastTime.Date < currTime.Date)
                        {
                            needRefresh = true;
                        }
                        else if (lastTimeMin < refreshTimeMin)
                        {
                            needRefresh = true;
                        }
                    }
                }
                if (!needRefresh)
                {
                    int refreshTimeMin = S_NPCHawkerModel.GetInstance().CFGFruitGame.breakfastTime;
                    if (currTimeMin >= refreshTimeMin)
                    {
                        if (lastTime.Date < currTime.Date)
                        {
                            needRefresh = true;
                        }
                        else if (lastTimeMin < refreshTimeMin)
                        {
                            needRefresh = true;
                        }
                    }
                }
            }
            if (needRefresh)
            {
                AutoRefreshFruitGame(needSendMsg);
            }

            if (S_NPCHawkerModel.GetInstance().CanAutoRefreshFruitGame)
            {
                //启动下次切换计时
                if (ieCheckFruitGameRefresh != null)
                {
                    IEManager.Instance.StopCoroutine(ieCheckFruitGameRefresh);
                    ieCheckFruitGameRefresh = null;
                }
                // Picks the first of breakfast, lunch and dinner that is not earlier than now.
                // When all three have passed, the method returns with no timer, after the old
                // timer was already stopped.
                DateTime nextcheckTime = TimeTool.GetTimeByMin(currTime, S_NPCHawkerModel.GetInstance().CFGFruitGame.breakfastTime);
                if (nextcheckTime < currTime)
                {
                    nextcheckTime = TimeTool.GetTimeByMin(currTime, S_NPCHawkerModel.GetInstance().CFGFruitGame.lunchTime);
                }
                if (nextcheckTime < currTime)
                {
                    nextcheckTime = TimeTool.GetTimeByMin(currTime, S_NPCHawkerModel.GetInstance().CFGFruitGame.dinnerTime);
                }
                if (nextcheckTime < currTime)
                {
                    return;
                }
                double pastsecond = (nextcheckTime - currTime).TotalSeconds;
                // As with the daily timer, only a slot within two hours is armed. The callback
                // refreshes once and does not arm the following slot; that waits for the next call
                // of this method.
                if (pastsecond > 0 && pastsecond <= 60 * 120)
                {
                    ieCheckFruitGameRefresh = IEManager.Instance.DelaySecondInvokeAction((float)pastsecond, () => 
                    { 
                        ieCheckFruitGameRefresh = null; 
                        AutoRefreshFruitGame(true); 
                    });
                    IEManager.Instance.StartCoroutine(ieCheckFruitGameRefresh);
                }
            }
        }

        #endregion


        #endregion

        #region 水果游戏

        /// <summary>
        /// 自动刷新水果游戏弹珠库 - 不计算是否过了刷新时间
        /// </summary>
        public void AutoRefreshFruitGame(bool needSendMsg)
        {
            S_NPCHawkerModel.GetInstance().AutoToRefreshFruitGame();
            if (needSendMsg)
            {
                var msg = new S2CPushFruitGameAutoRefresh();
                msg.marbleLib.AddRange(S_NPCHawkerModel.GetInstance().LocalData.fruitGame.marbleLib);
                ServerMsgHandler.GetInstance().SendMsg_PushFruitGameAutoRefresh(msg);
            }
        }

        /// <summary>
        /// 广告刷新水果游戏弹珠库
        /// </summary>
        public void AdToRefreshFruitGame()
        {
            if (!S_NPCHawkerModel.GetInstance().CanAdRefreshFruitGame)
            {
                return;
            }
            S_NPCHawkerModel.GetInstance().AdToRefreshFruitGame();

            // The reply carries the whole refreshed marble library.
            var msg = new S2CAnsFruitGameAdRefresh();
            msg.marbleLib.AddRange(S_NPCHawkerModel.GetInstance().LocalData.fruitGame.marbleLib);
            ServerMsgHandler.GetInstance().SendMsg_AnsFruitGameAdRefresh(msg);
        }

        public void PlayFruitGame(bool isAd)
        {
            // A paid play needs CanPlayFruitGame of at least 1 and costs FruitGamePrice coins; an
            // ad play needs only a round and a marble left (0 or more) and costs nothing.
            if (S_NPCHawkerModel.GetInstance().CanPlayFruitGame < (isAd ? 0 : 1))
            {
                return;
            }
            // Coins are deducted before the draw; ad plays skip the charge.
            if (!isAd)
            {
                S_CurrencyCtrl.GetInstance().ReduceCoin(S_NPCHawkerModel.GetInstance().FruitGamePrice, UseGameResourceWay.PlayFruitGame);
            }
            // Candidates are library indexes not yet won. Before the first win (getIndex empty),
            // marbles listed in marbles_Lib3 are also excluded, so the first draw can never give
            // one. Example: a 6-marble library with getIndex {1, 4} gives candidates 0, 2, 3 and
            // 5.
            List<int> canChoosIndex = new List<int>();
            for (int i = 0; i < S_NPCHawkerModel.GetInstance().LocalData.fruitGame.marbleLib.Count; i++)
            {
                if (S_NPCHawkerModel.GetInstance().LocalData.fruitGame.getIndex.Count == 0 && S_NPCHawkerModel.GetInstance().CFGFruitGame.marbles_Lib3.Contains(S_NPCHawkerModel.GetInstance().LocalData.fruitGame.marbleLib[i]))
                {
                    continue;
                }
                if (S_NPCHawkerModel.GetInstance().LocalData.fruitGame.getIndex.Contains(i))
                {
                    continue;
                }
                canChoosIndex.Add(i);
            }
            // Random.Range with int arguments excludes the upper bound, so each candidate position
            // from 0 to Count - 1 is equally likely.
            int randomGetIndex = UnityEngine.Random.Range(0, canChoosIndex.Count);
            S_PlayerDataCtrl.GetInstance().GetSingleReward(S_NPCHawkerModel.GetInstance().LocalData.fruitGame.marbleLib[canChoosIndex[randomGetIndex]], GetGameResourceWay.Hawker_FruitGame);
            S_NPCHawkerModel.GetInstance().AddFruitGameGetIndex(canChoosIndex[randomGetIndex]);

            var msg = new S2CAnsPlayFruitGame();
            // The reply carries the won library index rather than the reward ID.
            msg.getIndex = canChoosIndex[randomGetIndex];
            ServerMsgHandler.GetInstance().SendMsg_AnsPlayFruitGame(msg);
        }

        #endregion

        #region 开礼物盲盒

        #region CheckGiftRefresh时间检测

        /// <summary>
        /// Counts the whole flashTime periods elapsed since beginRefreshTime, adds one gift per
        /// period, then times the rest of the current period. Nothing happens while the counter is
        /// already at MaxNum; OpenGift restarts the clock when it drops below.
        /// </summary>
        private void CheckGiftRefresh(bool needSendMsg)
        {
            DateTime lastTime = S_NPCHawkerModel.GetInstance().LocalData.gift.beginRefreshTime;
            DateTime currTime = AppTimeModel.GetInstance().CurrTime;

            //时间异常回调
            if (currTime < lastTime)
            {
                // A clock that moved back resets the period start to now and arms no timer;
                // counting resumes on a later check.
                S_NPCHawkerModel.GetInstance().SetBeginRefreshTime(currTime);
                return;
            }
            CFG_Hawker_Gift cfgGift = S_NPCHawkerModel.GetInstance().CFGHawkerGift;
            if (S_NPCHawkerModel.GetInstance().LocalData.gift.giftCount < cfgGift.MaxNum)
            {
                // Example with flashTime 30 (1800 s) and 4000 s elapsed: intervalCount is 2 and
                // leftTime is 400. Two gifts are added, the period start becomes now minus 400 s,
                // and the timer is set for the remaining 1400 s.
                int pastTime = (int)(currTime - lastTime).TotalSeconds;
                int intervalCount = pastTime / (cfgGift.flashTime * 60);
                int leftTime = pastTime % (cfgGift.flashTime * 60);
                #region 刷新计数
                if (intervalCount > 0)
                {
                    // Backdating by the remainder keeps later periods aligned to the original
                    // schedule instead of restarting at now.
                    DateTime lastClickTime = currTime.AddSeconds((-1) * leftTime);
                    AddGift(needSendMsg, intervalCount, lastClickTime);
                }
                #endregion
                #region 最近计时器
                int restTime = cfgGift.flashTime * 60 - leftTime;
                // Re-read after AddGift. If the counter has reached MaxNum, no timer is armed and
                // the period start is moved to now.
                if (S_NPCHawkerModel.GetInstance().LocalData.gift.giftCount < cfgGift.MaxNum)
                {
                    // For a positive flashTime, restTime lies between 1 and a full period because
                    // leftTime is a remainder of it. Unlike the other two loops, this timer has no
                    // two-hour cap.
                    if (restTime > 0)
                    {
                        if (ieGiftRefresh != null)
                        {
                            IEManager.Instance.StopIE(ieGiftRefresh);
                            ieGiftRefresh = null;
                        }
                        // The callback adds one gift stamped with the current time and calls this
                        // method again, which chains the next period's timer until MaxNum is
                        // reached.
                        ieGiftRefresh = IEManager.Instance.DelaySecondInvokeAction(restTime, ()=>
                        {
                            AddGift(true, 1, AppTimeModel.GetInstance().CurrTime);
                            ieGiftRefresh = null;
                            CheckGiftRefresh(true);
                        });
                        IEManager.Instance.StartIE(ieGiftRefresh);
                    }
                }
                else
                {
                    S_NPCHawkerModel.GetInstance().SetBeginRefreshTime(AppTimeModel.GetInstance().CurrTime);
                }
                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Applies a count change and a new period start together; with needSendMsg, the push
        /// reports both.
        /// </summary>
        public void AddGift(bool needSendMsg, int count, DateTime time)
        {
            S_NPCHawkerModel.GetInstance().ChangeGiftCount(count);
            S_NPCHawkerModel.GetInstance().SetBeginRefreshTime(time);

            if (needSendMsg)
            {
                var msg = new S2CPushHawkerGiftAddGift();
                msg.addCount = count;
                msg.refreshTime = time;
                ServerMsgHandler.GetInstance().SendMsg_PushHawkerGiftAddGift(msg);
            }
        }

        public void OpenGift()
        {
            if (!S_NPCHawkerModel.GetInstance().CanOpenGift)
            {
                return;
            }
            // The gift is taken before rewards are granted. The reward is all of marblesNormal
            // plus one marble picked uniformly from marblesGood.
            S_NPCHawkerModel.GetInstance().ChangeGiftCount(-1);
            CFG_Hawker_Gift cfgGift = S_NPCHawkerModel.GetInstance().CFGHawkerGift;
            List<int> allMarble = new List<int>();
            allMarble.AddRange(cfgGift.marblesNormal);
            int goodIndex = UnityEngine.Random.Range(0, cfgGift.marblesGood.Count);
            allMarble.Add(cfgGift.marblesGood[goodIndex]);
            S_PlayerDataCtrl.GetInstance().GetSingleReward(allMarble, GetGameResourceWay.Hawker_Gift);

            var msg = new S2CAnsOpenHawkerGift();
            msg.rewards.AddRange(allMarble);
            ServerMsgHandler.GetInstance().SendMsg_AnsOpenHawkerGift(msg);

            // After the decrement, a count of MaxNum - 1 means the counter was full before this
            // open, so the refill clock was idle. It restarts at now, and CheckGiftRefresh arms
            // the first timer.
            if (S_NPCHawkerModel.GetInstance().LocalData.gift.giftCount == S_NPCHawkerModel.GetInstance().CFGHawkerGift.MaxNum - 1)
            {
                //如果已经打满了，再次计数
                S_NPCHawkerModel.GetInstance().SetBeginRefreshTime(AppTimeModel.GetInstance().CurrTime);
                CheckGiftRefresh(true);
            }
        }
        #endregion
    }
}
