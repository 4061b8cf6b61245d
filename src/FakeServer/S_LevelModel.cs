/*
 * Tracks which levels the player has passed in each zone, plus a capped big-reward point counter,
 * and persists both in the "Level" archive. Zone order comes from the CFG_RegionMap table. A new
 * save starts with the table's first entry. When AddPassLevel completes the main levels of a zone,
 * it appends the next zone in that table and sends it as an S2CPushAddZone message through
 * ServerMsgHandler. Main levels are the ids in a zone's Levels list; a level id outside that list
 * counts as a branch level. Branch unlocks are keyed by a main level's position in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FakeServer
{
    internal class S_LevelModel : SingletonInstance<S_LevelModel>
    {
        private string fileName = "Level";

        public PlayerData_Level GetData()
        {
            return PlayerData_Level.CopyData(LocalData);
        }

        public PlayerData_Level LocalData { get; private set; }

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = GameArchiveManager.GetInstance().GetJsonData<PlayerData_Level>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_Level();
                // A new save is seeded with the first configured zone; AddEmptyZone does not save,
                // so SaveData follows.
                AddEmptyZone(SuperConfig.ConfigDataBase<CFG_RegionMap>.All[0].id);
                SaveData();
            }
        }

        private void SaveData()
        {
            GameArchiveManager.GetInstance().SaveLocalData(LocalData, fileName);
        }

        /// <summary>
        /// Returns the live zone object, or null for a zone the player has not reached.
        /// </summary>
        public PlayerData_LevelZone GetLevelZone(int id)
        {
            for (int i = 0; i < LocalData.levelZones.Count; i++)
            {
                if (LocalData.levelZones[i].zoneId == id)
                {
                    return LocalData.levelZones[i];
                }
            }
            return null;
        }

        public bool IsLevelPass(int zoneId, int levelId)
        {
            PlayerData_LevelZone data = GetLevelZone(zoneId);
            return data != null && data.passLevel.Contains(levelId);
        }
        

        /// <summary>
        /// Only passed ids that appear in the config's main Levels list count, so branch levels in
        /// passLevel never complete a zone: with 10 main levels configured and 9 main plus 3 branch
        /// levels passed, 9 &lt; 10 and the result is false.
        /// </summary>
        public bool IsPassZone(int zoneId)
        {
            PlayerData_LevelZone zoneData = GetLevelZone(zoneId);
            if (zoneData == null)
            {
                return false;
            }
            var zoneSetting = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
            if (zoneSetting == null)
            {
                return false;
            }
            return GetPassMainLevelInZone(zoneId).Count >= zoneSetting.Levels.Count;
        }

        /// <summary>
        /// The index is set to one past the match, and the loop does not stop at a match. The
        /// result is -1 when the id is absent (index stays -1) or is the last entry: with ids [101,
        /// 102, 103], zone 103 gives index 3 == Count, so -1.
        /// </summary>
        public int GetNextZoneId(int zoneId)
        {
            int index = -1;
            for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count; i++)
            {
                if (SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].id == zoneId)
                {
                    index = i+1;
                }
            }
            if(index < 0 || index >= SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count)
            {
                return -1;
            }
            return SuperConfig.ConfigDataBase<CFG_RegionMap>.All[index].id;
        }

        public bool IsContainsZone(int zoneId)
        {
            for (int i = 0; i < LocalData.levelZones.Count; i++)
            {
                if (LocalData.levelZones[i].zoneId == zoneId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps passed ids that are main levels, in the order they were passed; an unreached zone
        /// gives an empty list.
        /// </summary>
        public List<int> GetPassMainLevelInZone(int zoneId)
        {
            List<int> retValue = new List<int>();
            PlayerData_LevelZone zoneData = GetLevelZone(zoneId);
            if (zoneData == null)
            {
                return retValue;
            }
            CFG_RegionMap zoneSetting = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
            for (int i = 0; i < zoneData.passLevel.Count; i++)
            {
                if (zoneSetting.Levels.Contains(zoneData.passLevel[i]))
                {
                    retValue.Add(zoneData.passLevel[i]);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns the first main level, in config order, that is not yet passed, or -1 when all
        /// are passed; the zone must already be in LocalData, because zoneData is dereferenced
        /// without a check.
        /// </summary>
        public int LastUnlockLevelInZone(int zoneId)
        {
            var zoneData = GetLevelZone(zoneId);
            var zoneSetting = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneData.zoneId);

            for (int i = 0; i < zoneSetting.Levels.Count; i++)
            {
                if (zoneData.passLevel.Contains(zoneSetting.Levels[i]) == false)
                {
                    return zoneSetting.Levels[i];
                }
            }
            return -1;
        }

        /// <summary>
        /// A configured zone treats any id outside its main Levels list as a branch level; an
        /// unknown zone gives false.
        /// </summary>
        public bool IsBranchLevel(int zoneId, int levelId)
        {
            CFG_RegionMap zone = null;
            if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
            {
                zone = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
            }
            return zone != null && zone.Levels.Contains(levelId) == false;
        }

        /// <summary>
        /// Zones are appended in table order, so the last entry is the furthest zone reached; the
        /// list must not be empty, and a new save is seeded with one zone in LoadData.
        /// </summary>
        public int GetlastZoneId()
        {
            return LocalData.levelZones[LocalData.levelZones.Count-1].zoneId;
        }

        /// <summary>
        /// ChangeBigRewardPoint clamps at the maximum, so in practice this is true when the counter
        /// equals it.
        /// </summary>
        public bool CanGetBigReward
        {
            get
            {
                return LocalData.bigRewardPoint >= ConstData.MAX_BIG_REWARD_POINT;
            }
        }

        public List<int> GetUnlockBranchByMain(int zoneId,int mainLevel)
        {
            List<int> retValue = new List<int>();

            // Branch groups unlock one step after a main level's position: a main level at
            // position 2 in Levels matches groups whose index is 3. An unknown main level gives -1
            // + 1 = 0 and matches groups with index 0.
            var index = GetMainLevelIndex(zoneId, mainLevel)+1;
            CFG_RegionMap zone = null;
            if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
            {
                zone = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
            }
            if(zone != null)
            {
                if(zone.branchLevels != null)
                {
                    for (int i = 0; i < zone.branchLevels.Count; i++)
                    {
                        // Each configured branch entry is turned into a BranchLevel; entries that
                        // yield null are skipped.
                        BranchLevel data = BranchLevel.MakeBranchData(zone.branchLevels[i]);
                        if (data != null && data.index == index)
                        {
                            retValue.AddRange(data.levelId);
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns the position of mainLevel in the zone's Levels list, or -1 when the zone is
        /// unknown or the level is not a main level.
        /// </summary>
        private int GetMainLevelIndex(int zoneId, int mainLevel)
        {
            int index = -1;
            CFG_RegionMap zone = null;
            if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
            {
                zone = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
            }
            if (zone != null)
            {
                for (int i = 0; i < zone.Levels.Count; i++)
                {
                    if (zone.Levels[i] == mainLevel)
                    {
                        index = i;
                        break;
                    }
                }
            }
           return index;
        }

        /// <summary>
        /// Returns null for zones missing from the config or already present. The caller must save,
        /// because this method only adds to LocalData.
        /// </summary>
        private PlayerData_LevelZone AddEmptyZone(int zoneId)
        {
            if (!SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
            {
                return null;
            }
            if (IsContainsZone(zoneId))
            {
                return null;
            }
            PlayerData_LevelZone zone = new PlayerData_LevelZone();
            zone.zoneId = zoneId;
            LocalData.levelZones.Add(zone);
            return zone;
        }

        /// <summary>
        /// A zone the player has not reached is created here if it is configured; ids for unknown
        /// zones are ignored.
        /// </summary>
        public void AddPassLevel(int zoneId, int levelId)
        {
            PlayerData_LevelZone zone = GetLevelZone(zoneId);
            if (zone == null)
            {
                zone = AddEmptyZone(zoneId);
            }
            if(zone == null)
            {
                return;
            }
            // A repeated pass changes nothing and does not save, so the next-zone check runs only
            // on a first pass.
            if (zone.passLevel.Contains(levelId) == false)
            {
                zone.passLevel.Add(levelId);
                //通关最后一个 加载下一章地图
                if (IsPassZone(zoneId))
                {
                    int nextZone = GetNextZoneId(zoneId);
                    if (nextZone != -1)
                    {
                        // AddEmptyZone returns null if the next zone is already present, so the
                        // push message is sent only once per zone.
                        PlayerData_LevelZone zoneData = AddEmptyZone(nextZone);
                        if (zoneData != null)
                        {
                            var diff = new S2CPushAddZone();
                            diff.zoneData = PlayerData_LevelZone.CopyData(zoneData);
                            ServerMsgHandler.GetInstance().SendMsg_PushAddZone(diff);
                        }
                    }
                }
                // One save covers both the new pass and any zone added for the next chapter.
                SaveData();
            }
        }

        public void ChangeBigRewardPoint(int value)
        {
            // The result is clamped to the range 0 to MAX_BIG_REWARD_POINT: at MAX - 2, adding 5
            // leaves MAX, and a large negative value leaves 0.
            LocalData.bigRewardPoint += value;
            if(LocalData.bigRewardPoint < 0)
            {
                LocalData.bigRewardPoint = 0;
            }
            if (LocalData.bigRewardPoint > ConstData.MAX_BIG_REWARD_POINT)
            {
                LocalData.bigRewardPoint = ConstData.MAX_BIG_REWARD_POINT;
            }
            SaveData();
        }
    }

}
