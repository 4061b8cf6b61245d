/*
 * Keeps per-type state for the Jump, Circle and Wall mini-games in the "LittleGame" archive:
 * whether each type is unlocked and open, daily free, ad and replay counters, and level progress.
 * A new save unlocks all three types. On singleton creation the daily counters are cleared if the
 * stored check time lies in the future, or if TimeTool reports a refresh since then based on
 * ConstData.DAILY_REFRESH_MIN. Limits come from PeripheralCenter's per-type play configs.
 * OpenPlayType and Replay run the matching Can check first, and every method that changes data
 * saves afterward.
 */
using UnityEngine;


namespace FakeServer
{
    public class S_LittleGameModel : SingletonInstance<S_LittleGameModel>
    {
        private string fileName = "LittleGame";

        public PlayerData_LittleGame LocalData { get; private set; }

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
            if(LocalData.checkTime > AppTimeModel.GetInstance().CurrTime)
            {
                //本地时间小于  重置玩法
                ResetLittleGame();
            }
            // ResetLittleGame sets checkTime to now, so after either reset the next day test
            // measures from the current time; if both conditions hold, the counters are reset
            // twice.
            if (TimeTool.IsDayToFresh(LocalData.checkTime, AppTimeModel.GetInstance().CurrTime, ConstData.DAILY_REFRESH_MIN))
            {
                ResetLittleGame();
            }
        }
        
