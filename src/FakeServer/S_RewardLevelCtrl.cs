/*
 * Keeps reward-level cooldowns in step with the clock. CheckCDTime passes the negated whole
 * seconds elapsed since S_RewardLevelModel's markTime to ChangeAllRewardLevelCD, then moves the
 * mark to now. When the shortest cooldown is under 7200 seconds, it schedules one countdown that
 * reruns the check when it ends. The check runs on creation, on regaining focus and before each
 * cooldown change. The public methods then push the model data through ServerMsgHandler.
 */
using System.Collections;

namespace FakeServer
{
    //免广奖励关卡
    public class S_RewardLevelCtrl : SingletonInstance<S_RewardLevelCtrl>
    {
        //第一个冷却结束时间倒数
        IEnumerator ieCountDown;

        public override void OnInstance()
        {
            base.OnInstance();

            //打开会检查一次
            CheckCDTime(false);

            // Only a gain of focus runs a check, and that check also sends the update.
            ApplicationManager.s_OnApplicationFocus += new ApplicationBoolCallback(OnFocus);
        }

        private void OnFocus(bool value)
        {
            if (value)
            {
                CheckCDTime(true);
            }
        }

        private void CheckCDTime(bool sendMsg)
        {
            //服务器当前时间
            var currTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
            //上次检查的时间
            var markTime = SingletonInstance<S_RewardLevelModel>.GetInstance().LocalData.markTime;

            //如果服务器当前时间比检查时间早，则将当前检查时间更新为服务器时间
            if (currTime < markTime)
            {
                // When the clock reads earlier than the mark, the cooldowns stay as they are and
                // only the mark moves back, so no negative elapsed time is applied.
                SingletonInstance<S_RewardLevelModel>.GetInstance().UpdateMarkTime(currTime);
                //是否发送通知
                if (sendMsg)
                {
                    UpdateData();
                }
                return;
            }

            //时间增量
            var deltaTime = (int)TimeTool.TimeDelSec(markTime, currTime);
            //刷新时间小于1秒，不用响应
            if (deltaTime == 0)
            {
                // On a zero delta the mark is not moved, so elapsed time keeps being measured from
                // the same mark. Example: a mark and a current time 45 seconds apart pass -45 to
                // the model.
                return;
            }

            //刷新数据状态
            SingletonInstance<S_RewardLevelModel>.GetInstance().ChangeAllRewardLevelCD(0 - deltaTime);
            SingletonInstance<S_RewardLevelModel>.GetInstance().UpdateMarkTime(currTime);

            if (sendMsg)
            {
                UpdateData();
            }

            var minCDSec = SingletonInstance<S_RewardLevelModel>.GetInstance().GetMinCDSec;
            // A GetMinCDSec of 0, or of 7200 or more, schedules nothing, so longer waits are left
            // to the next focus or call. Any previous countdown is stopped first so that only one
            // runs.
            if (minCDSec > 0 && minCDSec < 7200)
            {
                if (ieCountDown != null)
                {
                    SingletonMono<IEManager>.Instance.StopIE(ieCountDown);
                    ieCountDown = null;
                }

                ieCountDown = SingletonMono<IEManager>
                                .Instance
                                .TimeDownSeconds(minCDSec, null, () =>
                                {
                                    // The field is cleared before the recheck, so the next
                                    // countdown it may schedule stays held and can be stopped.
                                    ieCountDown = null;
                                    CheckCDTime(true);
                                });
                SingletonMono<IEManager>.Instance.StartIE(ieCountDown);
            }
        }
        
        //开始进行当前关卡,增加当前关卡CD
        public void BeginRewardLevel(int levelId)
        {
            // Elapsed time is applied first, so time that passed before this start reduces the old
            // cooldowns and not the new rewardLevelCD.
            CheckCDTime(false);

            SingletonInstance<S_RewardLevelModel>.GetInstance().ChangeRewardLevelCD(levelId, SingletonInstance<AppCenter>.GetInstance().config.rewardLevelCD, false);

            UpdateData();
        }
        
        //开始广告后的免广算法
        public void AdBeginRewardLevel(int levelId)
        {
            // Sets no cooldown for the level; it only reconciles elapsed time and pushes the data.
            CheckCDTime(false);
            //新的免广方式是和全局时间挂钩，反正不管你关卡解锁的是谁，只要时间到了就行
            UpdateData();
        }

        //增加关卡数据
        //关卡胜利的时候调用
        public void AddRewardLevel(System.Collections.Generic.List<int> levels)
        {
            if (levels == null || levels.Count == 0)
            {
                return;
            }

            // The levels are added before the check, so the new entries count toward the shortest
            // cooldown it schedules.
            SingletonInstance<S_RewardLevelModel>.GetInstance().AddRewardLevel(levels);
            CheckCDTime(false);

            UpdateData();
        }

        private void UpdateData()
        {
            //发消息推数据
            S2CUpdateRewardLevel msg = new S2CUpdateRewardLevel();
            msg.data = SingletonInstance<S_RewardLevelModel>.GetInstance().GetData();
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_UpdateRewardLevel(msg);
        }
    }
}
