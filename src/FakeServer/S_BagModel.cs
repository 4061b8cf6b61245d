/*
 * Keeps the player's marble inventory in the "Bag" archive. The archive is loaded when the
 * singleton is first created, and it is written back after each change. A missing archive yields
 * an empty bag, which is saved at once. Entries are found by a linear scan on marbleId.
 * GetMarbleById returns the live entry, so editing it changes LocalData directly.
 */
using System.Collections.Generic;

namespace FakeServer
{
    //背包数据
    class S_BagModel : SingletonInstance<S_BagModel>
    {
        string fileName = "Bag";

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_Bag>(fileName);

            if (LocalData == null)
            {
                LocalData = new PlayerData_Bag();

                SaveData();
            }
        }

        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }

        public PlayerData_Bag LocalData { get; private set; }

        public PlayerData_Bag GetData()
        {
            // Returns the result of PlayerData_Bag.CopyData instead of handing out LocalData
            // itself.
            return PlayerData_Bag.CopyData(LocalData);
        }
        
        public PlayerData_Bag_Marble GetMarbleById(int id)
        {
            for (int i = 0; i < LocalData.marbles.Count; i++)
            {
                if (LocalData.marbles[i].marbleId == id)
                {
                    return LocalData.marbles[i];
                }
            }

            return null;
        }

        //获得某个球的数量
        public int GetMarbleCount(int id)
        {
            var temp = GetMarbleById(id);
            if (temp != null)
            {
                return temp.count;
            }

            return 0;
        }

        //增加背包里的球数量
        public void AddMarbles(List<int> marbles)
        {
            PlayerData_Bag_Marble temp = null;
            // Only ids present in CFG_Marble count. temp caches the last entry, so runs of one id
            // skip the scan. For [5, 5, 7], 5 is looked up once and raised twice, then 7 is looked
            // up. An id with no entry gets a new one with count 1.
            for (int i = 0; i < marbles.Count; i++)
            {
                //检查合法性
                if (SuperConfig.ConfigDataBase<CFG_Marble>.Contains(marbles[i]))
                {

                    if (temp == null || temp.marbleId != marbles[i])
                    {
                        temp = GetMarbleById(marbles[i]);
                    }

                    if (temp != null)
                    {
                        temp.count++;
                    }
                    else
                    {
                        temp = new PlayerData_Bag_Marble();
                        temp.marbleId = marbles[i];
                        temp.count = 1;
                        LocalData.marbles.Add(temp);
                    }
                }
            }

            // The save runs once after the whole list, even when every id was rejected.
            SaveData();
        }

        //减少背包里的球数量
        public void RemoveMarbles(int marbleId, int count)
        {
            var temp = GetMarbleById(marbleId);
            if (temp != null)
            {
                // Removal is clamped at zero: a count of 3 minus 5 gives 0, and the entry stays in
                // the list. An unknown id changes nothing but still saves.
                temp.count -= count;
                if (temp.count < 0)
                {
                    temp.count = 0;
                }
            }
            SaveData();
        }
    }
}
