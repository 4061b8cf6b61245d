/*
 * Keeps the state of the preview mode as a singleton: two players, a unit component, a level info
 * component, one AI for the self side and a four-value game state. InitData builds all of these.
 * ClearData stops the running AI and rebuilds the players, level info and AI, keeps the existing
 * unit component, and returns the state to PrePlay. Players are taken by position, with entry 0 as
 * self and entry 1 as the other, so both calls need at least two players.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreviewPlayModel : SingletonInstance<PreviewPlayModel>
{
    public enum PreviewPlayGameState
    {
        PrePlay,     //准备阶段
        PlayerCtrl,       //玩家控制
        WaitResult,    //等待结果
        GameOver
    }

    //玩法数据
    public PreviewPlayAI selfAI;
    public PlayComponent_LevelUnit componentLevelUnit;
    public List<PlayComponent_PlayerInfo> componentPlayerInfo;
    public PlayComponent_LevelInfo componentLevelInfo;

    #region 事件
    public Action onPlayerCtrlState;
    #endregion

    #region 样本数据
    public PreviewPlayGameState CurrGameState { get; private set; }

    /// <summary>
    /// The previewed marble is always the self player's first marble, so that player needs at least
    /// one marble.
    /// </summary>
    public MarbleInfo CurrPlayerMarble { get { return SelfPlayer.TotalMarbles[0]; } }

    public void InitData(List<GamePlay_PlayerInfo> player)
    {
        componentLevelUnit = new PlayComponent_LevelUnit();
        componentPlayerInfo = new List<PlayComponent_PlayerInfo>();
        for (int i = 0; i < player.Count; i++)
        {
            componentPlayerInfo.Add(new PlayComponent_PlayerInfo(player[i]));
        }
        componentLevelInfo = new PlayComponent_LevelInfo(componentPlayerInfo.Count);

        selfAI = new PreviewPlayAI(SelfPlayer, OtherPlayer);


        CurrGameState = PreviewPlayGameState.PrePlay;
    }

    public void ClearData(List<GamePlay_PlayerInfo> player)
    {
        // Stops the old AI before replacing it; selfAI must already exist, so InitData has to run
        // first.
        selfAI.StopAI();
        componentPlayerInfo = new List<PlayComponent_PlayerInfo>();
        for (int i = 0; i < player.Count; i++)
        {
            componentPlayerInfo.Add(new PlayComponent_PlayerInfo(player[i]));
        }
        componentLevelInfo = new PlayComponent_LevelInfo(componentPlayerInfo.Count);

        selfAI = new PreviewPlayAI(SelfPlayer, OtherPlayer);
        CurrGameState = PreviewPlayGameState.PrePlay;
    }

    public bool IsPlayerCtrlStage { get { return CurrGameState == PreviewPlayGameState.PlayerCtrl; } }

    public bool IsGamePlayStage { get { return CurrGameState != PreviewPlayGameState.PrePlay && CurrGameState != PreviewPlayGameState.GameOver; } }

    /// <summary>
    /// GameOver holds unless forced, and a repeat of the current state raises nothing, so
    /// onPlayerCtrlState fires only on a real entry into PlayerCtrl.
    /// </summary>
    public void ChangeGameState(PreviewPlayGameState tar, bool force = false)
    {
        if (CurrGameState == PreviewPlayGameState.GameOver && !force)
        {
            return;
        }
        if (CurrGameState == tar)
        {
            return;
        }
        CurrGameState = tar;
        OnGameStateEnter(CurrGameState);
    }

    void OnGameStateEnter(PreviewPlayGameState state)
    {
        if (state == PreviewPlayGameState.PlayerCtrl)
        {
            onPlayerCtrlState?.Invoke();
        }
    }
    #region 玩家
    public PlayComponent_PlayerInfo SelfPlayer { get { return componentPlayerInfo[0]; } }
    public PlayComponent_PlayerInfo OtherPlayer { get { return componentPlayerInfo[1]; } }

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


    //判断是否是己方玩家
    public bool IsSelfPlayerById(int playerId)
    {
        return playerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId;
    }
    //通过id获取玩家数据
    public PlayComponent_PlayerInfo GetPlayerById(int id)
    {
        for (int i = 0; i < componentPlayerInfo.Count; i++)
        {
            if (componentPlayerInfo[i].PlayerId == id)
            {
                return componentPlayerInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when no controller is registered for the previewed marble's id, or when the
    /// registered one is not a PlayerMarbleCtrl.
    /// </summary>
    public PlayerMarbleCtrl GetCurrPlayerMarble()
    {
        if (!componentLevelUnit.IsExistGameUnitCtrlDic(CurrPlayerMarble.uniqueId))
        {
            return null;
        }
        return componentLevelUnit.GetFromGameUnitCtrlDic(CurrPlayerMarble.uniqueId) as PlayerMarbleCtrl;
    }
    #endregion
    #endregion
}
