/*
 * Simulates a leaderboard for each mini-game play type, in the "Rank" archive. A new player gets
 * one entry each for Circle, Wall and Jump, starting at 0 points, with a generated rank and 200
 * generated opponent names. The rank is drawn from CFG_LittleGame_Rank, keyed by score. A new
 * score replaces the old one only if it is higher, and then the rank is drawn again.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace FakeServer
{
    public class S_RankModel : SingletonInstance<S_RankModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }
        private string fileName = "Rank";
        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_Rank>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_Rank();

                AddRankData(GlobalDefine.GamePlayType.Circle);
                AddRankData(GlobalDefine.GamePlayType.Wall);
                AddRankData(GlobalDefine.GamePlayType.Jump);
                SaveData();
            }
        }
        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }
        public PlayerData_Rank LocalData { get; private set; }
        public PlayerData_Rank GetData()
        {
            return PlayerData_Rank.CopyData(LocalData);
        }

        private PlayerData_Rank_Detail GetRankDetail(GlobalDefine.GamePlayType playType)
        {
            for (int i = 0; i < LocalData.details.Count; i++)
            {
                if (LocalData.details[i].playType == playType)
                    return LocalData.details[i];
            }
            return null;
        }
        public bool CanUpdateRank(GlobalDefine.GamePlayType playType,int point)
        {
            var currData = GetRankDetail(playType);
            // Returns false for a play type that has no entry, as well as for a score that is not
            // above the stored best.
            return currData != null && currData.myPoint < point; 
        }

        private void AddRankData(GlobalDefine.GamePlayType playType)
        {
            if (GetRankDetail(playType) == null)
            {
                PlayerData_Rank_Detail detail = new PlayerData_Rank_Detail();
                detail.playType = playType;

                detail.myPoint = 0;
                detail.myRank = GetRankByPoint(detail.myPoint); 
                // The opponent names are made once, when the entry is created; UpdateRank never
                // changes them.
                detail.otherPlayer = GetOtherPlayer(200);

                LocalData.details.Add(detail);
                SaveData();
            }
        }
        private int GetRankByPoint(int point)
        {
            // When the score is a config key, the rank lies between that row's rank and the next
            // score's rank. Random.Range with ints excludes the upper bound. Example: rank(10)=500
            // and rank(11)=450 call Range(451, 500), which gives 451 to 499. If score+1 is not a
            // key, the row's own rank is used.
            if (SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.Contains(point))
            {
                int setRank = SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.Get(point).rank;
                if (SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.Contains(point+1))
                {
                    setRank = UnityEngine.Random.Range(SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.Get(point + 1).rank+1, setRank);
                }
                return setRank;
            }
            else
            {
                // A score that is not a config key gets the first row's rank plus 100 to 999.
                return SuperConfig.ConfigDataBase<CFG_LittleGame_Rank>.All[0].rank + UnityEngine.Random.Range(100, 1000);
            }
        }
        private List<string> GetOtherPlayer(int count)
        {
            List<string> re = new List<string>();
            StringBuilder sb = new StringBuilder(); int index;
            int total = SuperConfig.ConfigDataBase<CFG_LittleGame_PlayerName>.All.Count;
            for (int i = 0; i < count; i++)
            {
                sb.Clear();
                // Each name joins name_1, name_2 and name_3, each from its own random row, so the
                // three parts usually come from different rows.
                index = UnityEngine.Random.Range(0, total);
                sb.Append(SuperConfig.ConfigDataBase<CFG_LittleGame_PlayerName>.All[index].name_1);
                index = UnityEngine.Random.Range(0, total);
                sb.Append(SuperConfig.ConfigDataBase<CFG_LittleGame_PlayerName>.All[index].name_2);
                index = UnityEngine.Random.Range(0, total);
                sb.Append(SuperConfig.ConfigDataBase<CFG_LittleGame_PlayerName>.All[index].name_3);
                re.Add(sb.ToString());
            }
            return re;
        }

        public void UpdateRank(GlobalDefine.GamePlayType playType, int point)
        {
            var phe = GetRankDetail(playType);
            if (phe!=null)
            {
                // Scores that are equal or lower are ignored, so the stored score only ever rises.
                if (phe.myPoint >= point)
                    return;
                phe.myPoint = point;
                phe.myRank = GetRankByPoint(point);
                SaveData();
            }
        }
    }
}
