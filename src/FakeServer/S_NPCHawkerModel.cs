/*
 * Keeps the hawker NPC's saved state for one player: a fruit game and a gift counter. The state is
 * one PlayerData_NPCHawker that is read from or written to the "NPCHawker" archive. Loading also
 * chooses the CFG_Trader_fruit row that fits the player's current chapter. Each refresh picks that
 * row again, rebuilds the marble list from it and clears the drawn indices. Refreshes come in two
 * kinds: an automatic one that moves a time mark, and an ad one that counts against a daily limit
 * that RefreshDay resets. Every method that changes state saves the whole record straight away.
 */
using UnityEngine;

namespace FakeServer
{
    public class S_NPCHawkerModel : SingletonInstance<S_NPCHawkerModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }
        private string fileName = "NPCHawker";
        private void LoadData()
        {
            // A null result means no archive exists yet, so a new player starts with a full gift
            // count and both time stamps set to now.
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_NPCHawker>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_NPCHawker();

                LocalData.lastCheckTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;

                LocalData.gift.beginRefreshTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
                // CFGHawkerGift reads the last level zone from S_LevelModel, so that model must
                // already hold its data at this point.
                LocalData.gift.giftCount = CFGHawkerGift.MaxNum;
                SaveData();
            }
            // This runs on every load, not only for new players, so CFGFruitGame is set before any
            // property reads it.
            UpdateCFGFruitGame();
        }
        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }
        public PlayerData_NPCHawker LocalData { get; private set; }
        public PlayerData_NPCHawker GetData()
        {
            // Callers get the result of CopyData rather than LocalData itself.
            return PlayerData_NPCHawker.CopyData(LocalData);
        }
        public CFG_Trader_fruit CFGFruitGame { get; private set; }
        public bool CanAutoRefreshFruitGame
        {
            get
            {
                // A mark on an earlier day always allows one. Otherwise compares minutes since
                // midnight: a mark at 17:30 gives 1050, which allows an auto refresh only if
                // dinnerTime is 1050 or more.
                return LocalData.fruitGame.refreshMarkTime.Date < AppTimeModel.GetInstance().CurrTime.Date || LocalData.fruitGame.refreshMarkTime.Hour * 60 + LocalData.fruitGame.refreshMarkTime.Minute <= CFGFruitGame.dinnerTime;
            }
        }
        public bool CanAdRefreshFruitGame
        {
            get
            {
                // Ad refreshes are allowed while the day's count is below the config's flashTimes;
                // RefreshDay resets the count.
                return LocalData.fruitGame.adToRefreshTimes < CFGFruitGame.flashTimes;
            }
        }
        /// <summary>
        /// -2:不能玩,-1:行动点不足,0:金币不足,1:可以玩
        /// </summary>
        public int CanPlayFruitGame
        {
            get
            {
                // Return -2 only when every play is used and neither kind of refresh is open.
                // Example: with three prices, getIndex.Count of 3, no ad refreshes left and a mark
                // taken after dinnerTime on the same day, this returns -2.
                if (IsPlayFruitGameFull&&!CanAdRefreshFruitGame&&!CanAutoRefreshFruitGame) return -2;
                if (IsPlayFruitGameFull) return -1;

                // Return -1 also when every marble in the current list has already been drawn,
                // even if plays remain.
                if (LocalData.fruitGame.getIndex.Count >= LocalData.fruitGame.marbleLib.Count) return -1;

                if (SingletonInstance<CurrencyModel>.GetInstance().Currency.coin >= FruitGamePrice) return 1;
                return 0;
            }
        }
        /// <summary>
        /// The price of the next play is the price list indexed by how many plays are done: the
        /// first play uses price[0], the second uses price[1].
        /// </summary>
        public int FruitGamePrice { get { return CFGFruitGame.price[LocalData.fruitGame.getIndex.Count]; } }
        /// <summary>
        /// 次数
        /// </summary>
        public int PlayFruitGameTimes { get { return LocalData.fruitGame.getIndex.Count; } }
        public bool IsPlayFruitGameFull { get
            {
                // Plays run out once the draw count reaches the length of the price list, so each
                // price entry stands for one play.
                return PlayFruitGameTimes >= CFGFruitGame.price.Count;
            }
        }
        
        public CFG_Hawker_Gift CFGHawkerGift
        {
            get
            {
                // Falls back to the first gift row when no row's chapter matches the zoneId of the
                // last level zone.
                int index = 0;
                for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Hawker_Gift>.All.Count; i++)
                {
                    if (SuperConfig.ConfigDataBase<CFG_Hawker_Gift>.All[i].chapter == SingletonInstance<S_LevelModel>.GetInstance().LocalData.levelZones[SingletonInstance<S_LevelModel>.GetInstance().LocalData.levelZones.Count - 1].zoneId)
                    {
                        index = i;
                        break;
                    }
                }
                return SuperConfig.ConfigDataBase<CFG_Hawker_Gift>.All[index];
            }
        }
        public bool CanOpenGift { get { return LocalData.gift.giftCount > 0; } }
        /// <summary>
        /// 日刷新
        /// </summary>
        public void RefreshDay()
        {
            // Only the ad refresh count is reset here; refreshMarkTime and the gift state stay as
            // they are.
            LocalData.lastCheckTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;

            LocalData.fruitGame.adToRefreshTimes = 0;
            SaveData();
        }

        private void UpdateCFGFruitGame()
        {
            // Starts with the first config row's id, so a chapter with no matching row falls back
            // to that first row.
            int id = SuperConfig.ConfigDataBase<CFG_Trader_fruit>.All[0].id;
            int playerChapter = SingletonInstance<S_LevelModel>.GetInstance().GetlastZoneId();
            for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Trader_fruit>.All.Count; i++)
            {
                if (SuperConfig.ConfigDataBase<CFG_Trader_fruit>.All[i].chapter == playerChapter)
                {
                    id = SuperConfig.ConfigDataBase<CFG_Trader_fruit>.All[i].id;
                    break;
                }
            }
            CFGFruitGame = SuperConfig.ConfigDataBase<CFG_Trader_fruit>.Get(id);
        }
        /// <summary>
        /// Order matters: the config is chosen again before the list is built, because the list
        /// sizes and marble pools come from CFGFruitGame.
        /// </summary>
        public void AutoToRefreshFruitGame() //自动刷新,把时间锚点设置为当前
        {
            LocalData.fruitGame.refreshMarkTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;

            UpdateCFGFruitGame();
            CreateFruitGameMarbleLib();
            LocalData.fruitGame.getIndex.Clear();
            SaveData();
        }
        public void AdToRefreshFruitGame()//广告刷新，不改变时间锚点
        {
            // Same rebuild as the automatic refresh, but refreshMarkTime stays as it is, so it
            // does not change CanAutoRefreshFruitGame.
            UpdateCFGFruitGame();
            CreateFruitGameMarbleLib();
            LocalData.fruitGame.getIndex.Clear();

            LocalData.fruitGame.adToRefreshTimes++;
            SaveData();
        }
        private void CreateFruitGameMarbleLib()
        {
            // The list is filled in three blocks: amount[0] picks from marbles_Lib1, amount[1]
            // from marbles_Lib2 and amount[2] from marbles_Lib3. Each pick is random with
            // replacement, because Random.Range with int arguments excludes its upper bound.
            // Example: amounts 2, 3 and 1 give a list of six entries.
            LocalData.fruitGame.marbleLib.Clear();

            int amount = CFGFruitGame.amount[0];
            for (int i = 0; i < amount; i++)
            {
                LocalData.fruitGame.marbleLib.Add(CFGFruitGame.marbles_Lib1[UnityEngine.Random.Range(0, CFGFruitGame.marbles_Lib1.Count)]);
            }

            amount = CFGFruitGame.amount[1];
            for (int i = 0; i < amount; i++)
            {
                LocalData.fruitGame.marbleLib.Add(CFGFruitGame.marbles_Lib2[UnityEngine.Random.Range(0, CFGFruitGame.marbles_Lib2.Count)]);
            }

            amount = CFGFruitGame.amount[2];
            for (int i = 0; i < amount; i++)
            {
                LocalData.fruitGame.marbleLib.Add(CFGFruitGame.marbles_Lib3[UnityEngine.Random.Range(0, CFGFruitGame.marbles_Lib3.Count)]);
            }

            // The filled list is passed to MathTool.GetRandomList with its full count, and that
            // result replaces it.
            LocalData.fruitGame.marbleLib = MathTool.GetRandomList(LocalData.fruitGame.marbleLib, LocalData.fruitGame.marbleLib.Count);
        }
        public void AddFruitGameGetIndex(int index)
        {
            // An index that is already recorded is ignored and nothing is saved, so each index
            // counts as one play at most.
            if (!LocalData.fruitGame.getIndex.Contains(index))
            {
                LocalData.fruitGame.getIndex.Add(index);
                SaveData();
            }
        }
        //礼包
        public void ChangeGiftCount(int value)
        {
            // Adds the change, then clamps the count to 0..MaxNum. Example: count 2 with MaxNum 3
            // plus 5 gives 7, stored as 3; count 1 minus 4 gives 0.
            LocalData.gift.giftCount += value;
            if (LocalData.gift.giftCount > CFGHawkerGift.MaxNum)
            {
                LocalData.gift.giftCount = CFGHawkerGift.MaxNum;
            }
            if (LocalData.gift.giftCount < 0)
            {
                LocalData.gift.giftCount = 0;
            }
            SaveData();
        }
        public void SetBeginRefreshTime(System.DateTime time)
        {
            LocalData.gift.beginRefreshTime = time;
            SaveData();
        }
    }
}
