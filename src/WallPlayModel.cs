/*
 * Holds the state of one wall-play round in a shared singleton: the level components, per-player
 * info, level index, game state, score and which of the self player's marbles is in control.
 * InitData builds fresh components for the given players and picks the starting score. Other code
 * then drives the round through the Change and Set methods, each of which updates a value and
 * raises its callback. SelfPlayer and CurrPlayerMarble read the first player entry, so InitData
 * must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WallPlayModel : SingletonInstance<WallPlayModel>
{
    //运行规则数据
    public PlayComponent_LevelBase componentLevelBase;
    //运行状态数据
    public PlayComponent_LevelUnit componentLevelUnit;
    public List<PlayComponent_PlayerInfo> componentPlayerInfo;
    public PlayComponent_LevelInfo componentLevelInfo;
    #region 数据
    public int CurrLevelIndex { get; private set; }
    public Action onPlayerCtrlState;
    public enum WallPlayGameState
    {
        PrePlay = 0,
        PlayerCtrl = 1,
        WaitResult = 2,
        GameOver = 3
    }

    public WallPlayGameState CurrGameState { get; private set; }

    public int CurrPoint { get; private set; }
    public Action<int> onChangePoint;

    public int OriginPoint { get; private set; }

    public int CurrPlayerMarbleIndex { get; private set; }

    /// <summary>
    /// Indexes the self player's marbles with CurrPlayerMarbleIndex, which must be below that
    /// list's count.
    /// </summary>
    public MarbleInfo CurrPlayerMarble
    {
        get
        {
            return SelfPlayer.TotalMarbles[CurrPlayerMarbleIndex];
        }
    }

    public Action<int> onSetCurrPlayerMarbleIndex;

    public bool IsWin { get; private set; }

    /// <summary>
    /// Unit, player and level-info components are rebuilt on every call, but componentLevelBase is
    /// rebuilt only for a level play and otherwise keeps its previous value.
    /// </summary>
    public void InitData(int regionLevelId, List<GamePlay_PlayerInfo> player)
    {
        OriginPoint = 0;
        // Outside level play the base score comes from the wall detail's para01; in level play it
        // stays 0.
        if (!SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            PlayerData_LittleGameDetail wallDetail = SingletonInstance<LittleGameModel>.GetInstance().GetPlayTypeDetail(GamePlayType.Wall);
            if(wallDetail != null)
            {
                OriginPoint = wallDetail.para01;
            }
        }
        int defaultPoint = OriginPoint;
        if (!SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            // The flag is cleared here so the carried-over score is used for only one init.
            if (SingletonInstance<GamePlayCenter>.GetInstance().isWallPlayNextLevel)
            {
                SingletonInstance<GamePlayCenter>.GetInstance().isWallPlayNextLevel = false;
                defaultPoint = CurrPoint;
            }
            // Checked after the next-level case, so when both flags are set, replay wins and the
            // score resets to OriginPoint.
            if (SingletonInstance<GamePlayCenter>.GetInstance().isWallReplay)
            {
                defaultPoint = OriginPoint;
            }
        }
        else
        {
            componentLevelBase = new PlayComponent_LevelBase(regionLevelId);
        }

        componentLevelUnit = new PlayComponent_LevelUnit();
        componentPlayerInfo = new List<PlayComponent_PlayerInfo>();
        for (int i = 0; i< player.Count; i++)
        {
            componentPlayerInfo.Add(new PlayComponent_PlayerInfo(player[i]));
        }
        componentLevelInfo = new PlayComponent_LevelInfo(player.Count);

        ChangeLevelIndex(regionLevelId);
        // Assigned directly, so onChangePoint is not raised for the starting score, while
        // ChangeLevelIndex above does raise its callback.
        CurrPoint = defaultPoint;
        CurrPlayerMarbleIndex = 0;

        CurrGameState = WallPlayGameState.PrePlay;
        IsWin = false;
    }

    public bool IsPlayerCtrlStage
    {
        get
        {
            return CurrGameState == WallPlayGameState.PlayerCtrl;
        }
    }


    public bool IsGamePlayStage
    {
        get
        {
            return CurrGameState != WallPlayGameState.PrePlay && CurrGameState != WallPlayGameState.GameOver;
        }
    }

    public event Action<WallPlayGameState> onChangeGameState;
    /// <summary>
    /// GameOver is final unless force is true, and setting the current state again does nothing.
    /// OnGameStateEnter runs before the event, so onPlayerCtrlState fires before onChangeGameState
    /// subscribers see PlayerCtrl.
    /// </summary>
    public void ChangeGameState(WallPlayGameState tar, bool force = false)
    {
        if (!force)
        {
            if (CurrGameState == WallPlayGameState.GameOver)
            {
                return;
            }
        }

        if (CurrGameState == tar)
            return;

        CurrGameState = tar;

        OnGameStateEnter(CurrGameState);

        onChangeGameState?.Invoke(CurrGameState);

    }

    private void OnGameStateEnter(WallPlayGameState state)
    {
        if(state == WallPlayGameState.PlayerCtrl)
        {
            if(onPlayerCtrlState != null)
            {
                onPlayerCtrlState();
            }
        }
    }

    /// <summary>
    /// Adds a signed delta and clamps at zero, e.g. 5 plus -8 gives 0, not -3, and the clamped
    /// total is passed to the callback.
    /// </summary>
    public void ChangePoint(int value)
    {
        CurrPoint += value;
        if(CurrPoint < 0)
        {
            CurrPoint = 0;
        }
        if(onChangePoint != null)
        {
            onChangePoint(CurrPoint);
        }
    }

    /// <summary>
    /// Negative values are stored as 0 before the callback is raised.
    /// </summary>
    public void SetCurrPlayerMarbleIndex(int value)
    {
        CurrPlayerMarbleIndex = value;
        if(CurrPlayerMarbleIndex < 0)
        {
            CurrPlayerMarbleIndex = 0;
        }
        if(onSetCurrPlayerMarbleIndex != null)
        {
            onSetCurrPlayerMarbleIndex(CurrPlayerMarbleIndex);
        }
    }

    /// <summary>
    /// Always the first entry, so at least one player must have been passed to InitData.
    /// </summary>
    public PlayComponent_PlayerInfo SelfPlayer
    {
        get
        {
            return componentPlayerInfo[0];
        }
    }


    /// <summary>
    /// Returns null when the index is out of range, instead of throwing.
    /// </summary>
    public PlayComponent_PlayerInfo GetPlayerByIndex(int index)
    {
        if(index >= 0 && index < componentPlayerInfo.Count)
        {
            return componentPlayerInfo[index];
        }
        return null;
    }

    public bool IsSelfPlayerById(int playerId)
    {
        return playerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId;
    }

    /// <summary>
    /// Linear search that returns the first entry with that id, or null if none matches.
    /// </summary>
    public PlayComponent_PlayerInfo GetPlayerById(int id)
    {
        for(int i = 0; i < componentPlayerInfo.Count; i++)
        {
            if(componentPlayerInfo[i].PlayerId == id)
            {
                return componentPlayerInfo[i];
            }
        }
        return null;
    }

    public void SetIsWin(bool value)
    {
        IsWin = value;
    }

    public Action<int> onChangeLevelIndex;
    public void ChangeLevelIndex(int value)
    {
        CurrLevelIndex = value;
        if(CurrLevelIndex < 0)
        {
            CurrLevelIndex = 0;
        }
        if(onChangeLevelIndex != null)
        {
            onChangeLevelIndex(CurrLevelIndex);
        }
    }

    #endregion
    #region 游戏工具
    public PlayerMarbleCtrl GetCurrPlayerMarble()
    {
        // The as cast gives null if the stored controller is not a PlayerMarbleCtrl.
        return componentLevelUnit.GetFromGameUnitCtrlDic(CurrPlayerMarble.uniqueId) as PlayerMarbleCtrl;
    }
    #endregion
    /// <summary>
    /// Returns -1 when no marble follows, e.g. with 3 marbles and index 2, 3 is not below 3, so the
    /// result is -1.
    /// </summary>
    public int GetNextCtrlMarble()
    {
        int tar = CurrPlayerMarbleIndex + 1;
        if (tar >= SelfPlayer.TotalMarbles.Count)
            tar = -1;
        return tar;
    }
    /// <summary>
    /// Complete once the score reaches or passes the region level's target.
    /// </summary>
    public bool IsLevelComplete()
    {
        return CurrPoint >= SingletonInstance<GamePlayCenter>.GetInstance().WallRegionLevel.target;
    }

    /// <summary>
    /// True when the index is at or above the configured MaxLevels.
    /// </summary>
    public bool IsCurrLastLevel
    {
        get { return CurrLevelIndex >= SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.MaxLevels; }
    }
}
