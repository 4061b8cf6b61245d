/*
 * Refreshes extra-mode challenge levels on a cycle of ChallengeLevelRefreshTime seconds, counted
 * from a check time stored in S_ExtraLevelModel. CheckTime adds new levels to each unlocked zone
 * for every elapsed cycle and advances the check time by whole cycles. It then schedules a
 * coroutine for the remaining seconds, which calls CheckTime again. The cycle starts when the
 * first zone is added. Passing a level is also handled here: every fourth normal pass in a zone
 * adds a reward level, and the full extra-level data goes to the client after changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FakeServer
{
    public class S_ExtraLevelCtrl : SingletonInstance<S_ExtraLevelCtrl>
    {
        private IEnumerator ieCheckTime;

        /// <summary>
        /// 重写  SingletonInstance方法
        /// </summary>
        public override void OnInstance()
        {
            base.OnInstance();
            CheckTime(false);
            //打开游戏时检查刷新情况
            ApplicationManager.s_OnApplicationFocus += OnFocus;
        }
        private void OnFocus(bool value)
        {
            if (value == true)
            {
                CheckTime(true);
            }
        }

        /// <summary>
        /// 第刷新时间循环相加
        /// </summary>
        private void CheckTime(bool sendMsg)
        {
            // With no zones unlocked, no cycle is tracked and no timer starts.
            if (SingletonInstance<S_ExtraLevelModel>.GetInstance().LocalData.zoneData.Count == 0)
            {
                return;
            }
            System.DateTime checkTime = SingletonInstance<S_ExtraLevelModel>.GetInstance().LocalData.checkTime;
            //这个操作具体到秒
            int del = (int)(SingletonInstance<AppTimeModel>.GetInstance().CurrTime - checkTime).TotalSeconds;
            int leftTime;
            // A check time at or after now restarts the cycle from now with a full wait and adds
            // nothing.
            if (del <= 0)
            {
                leftTime = SingletonInstance<AppCenter>.GetInstance().config.ChallengeLevelRefreshTime;
                SingletonInstance<S_ExtraLevelModel>.GetInstance().SetCheckTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime);
            }
            else
            {
                //持续了多少次刷新
                int refreshTimes = del / SingletonInstance<AppCenter>.GetInstance().config.ChallengeLevelRefreshTime;
                // Example: with a refresh time of 3600 and del 8000, refreshTimes is 2, leftTime
                // is 3600 - 800 = 2800 seconds, and the check time below moves forward 7200
                // seconds.
                leftTime = SingletonInstance<AppCenter>.GetInstance().config.ChallengeLevelRefreshTime - del % SingletonInstance<AppCenter>.GetInstance().config.ChallengeLevelRefreshTime;
                //持续刷新，增加关卡
                if (refreshTimes > 0)
                {
                    // AddLevel caps the credit at 5 per zone, while the check time still advances
                    // by every elapsed cycle, so cycles beyond five are not counted in later
                    // checks.
                    AddLevel(refreshTimes, sendMsg);
                }
                //重置检测时间
                SingletonInstance<S_ExtraLevelModel>.GetInstance().SetCheckTime(checkTime.AddSeconds(refreshTimes * SingletonInstance<AppCenter>.GetInstance().config.ChallengeLevelRefreshTime));
            }

            // The previous timer is stopped so only one refresh countdown is pending.
            if (ieCheckTime != null)
            {
                SingletonMono<IEManager>.Instance.StopCoroutine(ieCheckTime);
                ieCheckTime = null;
            }
            ieCheckTime = SingletonMono<IEManager>.Instance.DelaySecondInvokeAction(leftTime, () =>
            {
                // When the timer runs out it checks again with a message to the client: the due
                // level is added and the next timer starts.
                ieCheckTime = null;
                CheckTime(true);
            });
            SingletonMono<IEManager>.Instance.StartCoroutine(ieCheckTime);
        }

        /// <summary>
        /// 增加区域，需要注意把时间设置为当前时间
        /// </summary>
        public void AddZone(int zoneId)
        {
            SingletonInstance<S_ExtraLevelModel>.GetInstance().AddZone(zoneId);
            //初始化第一个时间点
            if (SingletonInstance<S_ExtraLevelModel>.GetInstance().LocalData.zoneData.Count == 1)
            {
                // Only the first zone starts the cycle by setting the check time to now and
                // starting the timer; later zones join the running cycle and get levels at its
                // next refresh.
                SingletonInstance<S_ExtraLevelModel>.GetInstance().SetCheckTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime);
                CheckTime(true);
            }
            // The data is sent here because the first CheckTime run adds no levels and so sends
            // nothing itself.
            UpdateData();
        }
        /// <summary>
        /// 每个模式增加关卡量，目前最大补5个
        /// </summary>
        public void AddLevel(int count, bool sendMsg)
        {
            // For example, a count of 8 becomes 5, and each zone gets 5 levels.
            if (count > 5)
            {
                count = 5;
            }
            for (int index = 0; index < SingletonInstance<S_ExtraLevelModel>.GetInstance().LocalData.zoneData.Count; index++)
            {
                SingletonInstance<S_ExtraLevelModel>.GetInstance().AddLevel(SingletonInstance<S_ExtraLevelModel>.GetInstance().LocalData.zoneData[index].zoneId, count);
            }
            if (sendMsg)
            {
                UpdateData();
            }
        }


        public void PassLevel()
        {
            // The current zone and level come from S_GamePlayModel; a level listed in the zone's
            // CFG_ExtraMap Levels counts as a normal level, and any other level as a reward level.
            int zoneId = SingletonInstance<S_GamePlayModel>.GetInstance().ZoneId;
            int levelId = SingletonInstance<S_GamePlayModel>.GetInstance().LevelId;
            if (SuperConfig.ConfigDataBase<CFG_ExtraMap>.Get(zoneId).Levels.Contains(levelId))
            {
                PassLevel(zoneId, levelId);
            }
            else
            {
                PassRewardLevel(zoneId, levelId);
            }
        }
        #region 关卡通过相关
        private void PassLevel(int zoneId, int levelId)
        {
            SingletonInstance<S_ExtraLevelModel>.GetInstance().PassLevel(zoneId, levelId);
            PlayerData_ExtraLevel_Zone playerData_ExtraLevel_Zone = SingletonInstance<S_ExtraLevelModel>.GetInstance().GetZone(zoneId);
            // If the model has no entry for the zone after the pass, the call ends without adding
            // a reward level or sending data.
            if (playerData_ExtraLevel_Zone == null)
            {
                return;
            }
            // Every fourth normal pass in a zone adds one reward level, at pass counts 4, 8, 12
            // and so on; the first condition excludes zero.
            if (playerData_ExtraLevel_Zone.passCount >= 4 && playerData_ExtraLevel_Zone.passCount % 4 == 0)
            {
                AddRewardLevel(zoneId);
            }
            UpdateData();
        }
        
        private void AddRewardLevel(int zoneId)
        {
            SingletonInstance<S_ExtraLevelModel>.GetInstance().AddRewardLevel(zoneId);
        }

        private void PassRewardLevel(int zoneId, int levelId)
        {
            SingletonInstance<S_ExtraLevelModel>.GetInstance().PassRewardLevel(zoneId, levelId);
            UpdateData();
        }
        #endregion
        #region update
        private void UpdateData()
        {
            S2CUpdateExtraLevel msg = new S2CUpdateExtraLevel();
            msg.data = SingletonInstance<S_ExtraLevelModel>.GetInstance().GetData();
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_UpdateExtraLevel(msg);
        }
        #endregion
    }
}
