/*
 * Holds the mini-game preparation state: the selected zone, a level id and a fixed-size team of
 * marble ids, where 0 means an empty slot. On creation the zone defaults to the zone of the last
 * unlocked level. TeamDetail stays null until InitData runs, so the team queries need InitData
 * first.
 */
using UnityEngine;

using SuperConfig;
using System;

public class LittleGamePrepareModel : SingletonInstance<LittleGamePrepareModel>
{
    public override void OnInstance()
    {
        base.OnInstance();


        int lastLevelId = SingletonInstance<LevelModel>.GetInstance().LastUnlockLevelOrLast();

        CurrZoneId = SingletonInstance<LevelModel>.GetInstance().GetZoneIdByLevelId(lastLevelId);
    }

    public int CurrZoneId { get; private set; }

    public int CurrZoneLevelId { get; private set; }

    public int MaxTeamCount { get; private set; }

    public int[] TeamDetail { get; private set; }

    public Action<int,int> onSetPos;

    /// <summary>
    /// Counts the slots holding marbleId; passing 0 counts the empty slots.
    /// </summary>
    public int GetInTeamCount( int marbleId)
    {
        int amount = 0;
        for (int i = 0; i < TeamDetail.Length; i++)
        {
            if(TeamDetail[i] == marbleId)
            {
                amount++;
            }
        }

        return amount;
    }    

    /// <summary>
    /// Returns the first slot holding the id, or -1 when none does.
    /// </summary>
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
    /// A position past the end reads as 0, the same as an empty slot.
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
        for (int i = 0; i < TeamDetail.Length; i++)
        {
            if (TeamDetail[i] == 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns 0 both for the first region and for an id that is not found.
    /// </summary>
    public int GetZoneIndex(int id)
    {
        for (int i = 0; i< ConfigDataBase<CFG_RegionMap>.All.Count; i++)
        {
            if(ConfigDataBase<CFG_RegionMap>.All[i].id == id)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Each call creates a new array, which drops any team chosen before.
    /// </summary>
    public void InitData(

        int maxCount
        )
    {
        MaxTeamCount = maxCount;
        TeamDetail = new int[MaxTeamCount];
        for (int i = 0; i < TeamDetail.Length; i++)
        {
            TeamDetail[i] = 0;
        }
       
    }

    /// <summary>
    /// Out-of-range positions are ignored without an event. Clearing a slot with 0 still raises
    /// onSetPos.
    /// </summary>
    public void SetPos(int marbleId, int pos)
    {
        if( TeamDetail.Length <= pos)
        {
            return;
        }
        TeamDetail[pos] = marbleId;

        onSetPos?.Invoke(marbleId, pos);
    }

    public void SetCurrZoneId(int id)
    {
        CurrZoneId = id;
    }

    public void SetCurrLevelId(int id)
    {
        CurrZoneLevelId = id;
    }
}
