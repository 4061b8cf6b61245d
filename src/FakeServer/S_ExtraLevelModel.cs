/*
 * Holds the player's extra-level state for each zone, loading it from the "ExtraLevel" JSON
 * archive when the singleton is created and writing the whole record back after every change. A
 * zone enters through AddZone, which accepts only ids found in the CFG_ExtraMap table and seeds
 * one extra level right away. AddLevel and AddRewardLevel then draw random unused level ids and
 * random free map positions from that zone's config. PassLevel and PassRewardLevel remove a level
 * id together with the position entry at the same list index. Callers get a copy through GetData,
 * while GetZone returns the live zone object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FakeServer
{
    public class S_ExtraLevelModel : SingletonInstance<S_ExtraLevelModel>
    {
        /// <summary>
        /// Archive key used by both LoadData and SaveData; both must use the same key so a save is
        /// found again on the next load.
        /// </summary>
        private string fileName = "ExtraLevel";

        /// <summary>
        /// Mutated in place by every method below; the private setter means only LoadData replaces
        /// the whole object.
        /// </summary>
        public PlayerData_ExtraLevel LocalData { get; private set; }

        /// <summary>
        /// Loading happens here, so LocalData is non-null for every other member once the singleton
        /// exists.
        /// </summary>
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = GameArchiveManager.GetInstance().GetJsonData<PlayerData_ExtraLevel>(fileName);
            // A null result means nothing has been saved yet, so a fresh record is stamped with
            // the current app time and saved at once, and the next load finds it.
            if (LocalData == null)
            {
                LocalData = new PlayerData_ExtraLevel();
                LocalData.checkTime = AppTimeModel.GetInstance().CurrTime;
                SaveData();
            }
        }

        private void SaveData()
        {
            GameArchiveManager.GetInstance().SaveLocalData(LocalData, fileName);
        }

        public PlayerData_ExtraLevel GetData()
        {
            // Callers get a copy, so changes they make never reach the saved record.
            return PlayerData_ExtraLevel.CopyData(LocalData);
        }

        /// <summary>
        /// Linear search that returns the first zone with this id, or null when the zone has not
        /// been added; the result is the live object, and changes to it are saved only when a
        /// method here calls SaveData.
        /// </summary>
        public PlayerData_ExtraLevel_Zone GetZone(int zoneId)
        {
            for (int i = 0; i < LocalData.zoneData.Count; i++)
            {
                if (LocalData.zoneData[i].zoneId == zoneId)
                {
                    return LocalData.zoneData[i];
                }
            }
            return null;
        }

        public void SetCheckTime(DateTime time)
        {
            LocalData.checkTime = time;
            SaveData();
        }

        public void AddZone(int zoneId)
        {
            // Duplicate zone ids and ids missing from the config table are both ignored without
            // saving.
            if (GetZone(zoneId) != null)
            {
                return;
            }
            if (SuperConfig.ConfigDataBase<CFG_ExtraMap>.Contains(zoneId) == false)
            {
                return;
            }
            PlayerData_ExtraLevel_Zone data = new PlayerData_ExtraLevel_Zone();
            data.zoneId = zoneId;
            LocalData.zoneData.Add(data);
            // AddLevel saves on its own as well, so after this call the record is saved twice.
            AddLevel(zoneId, 1);
            SaveData();
        }

        public void AddLevel(int zoneId, int count)
        {
            PlayerData_ExtraLevel_Zone zone = GetZone(zoneId);
            if (zone == null)
            {
                return;
            }
            // Requests are trimmed to the cap: say the cap is 5, with 3 levels held and count 4;
            // count becomes 2.
            if (zone.extraLevels.Count >= ConstData.MAX_EXTRA_LEVEL_COUNT)
            {
                return;
            }
            if (zone.extraLevels.Count + count > ConstData.MAX_EXTRA_LEVEL_COUNT)
            {
                count = ConstData.MAX_EXTRA_LEVEL_COUNT - zone.extraLevels.Count;
            }
            CFG_ExtraMap setting = SuperConfig.ConfigDataBase<CFG_ExtraMap>.Get(zoneId);
            // Candidates are the config's levels this zone does not hold yet, so no level id is
            // held twice.
            List<int> canGetLevels = new List<int>();
            for (int i = 0; i < setting.Levels.Count; i++)
            {
                if (zone.extraLevels.Contains(setting.Levels[i]) == false)
                {
                    canGetLevels.Add(setting.Levels[i]);
                }
            }
            for (int i = 0; i < count; i++)
            {
                if (canGetLevels.Count == 0)
                {
                    // When candidates run out, count is cut to the number of levels actually
                    // added, so the position loop below places no more positions than new levels.
                    count = i;
                    break;
                }
                int id = canGetLevels[UnityEngine.Random.Range(0, canGetLevels.Count)];
                zone.extraLevels.Add(id);
                canGetLevels.Remove(id);
            }
            // A slot is free only if its index is used by neither normal nor reward levels, so
            // both kinds share one pool of map positions.
            List<Vector2> canGetPos = new List<Vector2>();
            for (int i = 0; i < setting.postion2.Count; i++)
            {
                if (zone.extraLevelsPos.Contains(i) == false && zone.extraRewardLevelsPos.Contains(i) == false)
                {
                    canGetPos.Add(setting.postion2[i]);
                }
            }
            for (int i = 0; i < count; i++)
            {
                if (canGetPos.Count == 0)
                {
                    break;
                }
                var pos = canGetPos[UnityEngine.Random.Range(0, canGetPos.Count)];
                // Positions are stored as indices into setting.postion2, found again with IndexOf
                // by Vector2 value equality.
                zone.extraLevelsPos.Add(setting.postion2.IndexOf(pos));
                canGetPos.Remove(pos);
            }
            SaveData();
        }

        public void PassLevel(int zoneId, int levelId)
        {
            PlayerData_ExtraLevel_Zone zone = GetZone(zoneId);
            if (zone == null)
            {
                return;
            }
            if (zone.extraLevels.Contains(levelId) == false)
            {
                return;
            }
            // The index is read before removal so that the position stored at the same slot can be
            // dropped with it; the Count check keeps RemoveAt in range when fewer positions than
            // levels were stored, as happens when AddLevel ran out of free positions.
            var index = zone.extraLevels.IndexOf(levelId);
            zone.extraLevels.Remove(levelId);
            if (zone.extraLevelsPos.Count > index)
            {
                zone.extraLevelsPos.RemoveAt(index);
            }
            zone.passCount++;
            SaveData();
        }

        public void AddRewardLevel(int zoneId)
        {
            PlayerData_ExtraLevel_Zone zone = GetZone(zoneId);
            if (zone == null)
            {
                return;
            }
            // Adds at most one reward level per call, and none once the reward cap is reached.
            if (zone.extraRewardLevels.Count >= ConstData.MAX_EXTRA_REWARD_LEVEL_COUNT)
            {
                return;
            }
            CFG_ExtraMap setting = SuperConfig.ConfigDataBase<CFG_ExtraMap>.Get(zoneId);
            if (setting.branchLevels == null || setting.branchLevels.Count == 0)
            {
                return;
            }
            List<int> canGetLevels = new List<int>();
            for (int i = 0; i < setting.branchLevels.Count; i++)
            {
                if (zone.extraRewardLevels.Contains(setting.branchLevels[i]) == false)
                {
                    canGetLevels.Add(setting.branchLevels[i]);
                }
            }
            // Nothing changes and nothing is saved unless there is both an unused branch level and
            // a free position.
            if (canGetLevels.Count == 0)
            {
                return;
            }
            List<Vector2> canGetPos = new List<Vector2>();
            for (int i = 0; i < setting.postion2.Count; i++)
            {
                if (zone.extraLevelsPos.Contains(i) == false && zone.extraRewardLevelsPos.Contains(i) == false)
                {
                    canGetPos.Add(setting.postion2[i]);
                }
            }
            if (canGetPos.Count == 0)
            {
                return;
            }
            int id = canGetLevels[UnityEngine.Random.Range(0, canGetLevels.Count)];
            zone.extraRewardLevels.Add(id);
            var pos = canGetPos[UnityEngine.Random.Range(0, canGetPos.Count)];
            zone.extraRewardLevelsPos.Add(setting.postion2.IndexOf(pos));
            SaveData();
        }

        public void PassRewardLevel(int zoneId, int levelId)
        {
            PlayerData_ExtraLevel_Zone zone = GetZone(zoneId);
            if (zone == null)
            {
                return;
            }
            if (zone.extraRewardLevels.Contains(levelId) == false)
            {
                return;
            }
            // Same removal as PassLevel, applied to the reward lists; passCount is left unchanged.
            var index = zone.extraRewardLevels.IndexOf(levelId);
            zone.extraRewardLevels.Remove(levelId);
            if (zone.extraRewardLevelsPos.Count > index)
            {
                zone.extraRewardLevelsPos.RemoveAt(index);
            }
            SaveData();
        }
    }

}