        private void LoadData()
        {
            LocalData = GameArchiveManager.GetInstance().GetJsonData<PlayerData_LittleGame>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_LittleGame();
                // Each AddNewPlayType call already saves; the SaveData below repeats it once for
                // the whole new record.
                AddNewPlayType(GamePlayType.Jump);
                AddNewPlayType(GamePlayType.Circle);
                AddNewPlayType(GamePlayType.Wall);
                SaveData();
            }
        }
        private void SaveData()
        {
            GameArchiveManager.GetInstance().SaveLocalData(LocalData, fileName);
        }

        public PlayerData_LittleGame GetData()
        {
            return PlayerData_LittleGame.CopyData(LocalData);
        }

        /// <summary>
        /// A type counts as unlocked exactly when it has a detail entry.
        /// </summary>
        public bool IsPlayTypeUnlock(GamePlayType type)
        {
            for (int i = 0; i < LocalData.detail.Count; i++)
            {
                if(LocalData.detail[i].type == type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the three known types can be added, each at most once; any other enum value gives
        /// false.
        /// </summary>
        public bool CanAddPlayType(GamePlayType type)
        {
            if(IsPlayTypeUnlock(type))
            {
                return false;
            }
            switch (type)
            {
                case GamePlayType.Jump:
                case GamePlayType.Circle:
                case GamePlayType.Wall:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the live detail entry, or null when the type is locked.
        /// </summary>
        public PlayerData_LittleGameDetail GetPlayTypeDetail(GamePlayType type)
        {
            for (int i = 0; i < LocalData.detail.Count; i++)
            {
                if (LocalData.detail[i].type == type)
                {
                    return LocalData.detail[i];
                }
            }
            return null;
        }

        /// <summary>
        /// False when the type is locked or already open. Otherwise the free or ad counter is
        /// compared with that type's daily limit: for example, a Jump free limit of 3 with
        /// freeTimes 3 gives false. Types other than the three known ones give false.
        /// </summary>
        public bool CanOpenPlay(GamePlayType type, bool isFree)
        {
            if(IsPlayTypeUnlock(type) == false)
            {
                return false;
            }
            // Not null here, because IsPlayTypeUnlock just found an entry with the same search.
            var data = GetPlayTypeDetail(type);
            //玩法已经开启
            if (data.open)
            {
                return false;
            }
            if (isFree)
            {
                if (type == GamePlayType.Jump)
                {
                    if (data.freeTimes < PeripheralCenter.GetInstance().JumpPlayCfg.freeTimes)
                    {
                        return true;
                    }
                }
                else if (type == GamePlayType.Circle)
                {
                    if (data.freeTimes < PeripheralCenter.GetInstance().CirclePlayCfg.freeTimes)
                    {
                        return true;
                    }
                }
                else if (type == GamePlayType.Wall)
                {
                    if (data.freeTimes < PeripheralCenter.GetInstance().WallPlayCfg.freeTimes)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (type == GamePlayType.Jump)
                {
                    if (data.adTimes < PeripheralCenter.GetInstance().JumpPlayCfg.ADTimes)
                    {
                        return true;
                    }
                }
                else if (type == GamePlayType.Circle)
                {
                    if (data.adTimes < PeripheralCenter.GetInstance().CirclePlayCfg.ADTimes)
                    {
                        return true;
                    }
                }
                else if (type == GamePlayType.Wall)
                {
                    if (data.adTimes < PeripheralCenter.GetInstance().WallPlayCfg.ADTimes)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CanReplay(GamePlayType type)
        {
            if (!IsPlayTypeUnlock(type))
            {
                return false;
            }
            var data = this.GetPlayTypeDetail(type);
            // replayTimes is zeroed both by OpenPlayType and by the daily reset, so at most two
            // replays are allowed per open within a day.
            return data.replayTimes < 2;
        }

        public bool IsOpen(GamePlayType type)
        {
            PlayerData_LittleGameDetail data = GetPlayTypeDetail(type);
            if (data == null)
            {
                return false;
            }
            return data.open;
        }

        public bool CanSartLevelIndex(GamePlayType type, int levelIndex)
        {
            if (!IsOpen(type))
            {
                return false;
            }
            PlayerData_LittleGameDetail data = GetPlayTypeDetail(type);
            if (data == null)
            {
                return false;
            }
            // Only the level directly after the last passed one may start: with passLevelIndex 0,
            // only levelIndex 1 gives true.
            return levelIndex - data.passLevelIndex == 1;
        }

        /// <summary>
        /// Finished when passLevelIndex reaches the type's MaxLevels; a missing detail or an
        /// unknown type gives false.
        /// </summary>
        public bool IsPassAll(GamePlayType playType)
        {
            var data = GetPlayTypeDetail(playType);
            if (data != null)
            {
                if(playType == GamePlayType.Jump)
                {
                    return data.passLevelIndex >= PeripheralCenter.GetInstance().JumpPlayCfg.MaxLevels;
                }
                else if (playType == GamePlayType.Circle)
                {
                    return data.passLevelIndex >= PeripheralCenter.GetInstance().CirclePlayCfg.MaxLevels;
                }
                else if(playType == GamePlayType.Wall)
                {
                    return data.passLevelIndex >= PeripheralCenter.GetInstance().WallPlayCfg.MaxLevels;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears only the daily counters; open, passLevelIndex, maxPassLevelIndex and para01 are
        /// kept.
        /// </summary>
        private void ResetLittleGame()
        {
            LocalData.checkTime = AppTimeModel.GetInstance().CurrTime;
            for (int i = 0; i < LocalData.detail.Count; i++)
            {
                LocalData.detail[i].replayTimes = 0;
                LocalData.detail[i].freeTimes = 0;
                LocalData.detail[i].adTimes = 0;
            }
            SaveData();
        }

        /// <summary>
        /// Opening uses up one free or ad play, restarts progress at level index 0, and clears
        /// para01 and the replay count.
        /// </summary>
        public void OpenPlayType(GamePlayType type, bool isFree)
        {
            if (!CanOpenPlay(type, isFree))
            {
                return;
            }
            PlayerData_LittleGameDetail data = GetPlayTypeDetail(type);
            if (data != null)
            {
                data.open = true;
                data.replayTimes = 0;
                if (isFree)
                {
                    data.freeTimes++;
                }
                else
                {
                    data.adTimes++;
                }
                data.passLevelIndex = 0;
                data.para01 = 0;
                SaveData();
            }
        }

        /// <summary>
        /// Closing keeps progress, so Replay can reopen the game where it stopped.
        /// </summary>
        public void ClosePlayType(GamePlayType type)
        {
            PlayerData_LittleGameDetail data = GetPlayTypeDetail(type);
            if (data != null)
            {
                data.open = false;
                SaveData();
            }
        }

        /// <summary>
        /// Replay reopens the game without spending a free or ad play and without resetting
        /// passLevelIndex.
        /// </summary>
        public void Replay(GamePlayType type)
        {
            if (!CanReplay(type))
            {
                return;
            }
            PlayerData_LittleGameDetail data = GetPlayTypeDetail(type);
            if (data != null)
            {
                data.open = true;
                data.replayTimes++;
                SaveData();
            }
        }

        public void AddNewPlayType(GamePlayType type)
        {
            if (CanAddPlayType(type))
            {
                PlayerData_LittleGameDetail data = new PlayerData_LittleGameDetail();
                data.type = type;
                LocalData.detail.Add(data);
                SaveData();
            }
        }

        /// <summary>
        /// With isSet, value is the new index; without it, value is added. maxPassLevelIndex keeps
        /// the highest index ever reached and is not reset when the game is reopened: index 4 and
        /// max 6, plus 3, gives 7 and the max becomes 7.
        /// </summary>
        public void ChangePassLeveIndex(GamePlayType type, int value, bool isSet)
        {
            PlayerData_LittleGameDetail data = GetPlayTypeDetail(type);
            if (data != null)
            {
                if (isSet)
                {
                    data.passLevelIndex = value;
                }
                else
                {
                    data.passLevelIndex += value;
                }
                if (data.passLevelIndex > data.maxPassLevelIndex)
                {
                    data.maxPassLevelIndex = data.passLevelIndex;
                }
                SaveData();
            }
        }

        public void SetPara(GamePlayType type, int para01)
        {
            PlayerData_LittleGameDetail data = GetPlayTypeDetail(type);
            if (data != null)
            {
                data.para01 = para01;
                SaveData();
            }
        }
    }

}
