/*
 * Keeps an NPC's work shifts (breakfast, lunch, dinner) in step with the app clock.
 * CheckGiftGirlState decides whether the saved shift has gone stale, switches the model into or
 * out of work, and arms one countdown to the next shift boundary. It runs silently when the
 * singleton is created, and again with client pushes each time the app regains focus. BeginWork,
 * EndWork, RefreshGift and GetGift change S_NPCGiftGirlModel first and then send the matching
 * server message, so the BeginWork and RefreshGift pushes carry the updated gift list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace FakeServer
{
    public class S_NPCGiftGirlCtrl : SingletonInstance<S_NPCGiftGirlCtrl>
    {
        /// <summary>
        /// Holds the single pending shift countdown; it is stopped before a new one is armed, so
        /// repeated focus checks never stack timers.
        /// </summary>
        IEnumerator ieCountDown = null;

        #region 初始化
        public override void OnInstance()
        {
            base.OnInstance();

            CheckGiftGirlState(false);
            ApplicationManager.s_OnApplicationFocus += OnFocus;
        }

        private void OnFocus(bool value)
        {
            if (value)
            {
                CheckGiftGirlState(true);
            }
        }

        /// <summary>
        /// A refresh is needed in three cases: the saved mark is on another day; it is on the same
        /// day but falls in a different work-time index than now; or it lies in the future because
        /// the clock moved back. needSendMsg only controls whether BeginWork or EndWork push to the
        /// client.
        /// </summary>
        private void CheckGiftGirlState(bool needSendMsg)
        {
            DateTime lastTime = S_NPCGiftGirlModel.GetInstance().LocalData.markTime;
            DateTime currTime = AppTimeModel.GetInstance().CurrTime;

            bool needRefresh = false;
            if (TimeTool.IsSameDay(lastTime, currTime))
            {
                int lastIndex = S_NPCGiftGirlModel.GetInstance().GetWorkTimeIndex(lastTime);
                int currIndex = S_NPCGiftGirlModel.GetInstance().GetWorkTimeIndex(currTime);
                if (lastIndex != currIndex)
                {
                    needRefresh = true;
                }
            }
            else
            {
                needRefresh = true;
            }
            if (currTime < lastTime)
            {
                needRefresh = true;
            }
            if (needRefresh)
            {
                if (S_NPCGiftGirlModel.GetInstance().IsInWorkTime(currTime))
                {
                    BeginWork(needSendMsg);
                }
                else
                {
                    EndWork(needSendMsg);
                }
            }

            #region 启动定时器

            int workIndex = S_NPCGiftGirlModel.GetInstance().GetWorkTimeIndex(currTime);
            // Seconds since midnight. Shift times in config are minutes of the day, hence the
            // multiplications by 60 below.
            int currSecond = currTime.Hour * 3600 + currTime.Minute * 60 + currTime.Second;
            int intervalSecond = 0;

            // For index 0 the timer targets the first of breakfast, lunch and dinner whose start
            // is still ahead. For example, at 10:00 (36000 s), with breakfast already past and a
            // lunch start of 690 min (41400 s), the interval is 5400 s.
            if (workIndex == 0)
            {
                int pastSecond = 0;

                if (intervalSecond == 0)
                {
                    pastSecond = S_NPCGiftGirlModel.GetInstance().CFGGiftGirl.giftBreakfastTime[0] * 60 - currSecond;
                    if (pastSecond > 0)
                    {
                        intervalSecond = pastSecond;
                    }
                }

                if (intervalSecond == 0)
                {
                    pastSecond = S_NPCGiftGirlModel.GetInstance().CFGGiftGirl.giftLunchTime[0] * 60 - currSecond;
                    if (pastSecond > 0)
                    {
                        intervalSecond = pastSecond;
                    }
                }

                if (intervalSecond == 0)
                {
                    pastSecond = S_NPCGiftGirlModel.GetInstance().CFGGiftGirl.giftDinnerTime[0] * 60 - currSecond;
                    if (pastSecond > 0)
                    {
                        intervalSecond = pastSecond;
                    }
                }
            }
            else
            {
                //计算最近的工作结束时间
                int checkSecond = 0;
                // For indexes 1 to 3 the timer targets the end minute of that shift. Any other
                // index leaves checkSecond at 0, so the interval is negative and no timer is
                // armed.
                if (workIndex == 1)
                {
                    checkSecond = S_NPCGiftGirlModel.GetInstance().CFGGiftGirl.giftBreakfastTime[1] * 60;
                }
                else if (workIndex == 2)
                {
                    checkSecond = S_NPCGiftGirlModel.GetInstance().CFGGiftGirl.giftLunchTime[1] * 60;
                }
                else if (workIndex == 3)
                {
                    checkSecond = S_NPCGiftGirlModel.GetInstance().CFGGiftGirl.giftDinnerTime[1] * 60;
                }
                intervalSecond = checkSecond - currSecond;
            }

            // Only boundaries within two hours (7200 s) get a timer; later ones are picked up by a
            // later focus check.
            if (intervalSecond > 0 && intervalSecond <= 60 * 120)
            {
                if (ieCountDown != null)
                {
                    IEManager.Instance.StopIE(ieCountDown);
                    ieCountDown = null;
                }
                if (workIndex == 0)
                {
                    // The callback clears the field, then checks again so that the timer for the
                    // next boundary (the shift's end, or the next start) is armed.
                    ieCountDown = IEManager.Instance.TimeDownSeconds(intervalSecond, null, () => { BeginWork(true); ieCountDown = null; CheckGiftGirlState(false); });
                }
                else
                {
                    ieCountDown = IEManager.Instance.TimeDownSeconds(intervalSecond, null, () => { EndWork(true); ieCountDown = null; CheckGiftGirlState(false); });
                }
                IEManager.Instance.StartIE(ieCountDown);
            }
            #endregion
        }

        #endregion


        #region 开始工作

        /// <summary>
        /// 开始工作
        /// </summary>
        public void BeginWork(bool needSendMsg)
        {
            S_NPCGiftGirlModel.GetInstance().BeginWork();

            if (needSendMsg)
            {
                var msg = new S2CPushGiftGirlBeginWork();
                msg.gift.AddRange(S_NPCGiftGirlModel.GetInstance().LocalData.gift);
                ServerMsgHandler.GetInstance().SendMsg_PushGiftGirlBeginWork(msg);
            }
        }

        /// <summary>
        /// 刷新礼物
        /// </summary>
        public void RefreshGift()
        {
            // Does nothing, and sends nothing, when the model reports no gift available.
            if (!S_NPCGiftGirlModel.GetInstance().CanGetGift)
            {
                return;
            }
            S_NPCGiftGirlModel.GetInstance().RefreshGift();

            var msg = new S2CPushGiftGirlRefreshGift();
            msg.gift.AddRange(S_NPCGiftGirlModel.GetInstance().LocalData.gift);
            ServerMsgHandler.GetInstance().SendMsg_PushGiftGirlRefreshGift(msg);
        }

        #endregion

        public void GetGift()
        {
            if (!S_NPCGiftGirlModel.GetInstance().CanGetGift)
            {
                return;
            }
            // The gift list is granted as single rewards before the model records the claim.
            S_PlayerDataCtrl.GetInstance().GetSingleReward(S_NPCGiftGirlModel.GetInstance().LocalData.gift, GetGameResourceWay.GiftGirl);
            S_NPCGiftGirlModel.GetInstance().GetGift();

            var msg = new S2CAnsGiftGirlGetGift();
            ServerMsgHandler.GetInstance().SendMsg_AnsGiftGirlGetGift(msg);
        }


        #region 结束工作

        /// <summary>
        /// 结束工作
        /// </summary>
        public void EndWork(bool needSendMsg)
        {
            // The end-of-work push carries no data; the client learns only that the shift ended.
            S_NPCGiftGirlModel.GetInstance().EndWork();
            if (needSendMsg)
            {
                var msg = new S2CPushGiftGitlEndWork();
                ServerMsgHandler.GetInstance().SendMsg_PushGiftGitlEndWork(msg);
            }
        }
        #endregion
    }
}
