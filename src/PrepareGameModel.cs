/*
 * Stores the chosen zone and level and the team slots for the preparation screen. The zone starts
 * at the zone of the level that LevelModel reports as last unlocked or last. TeamDetail holds one
 * marble id per slot, with 0 meaning empty. InitData must run before any slot query because it
 * creates that array. SetPos raises onSetTeamPos for each write.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrepareGameModel : SingletonInstance<PrepareGameModel> {
    public Action<int, int> onSetTeamPos;

    public override void OnInstance() {
        base.OnInstance();
        int level = SingletonInstance<LevelModel>.GetInstance().LastUnlockLevelOrLast();
        CurrZoneId = SingletonInstance<LevelModel>.GetInstance().GetZoneIdByLevelId(level);
    }

    //------------------------
    public int CurrZoneId {
        get;
        private set;
    }

    public int CurrZoneLevelId {
        get;
        private set;
    }

    public int MaxTeamCount {
        get;
        private set;
    }

    public int[] TeamDetail {
        get;
        private set;
    }

    /// <summary>
    /// The same id may sit in several slots, so every match is counted; passing 0 counts the empty
    /// slots.
    /// </summary>
    public int GetInTeamCount(int marbleId) {
        int count = 0;

        for (int i = 0; i < TeamDetail.Length; i++) {
            if (TeamDetail[i] == marbleId)
                count++;
        }

        return count;
    }

    public int GetTeamPos(int marbleId) {
        for (int i = 0; i < TeamDetail.Length; i++) {
            if (TeamDetail[i] == marbleId)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Positions past the end read as empty (0).
    /// </summary>
    public int GetMarbleIdByPos(int pos) {
        if (pos >= TeamDetail.Length)
            return 0;

        return TeamDetail[pos];
    }

    public int GetFirstEmptyPos() {
        for (int i = 0; i < TeamDetail.Length; i++) {
            if (TeamDetail[i] == 0)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Gives the id's index in the CFG_RegionMap list. An unknown id also yields 0, the same result
    /// as the first zone.
    /// </summary>
    public int GetZoneIndex(int id) {
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count; i++) {
            if (SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].id == id)
                return i;
        }

        return 0;
    }

    public bool IsTeamFull() {
        return GetFirstEmptyPos() == -1;
    }

    public List<int> GetTeamMarble() {
        List<int> list = new List<int>();
        for (int i = 0; i < TeamDetail.Length; i++) {
            if (TeamDetail[i] != 0)
                list.Add(TeamDetail[i]);
        }

        return list;
    }

    public bool ReadyToReliveLevel {
        get => GetTeamMarble().Count > 0;
    }

    //--------------------------------------

    public void InitData(int maxCount) {
        MaxTeamCount = maxCount;
        TeamDetail = new int[MaxTeamCount];
        // A new int array already holds zeros, so every slot starts empty.
        for (int i = 0; i < TeamDetail.Length; i++) {
            TeamDetail[i] = 0;
        }
    }

    /// <summary>
    /// Writes past the end are ignored and raise no event.
    /// </summary>
    public void SetPos(int marbleId, int pos) {
        if (TeamDetail.Length <= pos)
            return;

        TeamDetail[pos] = marbleId;
        if (onSetTeamPos != null)
            onSetTeamPos(marbleId, pos);
    }

    public void SetCurrZoneId(int id) {
        CurrZoneId = id;
    }

    public void SetCurrLevelId(int id) {
        CurrZoneLevelId = id;
    }
}
