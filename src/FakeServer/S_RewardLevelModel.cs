/*
 * Tracks cooldowns for reward levels, in the "RewardLevel" archive. There is one detail per level
 * id, with a current cooldown in seconds, a forced-wait flag and a running total in highestCDSec.
 * Cooldowns change one level at a time or all at once by a delta, never go below zero, and clear
 * their flag and total on reaching zero. markTime is set to now when the record is first made, and
 * can be set again through UpdateMarkTime.
 */
using System;
using System.Collections.Generic;

using GlobalDefine;

namespace FakeServer
{
    public class S_RewardLevelModel : SingletonInstance<S_RewardLevelModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }
        private string fileName = "RewardLevel";
        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_RewardLevel>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_RewardLevel();
                UpdateMarkTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime);
                SaveData();
            }

        }
        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }
        public PlayerData_RewardLevel LocalData { get; private set; }
        public PlayerData_RewardLevel GetData()
        {
            return PlayerData_RewardLevel.CopyData(LocalData);
        }

        public PlayerData_RewardLevel_Detail GetLevelDetail(int levelId)
        {
            for (int i = 0; i < LocalData.details.Count; i++)
            {
                if (levelId == LocalData.details[i].levelId)
                {
                    return LocalData.details[i];
                }
            }
            return null;
        }
        public bool IsLevelCD(int levelId)
        {
            var data = GetLevelDetail(levelId);
            if (data == null) return false;
            // Returns true while the cooldown is above zero; an unknown level returns false.
            return data.currCDSec > 0;
        }
        public bool NeedCD
        {
            get
            {
                for (int i = 0; i < LocalData.details.Count; i++)
                {
                    if (LocalData.details[i].currCDSec > 0)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Returns the smallest cooldown above zero, or -1 when no level is cooling down. Example:
        /// cooldowns 0, 40 and 25 give 25.
        /// </summary>
        public int GetMinCDSec
        {
            get
            {
                int re = -1;
                for (int i = 0; i < LocalData.details.Count; i++)
                {
                    if (LocalData.details[i].currCDSec > 0)
                    {
                        if (LocalData.details[i].currCDSec < re || re == -1)
                            re = LocalData.details[i].currCDSec;
                    }
                }
                return re;
            }
        }

        public void AddRewardLevel(List<int> levels)
        {
            for (int i = 0; i < levels.Count; i++)
            {
                // Level ids that already exist keep their current cooldown; the record is saved
                // even when nothing was added.
                if (GetLevelDetail(levels[i]) == null)
                {
                    PlayerData_RewardLevel_Detail detail = new PlayerData_RewardLevel_Detail();
                    detail.levelId = levels[i];
                    detail.isForceTimeCD = false;
                    detail.currCDSec = 0;
                    LocalData.details.Add(detail);
                }
            }
            SaveData();
        }
        public void ChangeRewardLevelCD(int levelId, int value, bool isSet)
        {
            var currData = GetLevelDetail(levelId);
            if (currData != null)
            {
                if (isSet)
                    currData.currCDSec = value;
                else
                    currData.currCDSec += value;
                // Steps run in this order: apply the value, clamp it at 0, set the forced flag
                // once the cooldown reaches three times config.rewardLevelCD, then clear the flag
                // and total at zero. Example: with rewardLevelCD 60, a cooldown of 150 plus 30
                // gives 180, which sets isForceTimeCD.
                if (currData.currCDSec < 0) currData.currCDSec = 0;

                if (currData.currCDSec >= 3 * SingletonInstance<AppCenter>.GetInstance().config.rewardLevelCD)
                    currData.isForceTimeCD = true;

                if (currData.currCDSec == 0)
                {
                    currData.highestCDSec = 0;
                    currData.isForceTimeCD = false;
                }

                // highestCDSec adds the raw value, even when isSet is true, so it adds every
                // positive change, not the cooldown itself.
                if (value >0)
                {
                    currData.highestCDSec += value;
                }
                SaveData();
            }
        }
        /// <summary>
        /// Works like ChangeRewardLevelCD with isSet false, applied to every level at once. A
        /// negative value lowers all cooldowns, and the record is saved once at the end.
        /// </summary>
        public void ChangeAllRewardLevelCD(int value)
        {
            for (int i = 0; i < LocalData.details.Count; i++)
            {
                var currData = LocalData.details[i];
                if (currData != null)
                {
                    currData.currCDSec += value;
                    if (currData.currCDSec < 0) currData.currCDSec = 0;

                    if (currData.currCDSec >= 3 * SingletonInstance<AppCenter>.GetInstance().config.rewardLevelCD)
                        currData.isForceTimeCD = true;

                    if (currData.currCDSec == 0)
                    {
                        currData.highestCDSec = 0;
                        currData.isForceTimeCD = false;
                    }

                    if (value > 0)
                    {
                        currData.highestCDSec += value;
                    }
                }
                
            }
            SaveData();
        }
        public void UpdateMarkTime(DateTime time)
        {
            LocalData.markTime = time;
            SaveData();
        }
    }
}
