/*
 * Tracks player activity for one player, in the "PlayerMonitor" archive: totals since the account
 * was made, first-time events, and a daily bucket that resets. Most methods that change state save
 * and then push the whole record to the client through ServerMsgHandler as an
 * S2CUpdatePlayerMonitor message. At startup the steps run in order: load, reset the daily bucket
 * if a new day has begun, then count one app start. The startup reset and the startup count send
 * no message.
 */
namespace FakeServer
{
    class S_PlayerMonitorModel : SingletonInstance<S_PlayerMonitorModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
            // The daily check must run before the start count, so that this launch is counted in
            // the new day's bucket and not in the old one that is about to be replaced.
            CheckDailyData(); 
            AddStartAppTimes(false);
        }
        private string fileName = "PlayerMonitor";
        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_PlayerMonitor>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_PlayerMonitor();
                // accountCreateTime is set only when no archive exists, so it keeps the time of
                // the first launch.
                LocalData.accountCreateTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;

                SaveData();
            }
        }
        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }
        public PlayerData_PlayerMonitor LocalData { get; private set; }
        public PlayerData_PlayerMonitor GetData()
        {
            return PlayerData_PlayerMonitor.CopyData(LocalData);
        }

        /// <summary>
        /// 是否已经进入过该场景流程
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public bool IsAlreadyEnterModule(GlobalDefine.GameModule module)
        {
            return LocalData.firstEnterGameModules.Contains(module);
        }
        public bool IsAlreadyBeginLevel(int id)
        {
            return LocalData.firstBeginLevels.Contains(id);
        }
        public bool IsAlreadyEndLevel(int id)
        {
            return LocalData.firstEndLevels.Contains(id);
        }
        public bool IsAlreadyBeginGuide(int id)
        {
            return LocalData.firstGuideId.Contains(id);
        }

        //修改数据
        public void AddWatchAdCount(int count)
        {
            // A count of zero or less is ignored: nothing is saved and no update message is sent.
            // AddWinMarbleCount, AddLoseMarbleCount and AddGameTime follow the same rule.
            if(count > 0)
            {
                LocalData.watchAdCount += count;
                SaveData();
                UpdateData();
            }
        }
        public void AddWinMarbleCount(int count)
        {
            if(count > 0)
            {
                LocalData.winMarbleCount += count;
                SaveData();
                UpdateData();
            }
        }
        public void AddLoseMarbleCount(int count)
        {
            if (count > 0)
            {
                LocalData.loseMarbleCount += count;
                SaveData();
                UpdateData();
            }
        }
        public void AddGameTime(int sec)
        {
            if (sec <=0)
                return;

            LocalData.totalGameTime += sec;
            SaveData();
            UpdateData();
        }
        public void AddFirstEnterGameModules(GlobalDefine.GameModule module)
        {
            // Each first-time list holds a value at most once; a second call for the same value
            // neither saves nor sends a message.
            if (LocalData.firstEnterGameModules.Contains(module))
                return;
            LocalData.firstEnterGameModules.Add(module);
            SaveData();
            UpdateData();
        }
        public void AddFirstBeginLevel(int levelId)
        {
            if (IsAlreadyBeginLevel(levelId))
                return;
            LocalData.firstBeginLevels.Add(levelId);
            SaveData();
            UpdateData();
        }
        public void AddFirstEndLevel(int levelId)
        {
            if (IsAlreadyEndLevel(levelId))
                return;
            LocalData.firstEndLevels.Add(levelId);
            SaveData();
            UpdateData();
        }
        public void AddFirstBeginGuide(int id)
        {
            if (IsAlreadyBeginGuide(id))
                return;
            LocalData.firstGuideId.Add(id);
            SaveData();
            UpdateData();
        }

        private void CheckDailyData()
        {
            // When TimeTool.IsDayToFresh reports that a refresh boundary
            // (ConstData.DAILY_REFRESH_MIN) has passed since the last check, the whole daily
            // object is replaced. This resets the start count and the level-loss list together.
            if (TimeTool.IsDayToFresh(LocalData.dailyData.checkTime,SingletonInstance<AppTimeModel>.GetInstance().CurrTime,ConstData.DAILY_REFRESH_MIN))
            {
                LocalData.dailyData = new PlayerData_PlayerMonitor_Daily();
                LocalData.dailyData.checkTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
                SaveData();
                // Passing false saves the reset but does not notify the client here.
                UpdateData(false);
            }
        }
        public void AddLevelLose(int regionId)
        {
            bool isFind = false;
            for (int i = 0; i < LocalData.dailyData.levelLose.Count; i++)
            {
                // Each entry has the form "regionId_count". Example: "3_2" for region 3 becomes
                // "3_3", and a region with no entry yet gets "7_1".
                string[] strs = LocalData.dailyData.levelLose[i].Split('_');
                if(int.Parse(strs[0]) == regionId)
                {
                    int value = int.Parse(strs[1]);
                    value += 1;
                    LocalData.dailyData.levelLose[i] = regionId.ToString() + "_" + value.ToString();
                    isFind = true;
                    break;
                }
            }
            if (!isFind)
            {
                LocalData.dailyData.levelLose.Add(regionId.ToString() + "_1");
            }

            SaveData();
            UpdateData();
        }
        public void AddStartAppTimes(bool sendMsg = true)
        {
            LocalData.dailyData.startAppTimes++;
            SaveData();
            if (sendMsg)
                UpdateData();
        }

        /// <summary>
        /// With needSendMsg false this method does nothing, so callers that pass false only save.
        /// </summary>
        private void UpdateData(bool needSendMsg = true)
        {
            if (needSendMsg)
            {
                S2CUpdatePlayerMonitor msg = new S2CUpdatePlayerMonitor();
                msg.data = GetData();
                SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_UpdatePlayerMonitor(msg);
            }
        }
    }
}
