/*
 * Holds the player's extra-level data, per zone, and looks up levels and their map positions. Each
 * zone keeps two level lists, normal and reward, each with a parallel list of position indices
 * into the zone config's postion2 array. The next-level order comes from the zone config, not the
 * player data.
 */
using FakeServer;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 额外赚钱关卡相关模型
/// </summary>
public class ExtraLevelModel : SingletonInstance<ExtraLevelModel>
{
    #region Instance

    public override void OnInstance()
    {
        base.OnInstance();

        ExtraLevel = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.extralLevel;
    }

    public PlayerData_ExtraLevel ExtraLevel { get; private set; }

    #endregion

    #region Get

    /// <summary>
    /// Normal levels first, then reward levels; an unknown zone gives an empty list.
    /// </summary>
    public List<int> GetTotalLevel(int zoneId)
    {
        var result = new List<int>();

        var zone = GetZone(zoneId);
        if (zone != null)
        {
            result.AddRange(zone.extraLevels);
            result.AddRange(zone.extraRewardLevels);
        }

        return result;
    }

    public PlayerData_ExtraLevel_Zone GetZone(int zoneId)
    {
        for(int i = 0; i < ExtraLevel.zoneData.Count; i++)
        {
            if(ExtraLevel.zoneData[i].zoneId == zoneId)
            {
                return ExtraLevel.zoneData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks in the normal levels first and falls back to the reward levels, using the same index
    /// into the matching position list; an unknown zone gives Vector2.zero.
    /// </summary>
    public Vector2 GetLevelPos(int zoneId, int levelId)
    {
        var pos = Vector2.zero;

        var zone = GetZone(zoneId);
        var zoneConfig = SuperConfig.ConfigDataBase<CFG_ExtraMap>.Get(zoneId);
        if (zone != null)
        {
            int index = zone.extraLevels.IndexOf(levelId);
            if (index != -1)
            {
                pos = zoneConfig.postion2[zone.extraLevelsPos[index]];
            }
            else
            {
                index = zone.extraRewardLevels.IndexOf(levelId);
                pos = zoneConfig.postion2[zone.extraRewardLevelsPos[index]];
            }
        }
        return pos;
    }

    /// <summary>
    /// With config Levels [5, 8, 12], level 8 gives 12, while level 12 or an id not in the list
    /// gives -1.
    /// </summary>
    public int GetNextLevelInZone(int zoneId, int levelId)
    {
        var zoneConfig = SuperConfig.ConfigDataBase<CFG_ExtraMap>.Get(zoneId);

        int findId = -1;
        for(int i = 0; i < zoneConfig.Levels.Count; i++)
        {
            if(zoneConfig.Levels[i] == levelId)
            {
                findId = i + 1;
                break;
            }
        }
        if(findId < 0 || findId >= zoneConfig.Levels.Count)
        {
            return -1;
        }
        return zoneConfig.Levels[findId];

    }

    #endregion

    #region Set

    public void SetData(PlayerData_ExtraLevel data)
    {
        ExtraLevel = data;
    }

    #endregion
}
