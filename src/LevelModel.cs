/*
 * Answers level-progress questions by matching the player's zone records against the CFG_RegionMap
 * config. Each record in Level.levelZones holds a zoneId and its passLevel list. Each config
 * region has an ordered list of main Levels and branchLevels strings that attach groups of extra
 * levels to a main level's index. Main levels open in order: the first main level not yet passed
 * is the playable one. A branch level opens when its main level does. Level is the PlayerData
 * object fetched in OnInstance, so AddPassLevel, AddLevelZone and UpdateBigRewardPoint change the
 * player data itself.
 */
using ClienPlayerData;
using System.Collections.Generic;

public class LevelModel : SingletonInstance<LevelModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        Level = PlayerDataModel.GetInstance().PlayerData.levelDetail;
    }

    public PlayerData_Level Level { get; private set; }

    /// <summary>
    /// The final main level of the last config region, used as a fallback once every main level in
    /// the newest zone is passed.
    /// </summary>
    public int LastLevel => SuperConfig.ConfigDataBase<CFG_RegionMap>.Last.Levels[SuperConfig.ConfigDataBase<CFG_RegionMap>.Last.Levels.Count - 1];

    /// <summary>
    /// Linear search by zoneId. It returns null when the zone has no record, which in this class
    /// means it is not unlocked.
    /// </summary>
    public PlayerData_LevelZone GetLevelZone(int id)
    {
        for(int i = 0; i < Level.levelZones.Count; i++)
        {
            if(Level.levelZones[i].zoneId == id)
            {
                return Level.levelZones[i];
            }
        }
        return null;
    }

    public bool IsLevelPass(int levelId)
    {
        // The zone is found from main Levels only, and GetZoneIdByLevelId falls back to the first
        // region, so a branch or unknown id is checked against that region.
        int zoneId = GetZoneIdByLevelId(levelId);
        PlayerData_LevelZone zone = GetLevelZone(zoneId);
        return zone != null && zone.passLevel.Contains(levelId);
    }

    public bool IsLevelPass(int zoneId, int levelId)
    {
        PlayerData_LevelZone zone = GetLevelZone(zoneId);
        return zone != null && zone.passLevel.Contains(levelId);
    }

    public bool IsZoneUnlock(int zoneId)
    {
        for (int i = 0; i < Level.levelZones.Count; i++)
        {
            if (Level.levelZones[i].zoneId == zoneId)
            {
                return true;
            }
        }
        return false;
    }

    public int LastUnlockLevelOrLast()
    {
        // LastUnlockLevelInAllZone gives -1 when the newest zone is fully passed; that case is
        // reported as LastLevel.
        int lastUnlock = LastUnlockLevelInAllZone();
        if(lastUnlock == -1)
        {
            lastUnlock = LastLevel;
        }
        return lastUnlock;
    }

    public int LastUnlockLevelInZone(int zoneId)
    {
        // Expects zoneId to have a record; the zone is used without a null check. Example: Levels
        // [101,102,103] with passLevel [101] returns 102.
        PlayerData_LevelZone zone = GetLevelZone(zoneId);
        CFG_RegionMap regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zone.zoneId);
        for(int i = 0; i < regionData.Levels.Count; i++)
        {
            if(!zone.passLevel.Contains(regionData.Levels[i]))
            {
                return regionData.Levels[i];
            }
        }
        // 说明已经全部完成
        return -1;
    }

    public int LastUnlockLevelInAllZone()
    {
        // Treats the last record as the newest zone. AddLevelZone keeps positions for replaced
        // zones and appends new ones, so this is the most recently added zoneId. It needs at least
        // one record.
        return LastUnlockLevelInZone(Level.levelZones[Level.levelZones.Count - 1].zoneId);
    }

    public int GetZoneIdByLevelId(int levelId)
    {
        // Only main Levels are searched, so a branch level id never matches and takes the fallback
        // below.
        for(int i = 0; i < SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count; i++)
        {
            if(SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].Levels.Contains(levelId))
            {
                return SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].id;
            }
        }
        return SuperConfig.ConfigDataBase<CFG_RegionMap>.All[0].id;
    }

    public bool IsLevelUnlock(int zoneId, int levelId)
    {
        if (IsZoneUnlock(zoneId))
        {
            // Whether a level counts as a branch depends only on the config (see IsBranchLevel),
            // not on player data.
            if(IsBranchLevel(zoneId, levelId))
            {
                // 如果是小关，那么需要去查对应的主关卡是否解锁
                return IsBranchLevelUnlock(zoneId, levelId);
            }
            else
            {
                return IsMainLevelUnlock(zoneId, levelId);
            }
        }
        return false;
    }

    private bool IsMainLevelUnlock(int zoneId, int levelId)
    {
        // The frontier main level, the first one not passed, is playable even though passLevel
        // does not hold it yet.
        if(levelId == LastUnlockLevelInZone(zoneId))
        {
            return true;
        }

        PlayerData_LevelZone zone = GetLevelZone(zoneId);
        for (int i = 0; i < zone.passLevel.Count; i++)
        {
            if(zone.passLevel.Contains(levelId))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsBranchLevelUnlock(int zoneId, int levelId)
    {
        // 先找当前小关下的主关卡
        int mainLevelId = GetMainLevelByBranch(zoneId, levelId);
        // The branch group's main level decides; it is found through the group's index into the
        // main Levels list.
        return IsMainLevelUnlock(zoneId, mainLevelId);
    }

    public bool IsPassZone(int zoneId)
    {
        if(GetLevelZone(zoneId) == null)
        {
            return false;
        }
        CFG_RegionMap regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
        if(regionData == null)
        {
            return false;
        }
        // GetPassMainLevelInZone drops branch ids, so passed branch levels never count toward
        // finishing a zone.
        return GetPassMainLevelInZone(zoneId).Count >= regionData.Levels.Count;
    }

    public bool IsLastLevelOfZone(int zoneId, int levelId)
    {
        if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
        {
            CFG_RegionMap map = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
            // Only the final entry of the main Levels list counts; branch levels never match.
            if (levelId == map.Levels[map.Levels.Count - 1])
            {
                return true;
            }
        }

        return false;
    }

    public int GetNextLevelInZone(int zoneId, int levelId)
    {
        CFG_RegionMap regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
        int currIndex = -1;
        for (int i = 0; i < regionData.Levels.Count; i++)
        {
            if (regionData.Levels[i] == levelId)
            {
                // currIndex is set to the position after the match. Example: Levels [101,102,103]
                // and 103 give 3, which is out of range, so -1 is returned.
                currIndex = i + 1;
                break;
            }
        }
        if (currIndex < 0 || currIndex >= regionData.Levels.Count)
        {
            return -1;
        }
        return regionData.Levels[currIndex];
    }

    public int GetNextZone(int zoneId)
    {
        int currIndex = -1;
        // There is no break here, so if an id occurred twice in All the later match would decide.
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count; i++)
        {
            if (SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].id == zoneId)
            {
                currIndex = i + 1;
            }
        }

        // Returns -1 for the last region in config order and for an id not in the config.
        if (currIndex < 0 || currIndex >= SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count)
        {
            return -1;
        }
        return SuperConfig.ConfigDataBase<CFG_RegionMap>.All[currIndex].id;
    }

    public bool IsContainsZone(int zoneId)
    {
        for(int i = 0; i < Level.levelZones.Count; i++)
        {
            if(Level.levelZones[i].zoneId == zoneId)
            {
                return true; 
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the position of a main level in its region, or -1 when the zone or the level is not
    /// in the config. BranchLevel.index is compared against this value.
    /// </summary>
    public int GetLevelIndex(int zoneId, int levelId)
    {
        int index = -1;
        CFG_RegionMap regionData = null;
        if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
        {
            regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
        }

        if (regionData != null)
        {
            for (int i = 0; i < regionData.Levels.Count; i++)
            {
                if (regionData.Levels[i] == levelId)
                {
                    index = i;
                    break;
                }
            }
        }
        return index;
    }

    //指定关卡下的所有小关
    public List<BranchLevel> GetZoneTotalBranchLevels(int zoneId)
    {
        // The strings are parsed again on every call. Entries that MakeBranchData cannot parse are
        // left out.
        List<BranchLevel> result = new List<BranchLevel>();
        CFG_RegionMap regionData = null;
        if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
        {
            regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
        }
        if (regionData != null && regionData.branchLevels != null)
        {
            for (int i = 0; i < regionData.branchLevels.Count; i++)
            {
                BranchLevel value = BranchLevel.MakeBranchData(regionData.branchLevels[i]);
                if (value != null)
                {
                    result.Add(value);
                }
            }
        }
        return result;
    }

    public BranchLevel GetBranchLevelsByLevelId(int zoneId, int levelId)
    {
        BranchLevel result = null;
        List<BranchLevel> totalBranchLevels = GetZoneTotalBranchLevels(zoneId);
        // A branch level id or unknown id gives -1 here, which no normally parsed group index
        // matches, so the result is null.
        int levelIndex = GetLevelIndex(zoneId, levelId);
        for (int i = 0; i < totalBranchLevels.Count; i++)
        {
            if (totalBranchLevels[i].index == levelIndex)
            {
                result = totalBranchLevels[i];
                break;
            }
        }
        return result;
    }

    public List<int> GetTotalLevel(int zoneId)
    {
        List<int> result = new List<int>();
        CFG_RegionMap regionData = null;
        if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
        {
            regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
        }
        if (regionData != null)
        {
            List<BranchLevel> allBranchLevels = GetZoneTotalBranchLevels(zoneId);
            // Each main level is followed by the branch groups attached to its index. Example:
            // Levels [101,102] with branch "0_201,202" gives [101,201,202,102].
            for (int i = 0; i < regionData.Levels.Count; i++)
            {
                result.Add(regionData.Levels[i]);
                for (int j = 0; j < allBranchLevels.Count; j++)
                {
                    if (allBranchLevels[j].index == i)
                    {
                        result.AddRange(allBranchLevels[j].levelId);
                    }
                }
            }
        }
        return result;
    }

    //是否为小关
    public bool IsBranchLevel(int zoneId, int levelId)
    {
        CFG_RegionMap zoneData = null;
        if (SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(zoneId))
        {
            zoneData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
        }
        // Any id outside the main Levels list counts as a branch, even if no branch group lists
        // it. An unknown zone gives false.
        return zoneData != null && !zoneData.Levels.Contains(levelId);
    }

    //按照主关卡进度，返回当前显示的全部关卡
    public List<int> GetShowLevel(int zoneId)
    {
        List<int> allLevels = new List<int>();
        // The result lists main levels first and branch levels after them, not interleaved. The
        // config for zoneId must exist.
        CFG_RegionMap regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);

        //通关过的所有主关卡
        for (int i = 0; i < regionData.Levels.Count; i++)
        {
            if (IsLevelPass(zoneId, regionData.Levels[i]))
            {
                allLevels.Add(regionData.Levels[i]);
            }
        }

        //未通关过的第一个
        int firstUnlockLevel = LastUnlockLevelInZone(zoneId);
        if(firstUnlockLevel != -1)
        {
            allLevels.Add(firstUnlockLevel);
        }

        List<BranchLevel> branchLevelList = GetZoneTotalBranchLevels(zoneId);

        // When the zone is fully passed, index is Levels.Count, so every branch group is shown.
        // Otherwise groups up to and including the frontier's index are shown. Example: Levels
        // [101,102,103], only 101 passed, frontier 102 at index 1, so groups with index 0 and 1
        // are added.
        int index = firstUnlockLevel == -1 ? regionData.Levels.Count : GetLevelIndex(zoneId, firstUnlockLevel);
        for (int i = 0; i < branchLevelList.Count; i++)
        {
            if (branchLevelList[i].index <= index)
            {
                for (int j = 0; j < branchLevelList[i].levelId.Count; j++)
                {
                    allLevels.Add(branchLevelList[i].levelId[j]);
                }
            }
        }

        return allLevels;
    }

    //获取小关，对应的主关卡
    public int GetMainLevelByBranch(int zoneId, int levelId)
    {
        List<BranchLevel> allBranchLevels = GetZoneTotalBranchLevels(zoneId);
        for(int i = 0; i < allBranchLevels.Count; i++)
        {
            if(allBranchLevels[i].levelId.Contains(levelId))
            {
                // The group's index points into the main Levels list. Example: group "1_202" maps
                // 202 to Levels[1].
                return SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId).Levels[allBranchLevels[i].index];
            }
        }
        return -1;
    }

    /// <summary>
    /// Keeps the order of passLevel and keeps only ids that are main levels of the zone. An
    /// unrecorded zone gives an empty list.
    /// </summary>
    public List<int> GetPassMainLevelInZone(int zoneId)
    {
        List<int> allLevels = new List<int>();
        PlayerData_LevelZone zone = GetLevelZone(zoneId);
        if(zone == null)
        {
            return allLevels;
        }
        CFG_RegionMap regionData = SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(zoneId);
        for (int i = 0; i<zone.passLevel.Count;i++)
        {
            if(regionData.Levels.Contains(zone.passLevel[i]))
            {
                allLevels.Add(zone.passLevel[i]);
            }
        }
        return allLevels;
    }

    public int GetlastZoneId()
    {
        // Same newest-zone rule as LastUnlockLevelInAllZone; it needs at least one record.
        return Level.levelZones[Level.levelZones.Count - 1].zoneId;
    }
    #region 通关奖励

    /// <summary>
    /// True once the stored points reach the cap; UpdateBigRewardPoint never stores more than the
    /// cap.
    /// </summary>
    public bool CanGetBigReward => Level.bigRewardPoint >= ConstData.MAX_BIG_REWARD_POINT;

    #endregion

    public void AddPassLevel(int zoneId, int levelId)
    {
        // An unrecorded zone is ignored. A level already passed is not added twice and does not
        // trigger the lock-module refresh.
        PlayerData_LevelZone zone = GetLevelZone(zoneId);
        if (zone == null)
        {
            return;
        }
        if (!zone.passLevel.Contains(levelId))
        {
            zone.passLevel.Add(levelId);

            LockModuleModel.GetInstance().UpdateLockModule();
        }
    }

    public void AddLevelZone(PlayerData_LevelZone data)
    {
        bool isFind = false;
        for(int i = 0; i < Level.levelZones.Count; i++)
        {
            // A zone already recorded is replaced in place, which keeps its position. Only a new
            // zone is appended, so the order of the last entry holds.
            if(Level.levelZones[i].zoneId == data.zoneId)
            {
                Level.levelZones[i] = data;
                isFind = true;
                break;
            }
        }

        if(!isFind)
        {
            Level.levelZones.Add(data);
        }
    }

    public void UpdateBigRewardPoint(int value)
    {
        Level.bigRewardPoint = value;

        // Clamps into the range 0 to MAX_BIG_REWARD_POINT. Example: -3 is stored as 0, and MAX + 5
        // is stored as MAX.
        if(Level.bigRewardPoint < 0)
        {
            Level.bigRewardPoint = 0;
        }
        if(Level.bigRewardPoint > ConstData.MAX_BIG_REWARD_POINT)
        {
            Level.bigRewardPoint = ConstData.MAX_BIG_REWARD_POINT;
        }
    }
}

//小关卡
public class BranchLevel
{
    /// <summary>
    /// Position in the region's main Levels list that this group hangs off.
    /// </summary>
    public int index;
    public List<int> levelId = new List<int>();
    public static BranchLevel MakeBranchData(string content)
    {
        BranchLevel result = new BranchLevel();
        try
        {
            // Expected form is "index_id,id,..". Example: "2_301,302" gives index 2 and levelId
            // [301,302]. A missing '_' part, a number that fails to parse or a null content makes
            // this return null.
            string[] splitStr = content.Split('_');
            result.index = int.Parse(splitStr[0]);
            string[] levelList = splitStr[1].Split(',');
            for (int i = 0; i < levelList.Length; i++)
            {
                result.levelId.Add(int.Parse(levelList[i]));
            }
        }
        catch
        {
            return null;
        }
        return result;
    }
}
