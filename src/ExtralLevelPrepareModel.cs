/*
 * Keeps the preparation screen's state: the selected zone and level, and a fixed-size array of
 * team slots where 0 marks an empty slot. The zone starts as the player's last extra-level zone.
 * Slot queries all read TeamDetail, which InitData creates, so InitData must run before them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 额外关卡准备界面相关模型
/// </summary>
public class ExtralLevelPrepareModel : SingletonInstance<ExtralLevelPrepareModel>
{
    #region Event
    public Action<int, int> onSetTeamPos;
    #endregion

    #region Instance

    public override void OnInstance()
    {
        base.OnInstance();

        // Starts on the most recently added zone, or -1 when the player has none.
        SetCurrZoneId(GetLastZoneId());
    }
    public int CurrZoneId { get; private set; }
    public int CurrZoneLevelId { get; private set; }
    public int MaxTeamCount { get; private set; }
    public int[] TeamDetail { get; private set; }

    public int GetLastZoneId()
    {
        if(SingletonInstance<ExtraLevelModel>.GetInstance().ExtraLevel.zoneData.Count == 0)
        {
            return -1;
        }
        return SingletonInstance<ExtraLevelModel>.GetInstance().ExtraLevel.zoneData[SingletonInstance<ExtraLevelModel>.GetInstance().ExtraLevel.zoneData.Count - 1].zoneId;
    }

    /// <summary>
    /// Counts every slot holding the id, so the same marble can be placed more than once.
    /// </summary>
    public int GetInTeamCount(int marbleId)
    {
        int inCount = 0;
        for(int i = 0; i < TeamDetail.Length; i++)
        {
            if(TeamDetail[i] == marbleId)
            {
                inCount += 1;
            }
        }
        return inCount;
    }

    public int GetTeamPos(int marbleId)
    {
        for (int i = 0; i < TeamDetail.Length; i++)
        {
            if (TeamDetail[i] == marbleId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Positions past the end read as 0, the empty-slot value.
    /// </summary>
    public int GetMarbleIdByPos(int pos)
    {
        if(pos >= TeamDetail.Length)
        {
            return 0;
        }
        return TeamDetail[pos];
    }

    public int GetFirstEmptyPos()
    {
        for(int i = 0; i < TeamDetail.Length; i++)
        {
            if (TeamDetail[i] == 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Index into the config's full zone list; an id not found also returns 0.
    /// </summary>
    public int GetZoneIndex(int id)
    {
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_ExtraMap>.All.Count; i++)
        {
            if(SuperConfig.ConfigDataBase<CFG_ExtraMap>.All[i].id == id)
            {
                return i;
            }
        }
        return 0;
    }

    #endregion

    #region Func

    /// <summary>
    /// Full means no slot holds 0; a zero-size team is also full.
    /// </summary>
    public bool IsTeamFull()
    {
        if(GetFirstEmptyPos() == -1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Non-empty slots in slot order; this list is what SendReliveLevel sends.
    /// </summary>
    public List<int> GetTeamMarble()
    {
        List<int> result = new List<int>();
        for(int i = 0; i < TeamDetail.Length; i++)
        {
            if(TeamDetail[i] != 0)
            {
                result.Add(TeamDetail[i]);
            }
        }
        return result;
    }

    #endregion

    public bool ReadyToReliveLevel { get { return GetTeamMarble().Count > 0; } }

    #region Set

    /// <summary>
    /// Replaces the array, discarding any earlier team.
    /// </summary>
    public void InitData(int maxCount)
    {
        MaxTeamCount = maxCount;
        TeamDetail = new int[MaxTeamCount];
        for(int i = 0; i < TeamDetail.Length; i++)
        {
            TeamDetail[i] = 0;
        }
    }

    /// <summary>
    /// Positions past the end are ignored without raising onSetTeamPos.
    /// </summary>
    public void SetPos(int marbleId, int pos)
    {
        if(TeamDetail.Length <= pos)
        {
            return;
        }

        TeamDetail[pos] = marbleId;

        //#Event
        if(onSetTeamPos != null)
        {
            onSetTeamPos(marbleId, pos);
        }
    }

    public void SetCurrZoneId(int id)
    {
        CurrZoneId = id;
    }

    public void SetCurrLevelId(int id)
    {
        CurrZoneLevelId = id;
    }

    #endregion
}
