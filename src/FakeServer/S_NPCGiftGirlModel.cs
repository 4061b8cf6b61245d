/*
 * Runs the gift NPC cycle stored in the "NPCGiftGirl" archive. BeginWork is allowed only inside a
 * configured breakfast, lunch or dinner window; it marks the NPC as working and rolls a gift.
 * GetGift marks the gift as taken, and EndWork stops work. The active CFG_GiftGirl row is picked
 * by matching its chapter to the last zone in S_LevelModel, which therefore needs at least one
 * zone before an id can be resolved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FakeServer
{
    public class S_NPCGiftGirlModel : SingletonInstance<S_NPCGiftGirlModel>
    {
        private string fileName = "NPCGiftGirl";
        public PlayerData_GiftGirl LocalData { get; private set; }

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = GameArchiveManager.GetInstance().GetJsonData<PlayerData_GiftGirl>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_GiftGirl();
                UpdateCurrId();
                SaveData();
            }
        }
        private void SaveData()
        {
            GameArchiveManager.GetInstance().SaveLocalData(LocalData, fileName);
        }
        public PlayerData_GiftGirl GetData()
        {
            return PlayerData_GiftGirl.CopyData(LocalData);
        }


        public CFG_GiftGirl CFGGiftGirl
        {
            get
            {
                // Looked up from currId on every access, so UpdateCurrId takes effect immediately
                // for all the checks below.
                return SuperConfig.ConfigDataBase<CFG_GiftGirl>.Get(LocalData.currId);
            }
        }

        public bool CanBeginWork
        {
            get
            {
                return IsInWorkTime(AppTimeModel.GetInstance().CurrTime);
            }
        }

        public bool IsInWorkTime(DateTime time)
        {
            //小时换算成分钟
            float currentTime = time.Hour * 60 + time.Minute;
            // Windows are compared in minutes since midnight with both ends inclusive: 7:30 gives
            // 450, which is inside a window of [420, 540].
            if (currentTime >= CFGGiftGirl.giftBreakfastTime[0] && currentTime <= CFGGiftGirl.giftBreakfastTime[1])
            {
                return true;
            }
            if (currentTime >= CFGGiftGirl.giftLunchTime[0] && currentTime <= CFGGiftGirl.giftLunchTime[1])
            {
                return true;
            }
            if (currentTime >= CFGGiftGirl.giftDinnerTime[0] && currentTime <= CFGGiftGirl.giftDinnerTime[1])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index 2 selects lunch and 3 selects dinner; any other value falls back to breakfast.
        /// </summary>
        public bool IsInWorkTime(DateTime time, int index)
        {
            float currentTime = time.Hour * 60 + time.Minute;
            float begin = CFGGiftGirl.giftBreakfastTime[0];
            float end = CFGGiftGirl.giftBreakfastTime[1];
            if (index == 2)
            {
                begin = CFGGiftGirl.giftLunchTime[0];
                end = CFGGiftGirl.giftLunchTime[1];
            }
            else if (index == 3)
            {
                begin = CFGGiftGirl.giftDinnerTime[0];
                end = CFGGiftGirl.giftDinnerTime[1];
            }
            if (currentTime >= begin && currentTime <= end)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first matching window as 1, 2 or 3, or 0 when the time is outside all of
        /// them.
        /// </summary>
        public int GetWorkTimeIndex(DateTime time)
        {
            for (int i = 1; i <= 3; i++)
            {
                if (IsInWorkTime(time, i))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// True only while the NPC is working and the current gift has not been taken.
        /// </summary>
        public bool CanGetGift
        {
            get
            {
                return LocalData.isWork && !LocalData.isGet;
            }
        }

        /// <summary>
        /// When no row's chapter matches the last zone, currId keeps its previous value.
        /// </summary>
        private void UpdateCurrId()
        {
            for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_GiftGirl>.All.Count; i++)
            {
                if (SuperConfig.ConfigDataBase<CFG_GiftGirl>.All[i].chapter == SingletonInstance<S_LevelModel>.GetInstance().LocalData.levelZones[SingletonInstance<S_LevelModel>.GetInstance().LocalData.levelZones.Count - 1].zoneId)
                {
                    LocalData.currId = SuperConfig.ConfigDataBase<CFG_GiftGirl>.All[i].id;
                    return;
                }
            }
        }

        public void BeginWork()
        {
            if (!CanBeginWork)
            {
                return;
            }
            // The id is refreshed before the gift is rolled, so the gift comes from the current
            // chapter's row.
            UpdateCurrId();
            LocalData.isWork = true;
            LocalData.isGet = false;
            LocalData.markTime = AppTimeModel.GetInstance().CurrTime;
            CreateGift();
            SaveData();

        }
        /// <summary>
        /// Rerolls the gift without checking the work window and without changing isWork or isGet.
        /// </summary>
        public void RefreshGift()
        {
            UpdateCurrId();
            CreateGift();
            SaveData();
        }

        public void GetGift()
        {
            LocalData.isGet = true;
            SaveData();
        }

        public void EndWork()
        {
            LocalData.isWork = false;
            LocalData.markTime = AppTimeModel.GetInstance().CurrTime;
            SaveData();
        }

        private void CreateGift()
        {
            LocalData.gift.Clear();
            LocalData.gift.AddRange(CFGGiftGirl.marblesNormal);
            // The gift is every normal marble plus one good marble picked at random; the integer
            // Random.Range excludes its upper bound, so the index stays inside marblesGood.
            int index = UnityEngine.Random.Range(0, CFGGiftGirl.marblesGood.Count);
            LocalData.gift.Add(CFGGiftGirl.marblesGood[index]);
        }
    }

}
