/*
 * Keeps the state of the jump mode as a singleton: player and level components, a four-value game
 * state, and counters for jump index, points, hit marbles and level index. Each counter has a
 * setter that updates the value and then raises its matching event, so views can subscribe instead
 * of polling. InitData must run first; it builds the components, sets the level index and zeroes
 * the other counters without raising their events. GameOver holds: ChangeGameState ignores every
 * later target unless forced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JumpPlayModel : SingletonInstance<JumpPlayModel>
{
    public enum JumpPlayGameState
    {
        PrePlay,     //准备阶段
        PlayerCtrl,       //玩家控制
        WaitResult,    //等待结果
        GameOver
    }

    //玩法数据
    public PlayComponent_LevelBase componentLevelBase;
    public PlayComponent_LevelUnit componentLevelUnit;
    public List<PlayComponent_PlayerInfo> componentPlayerInfo;
    public PlayComponent_LevelInfo componentLevelInfo;

    #region 事件
    public Action onPlayerCtrlState;
    public Action<int> onChangeJumpIndex;
    public Action<int> onChangePoint;
    public Action<int> onChangeHitMarbleCount;
    public Action<int> onChangeLevelIndex;
    #endregion

    #region 样本数据
    public int CurrLevelIndex { get; private set; }
    public JumpPlayGameState CurrGameState { get; private set; }
    public int CurrJumpIndex { get; private set; }
    public int CurrPoint { get; private set; }
    public int HitMarbleCount { get; private set; }
    public PlayerMarbleCtrl PlayerMarble { get; private set; }
    public int PlayerMarbleUniqueId { get; private set; }
    public bool IsEnterEixt { get; private set; }
    public bool IsWin { get; private set; }

    public void InitData(int regionLevelId, List<GamePlay_PlayerInfo> player)
    {
        // The level base is rebuilt only when GamePlayCenter reports a level play; otherwise the
        // previous componentLevelBase, if any, stays.
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            componentLevelBase = new PlayComponent_LevelBase(regionLevelId);
        }
        componentLevelUnit = new PlayComponent_LevelUnit();
        componentPlayerInfo = new List<PlayComponent_PlayerInfo>();
        for (int i = 0; i < player.Count; i++)
        {
            componentPlayerInfo.Add(new PlayComponent_PlayerInfo(player[i]));
        }
        componentLevelInfo = new PlayComponent_LevelInfo(player.Count);

        // The region level id is used as the level index here, clamped to 0 and announced through
        // onChangeLevelIndex.
        ChangeLevelIndex(regionLevelId);
    
        // These counters are assigned directly, so onChangePoint and the other counter events do
        // not fire for this reset.
        CurrJumpIndex = 0;
        CurrPoint = 0;
        HitMarbleCount = 0;
        CurrGameState = JumpPlayGameState.PrePlay;
        IsEnterEixt = false;
        IsWin = false;
    }

    public bool IsPlayerCtrlStage { get { return CurrGameState == JumpPlayGameState.PlayerCtrl; } }

    public bool IsGamePlayStage { get { return CurrGameState != JumpPlayGameState.PrePlay && CurrGameState != JumpPlayGameState.GameOver; } }
    
    /// <summary>
    /// onPlayerCtrlState is raised only on a real change into PlayerCtrl. A repeat of the current
    /// state returns early, and once the state is GameOver only force lets it move.
    /// </summary>
    public void ChangeGameState(JumpPlayGameState tar, bool force = false)
    {
        if (CurrGameState == JumpPlayGameState.GameOver && !force)
        {
            return;
        }
        if(CurrGameState == tar)
        {
            return;
        }
        CurrGameState = tar;
        OnGameStateEnter(CurrGameState);
    }

    void OnGameStateEnter(JumpPlayGameState state)
    {
        if(state == JumpPlayGameState.PlayerCtrl)
        {
            onPlayerCtrlState?.Invoke();
        }
    }
    #region 玩家
    /// <summary>
    /// Players are taken by position, with entry 0 as self and entry 1 as the other, so InitData
    /// needs at least two players for OtherPlayer.
    /// </summary>
    public PlayComponent_PlayerInfo SelfPlayer { get { return componentPlayerInfo[0]; } }
    public PlayComponent_PlayerInfo OtherPlayer { get { return componentPlayerInfo[1]; } }
    public void SetJumpIndex(int index)
    {
        CurrJumpIndex = index;
        onChangeJumpIndex?.Invoke(CurrJumpIndex);
    }

    /// <summary>
    /// Adds a signed delta and floors the result at 0. For example, 3 points plus -5 become 0, and
    /// the event reports 0.
    /// </summary>
    public void ChangePoint(int value)
    {
        CurrPoint += value;
        if(CurrPoint < 0)
        {
            CurrPoint = 0;
        }
        onChangePoint?.Invoke(CurrPoint);
    }

    public void ChangeHitMarbleCount(int value)
    {
        HitMarbleCount += value;
        if (HitMarbleCount < 0)
        {
            HitMarbleCount = 0;
        }
        onChangeHitMarbleCount?.Invoke(HitMarbleCount);
    }

    /// <summary>
    /// 通过索引获取玩家数据
    /// </summary>
    /// <param name="index">索引必须是0或者1，且是存活的</param>
    /// <returns></returns>
    public PlayComponent_PlayerInfo GetPlayerByIndex(int index)
    {
        if (index >= 0 && index < componentPlayerInfo.Count)
        {
            return componentPlayerInfo[index];
        }
        return null;
    }


    /// <summary>
    /// Passing null clears PlayerMarble but leaves PlayerMarbleUniqueId at the last marble's id.
    /// </summary>
    public void SetPlayerMarble(PlayerMarbleCtrl marble)
    {
        PlayerMarble = marble;
        if(marble != null)
        {
            PlayerMarbleUniqueId = marble.unitInfo.uniqueId;
        }
    }

    public void EnterExit()
    {
        IsEnterEixt = true;
    }

    //判断是否是己方玩家
    public bool IsSelfPlayerById(int playerId)
    {
        return playerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId;
    }
    #endregion


    public void SetIsWin(bool value)
    {
        IsWin = value;
    }


    public void ChangeLevelIndex(int value)
    {
        CurrLevelIndex = value;
        if(CurrLevelIndex < 0)
        {
            CurrLevelIndex = 0;
        }
        onChangeLevelIndex?.Invoke(CurrLevelIndex);
    }

    /// <summary>
    /// True from MaxLevels upward: with MaxLevels 10, an index of 10 or more counts as the last
    /// level.
    /// </summary>
    public bool IsCurrLastLevel
    {
        get
        {
            return CurrLevelIndex >= SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.MaxLevels;
        }
    }
    #endregion
}
