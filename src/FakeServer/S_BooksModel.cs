/*
 * Manages marble unlocks and levels, and glove discovery, unlock and selection, all persisted in
 * the "Books" archive. The Can* methods only check and return status codes. They read bag counts
 * from S_BagModel and coins from S_CurrencyModel. No method here spends coins or marbles:
 * UnlockMarble, UpgradeMarble, FindGlove, UnlockGlove and SetUseGlove change state without
 * checking prices. Each state change saves the whole archive.
 */
namespace FakeServer
{
    //玩家数据
    class S_BooksModel : SingletonInstance<S_BooksModel>
    {
        string fileName = "Books";

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_Books>(fileName);

            if (LocalData == null)
            {
                // A new archive unlocks the first CFG_Marble entry at level 1, and unlocks and
                // equips the first CFG_Hand entry. LocalData must be assigned before UnlockMarble,
                // because that method reads and saves it.
                LocalData = new PlayerData_Books();
                //给玩家解锁默认弹珠
                UnlockMarble(SuperConfig.ConfigDataBase<CFG_Marble>.All[0].id);
                LocalData.gloveDetails.unlockGloves.Add(SuperConfig.ConfigDataBase<CFG_Hand>.All[0].id);
                LocalData.useGlove = LocalData.gloveDetails.unlockGloves[0];

                SaveData();
            }
        }

        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }

        public PlayerData_Books LocalData { get; private set; }

        public PlayerData_Books GetData()
        {
            // PlayerData_Books.CopyData gives callers a new object with its own marble list.
            return PlayerData_Books.CopyData(LocalData);
        }

        //获取弹珠的详细信息
        public PlayerData_Books_MarbleDetail GetMarbleDetail(int id)
        {
            // Returns the live entry, which UpgradeMarble edits in place, or null when the marble
            // is not unlocked.
            for (int i = 0; i < LocalData.marbleDetails.Count; i++)
            {
                if (LocalData.marbleDetails[i].marbleId == id)
                {
                    return LocalData.marbleDetails[i];
                }
            }

            return null;
        }

        //查询弹珠是否解锁
        public bool IsUnlockMarble(int id)
        {
            for (int i = 0; i < LocalData.marbleDetails.Count; i++)
            {
                if (LocalData.marbleDetails[i].marbleId == id)
                {
                    return true;
                }
            }

            return false;
        }

        //获得解锁弹珠需求金币
        public int GetUnlockMarblePrice_Coin(int marbleId)
        {
            return SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId).unlockPrice_coin;
        }

        //获得解锁弹珠需求球数   
        public int GetUnlockMarblePrice_Marble(int marbleId)
        {
            return SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId).unlockPrice_marble;
        }

        //解锁弹珠（前置）
        //0:球已经解锁了，1:金币和球都足够，可以解锁，-1:球不够，-2:金币不够
        public int CanUnlockMarble(int marbleId)
        {
            //已经解锁了
            if (IsUnlockMarble(marbleId))
            {
                // The checks run in order, and the first failure decides the result. With a price
                // of 10 marbles and 500 coins, a bag of 12 and 300 coins gives -2. A bag of 8
                // gives -1 whatever the coins.
                return 0;
            }

            //用球解锁
            if (SingletonInstance<S_BagModel>.GetInstance().GetMarbleCount(marbleId) < GetUnlockMarblePrice_Marble(marbleId))
            {
                return -1;
            }

            //用金币解锁
            if (SingletonInstance<S_CurrencyModel>.GetInstance().LocalData.coin < GetUnlockMarblePrice_Coin(marbleId))
            {
                return -2;
            }

            return 1;
        }

        //获得升级弹珠需求金币
        public int GetUpgradeMarblePrice_Coin(int marbleId)
        {
            var temp = GetMarbleDetail(marbleId);
            // The cost is index 0 plus (level − 1) times index 1. With upgradePrice_coin {100,
            // 50}, level 1 costs 100 and level 3 costs 100 + 2 × 50 = 200.
            var cfgMarble = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);
            //基础 + （0级+1）*成长
            return cfgMarble.upgradePrice_coin[0] + (temp.level- 1) * cfgMarble.upgradePrice_coin[1];
        }

        //获得升级弹珠需求球数   
        public int GetUpgradeMarblePrice_Marble(int marbleId)
        {
            var temp = GetMarbleDetail(marbleId);
            // Uses the same formula on upgradePrice_marble; the result is compared with this
            // marble's bag count.
            var cfgMarble = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleId);
            //基础 + （0级+1）*成长
            return cfgMarble.upgradePrice_marble[0] + (temp.level - 1) * cfgMarble.upgradePrice_marble[1];
        }

        //升级弹珠（前置）
        //0:球还没解锁了，1:金币和球都足够，可以升级，-1:已满级，-2:球不够，-3:金币不够
        public int CanUpgradeMarble(int marbleId)
        {
            //还没解锁了
            if (!IsUnlockMarble(marbleId))
            {
                // The unlock check comes first because the price getters read the marble detail.
                // Full level is tested before prices, so a maxed marble reports -1 even when
                // resources are short.
                return 0;
            }

            //满级了
            if(IsFullLevel(marbleId))
            {
                return -1;
            }

            //用球升级
            if (SingletonInstance<S_BagModel>.GetInstance().GetMarbleCount(marbleId) < GetUpgradeMarblePrice_Marble(marbleId))
            {
                return -2;
            }

            //用金币升级
            if (SingletonInstance<S_CurrencyModel>.GetInstance().LocalData.coin < GetUpgradeMarblePrice_Coin(marbleId))
            {
                return -3;
            }

            return 1;
        }
        
        //是否是满级
        public bool IsFullLevel(int marbleId)
        {
            var temp = GetMarbleDetail(marbleId);

            if(temp == null)
            {
                return false;
            }

            // maxMarbleLevel comes from the AppCenter config; a marble with no detail reports not
            // full.
            return temp.level >= SingletonInstance<AppCenter>.GetInstance().config.maxMarbleLevel;
        }

        //查询手套是否解锁
        public bool IsUnlockGlove(int id)
        {
            return LocalData.gloveDetails.unlockGloves.Contains(id);
        }

        //查询手套是否发现
        public bool IsFindGlove(int id)
        {
            return LocalData.gloveDetails.findGloves.Contains(id);
        }
        
        //手套可否解锁
        public bool CanUnlockGlove(int id)
        {
            //不可能解锁的情况
            if (IsUnlockGlove(id))
            {
                // The checks run in this order: already unlocked, not found, then cost. A price
                // equal to the coin balance passes, since only a higher price fails.
                return false;
            }

            //必须发现手套，才可以解锁
            if(!IsFindGlove(id))
            {
                return false;
            }

            //必须有足够的资源才可以解锁
            if(SuperConfig.ConfigDataBase<CFG_Hand>.Get(id).unlockPrice > SingletonInstance<S_CurrencyModel>.GetInstance().LocalData.coin)
            {
                return false;
            }

            return true;
        }

        //解锁弹珠
        public void UnlockMarble(int id)
        {
            // An already unlocked id changes nothing and is not saved. New marbles start at level
            // 1, so level − 1, as used in S_TaskCtrl, counts upgrades made.
            if (!IsUnlockMarble(id))
            {
                PlayerData_Books_MarbleDetail temp = new PlayerData_Books_MarbleDetail();
                temp.marbleId = id;
                temp.level = 1;

                LocalData.marbleDetails.Add(temp);
                SaveData();
            }
        }

        //升级弹珠
        public void UpgradeMarble(int id, int delLevel)
        {
            if (IsUnlockMarble(id))
            {
                PlayerData_Books_MarbleDetail temp = GetMarbleDetail(id);
                temp.level += delLevel;
                // The level is clamped to maxMarbleLevel: level 9 plus delLevel 3 with a maximum
                // of 10 gives 10.
                if (temp.level > SingletonInstance<AppCenter>.GetInstance().config.maxMarbleLevel)
                {
                    temp.level = SingletonInstance<AppCenter>.GetInstance().config.maxMarbleLevel;
                }
                SaveData();
            }
        }

        //发现皮肤
        public void FindGlove(int id)
        {
            if (!IsFindGlove(id))
            {
                LocalData.gloveDetails.findGloves.Add(id);
                SaveData();
            }
        }

        //解锁皮肤
        public void UnlockGlove(int id)
        {
            if (!IsUnlockGlove(id))
            {
                // Unlocking also drops the id from findGloves, so it no longer counts as
                // found-but-locked.
                LocalData.gloveDetails.unlockGloves.Add(id);
                //已章节形式发放的皮肤，一解锁就把发现的状态移除了
                LocalData.gloveDetails.findGloves.Remove(id);
                SaveData();
            }
        }
        
        //设置当前穿着皮肤
        public void SetUseGlove(int id)
        {
            // Equipping the current glove does nothing. An id missing from CFG_Hand or not
            // unlocked is ignored without error, so this method only ever equips an unlocked
            // glove.
            if(LocalData.useGlove == id)
            {
                return;
            }

            if(SuperConfig.ConfigDataBase<CFG_Hand>.Contains(id))
            {
                if(IsUnlockGlove(id))
                {
                    LocalData.useGlove = id;
                    SaveData();
                }
            }
        }
    }
}
