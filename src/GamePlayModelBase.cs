/*
 * Holds the shared match state for a two-sided marble game: which entry is the local player, the
 * level, stage, unit and per-player components, and the AIs that subclasses set. InitData must run
 * before any player, stage or round accessor, because they all index into the components it
 * creates; ClearData sets those components back to null. ResetDataForContinueLevel removes unit
 * entries for every marble before the players rebuild their lists. Marbles queued with
 * AddToReadyToBeKiller are applied in one batch by SetKillerMarble, which marks each on its unit
 * info and in its owner's killer list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayModelBase
{
    #region 玩家

    /// <summary>
    /// Position in componentPlayerInfo of the entry whose playerId matches GamePlayCenter.selfId;
    /// set by InitData.
    /// </summary>
    public int SelfPlayerIndex { get; private set; }

    /// <summary>
    /// InitData sets this to the last entry that does not match selfId, so with more than two
    /// players only the final other one is kept.
    /// </summary>
    public int OtherPlayerIndex { get; private set; }

    public PlayComponent_PlayerInfo SelfPlayer { get { return componentPlayerInfo[SelfPlayerIndex]; } }

    public PlayComponent_PlayerInfo OtherPlayer { get { return componentPlayerInfo[OtherPlayerIndex]; } }

    /// <summary>
    /// Follows componentLevelInfo.CurrCtrlPlayerIndex, so it changes whenever the level info hands
    /// control to the other side.
    /// </summary>
    public PlayComponent_PlayerInfo CurrCtrlPlayer { get { return componentPlayerInfo[componentLevelInfo.CurrCtrlPlayerIndex]; } }

    public PVEPlayAI enemyAI;

    public PVEPlayAI selfAI;

    //玩法数据
    public PlayComponent_LevelUnit componentLevelUnit;
    public PlayComponent_LevelStage componentLevelStage;
    public List<PlayComponent_PlayerInfo> componentPlayerInfo;
    public PlayComponent_LevelInfo componentLevelInfo;
    #endregion

    /// <summary>
    /// True only in the two control stages; IsGamePlayStage below is wider and counts every stage
    /// except PrePlay and GameOver.
    /// </summary>
    public bool IsPlayerCtrlStage { get { return componentLevelStage.CurrGamePlayStage == GamePlayStage.SelfCtrl || componentLevelStage.CurrGamePlayStage == GamePlayStage.OtherCtrl; } }

    public bool IsGamePlayStage { get { return componentLevelStage.CurrGamePlayStage != GamePlayStage.PrePlay && componentLevelStage.CurrGamePlayStage != GamePlayStage.GameOver; } }

    public bool IsSelfCtrl { get { return componentLevelInfo.CurrCtrlPlayerIndex == SelfPlayerIndex; } }

    #region 数据相关
    /// <summary>
    /// Round limit for the level: the normal region level's step count plus extra control rounds.
    /// For example, LevelStep 8 and AddCtrlRound 2 give 10. It is read from GamePlayCenter on each
    /// access, so it tracks changes there.
    /// </summary>
    public int MaxRound
    {
        get
        {
            return SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.LevelStep + SingletonInstance<GamePlayCenter>.GetInstance().AddCtrlRound;
        }
    }
    public float MaxCrlTime
    {
        get
        {
            return SingletonInstance<AppCenter>.GetInstance().config.maxCtrlTime;
        }
    }
    #endregion

    #region 数据初始化相关
    /// <summary>
    /// Both loops index the same list, so SelfPlayerIndex and OtherPlayerIndex are valid positions
    /// in componentPlayerInfo. If no entry matches selfId, SelfPlayerIndex keeps its earlier value,
    /// which is 0 on a new instance. The stage starts at PrePlay.
    /// </summary>
    public virtual void InitData(List<GamePlay_PlayerInfo> player)
    {
        for (int i = 0; i < player.Count; i ++)
        {
            if (player[i].playerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId)
            {
                SelfPlayerIndex = i;
            }
            else
            {
                OtherPlayerIndex = i;
            }
        }

        componentLevelUnit = new PlayComponent_LevelUnit();
        componentLevelStage = new PlayComponent_LevelStage(GamePlayStage.PrePlay);

        componentPlayerInfo = new List<PlayComponent_PlayerInfo>();
        for (int i = 0; i < player.Count; i++)
        {
            componentPlayerInfo.Add(new PlayComponent_PlayerInfo(player[i]));
        }
        componentLevelInfo = new PlayComponent_LevelInfo(player.Count);

        RegisteredEvent();
    }

    public virtual void ClearData()
    {
        componentLevelUnit = null;
        componentLevelStage = null;
        componentLevelInfo = null;
        componentPlayerInfo = null;

    }

    /// <summary>
    /// Unit entries are removed before each player resets, because the self player's reset rebuilds
    /// TotalMarbles with fresh unique ids and the old ids could not be reached afterwards. Game
    /// objects are destroyed only for marbles that are still alive and have a controller; dead or
    /// out marbles just lose their dictionary entries.
    /// </summary>
    public virtual void ResetDataForContinueLevel()
    {
        for (int i = 0; i < SelfPlayer.TotalMarbles.Count; i++)
        {
            int marbleId = SelfPlayer.TotalMarbles[i].uniqueId;
            if (componentLevelUnit.IsExistGameUnitCtrlDic(marbleId) && SelfPlayer.GetMarbleIsAliveById(marbleId))
            {
                GameObject.Destroy(componentLevelUnit.GetFromGameUnitCtrlDic(marbleId).gameObject);
            }
            componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
            componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);
        }
        SelfPlayer.ResetDataForContinueLevel();

        for (int i = 0; i < OtherPlayer.TotalMarbles.Count; i++)
        {
            int marbleId = OtherPlayer.TotalMarbles[i].uniqueId;
            if (componentLevelUnit.IsExistGameUnitCtrlDic(marbleId) && OtherPlayer.GetMarbleIsAliveById(marbleId))
            {
                GameObject.Destroy(componentLevelUnit.GetFromGameUnitCtrlDic(marbleId).gameObject);
            }
            componentLevelUnit.RemoveFromGameUnitCtrlDic(marbleId);
            componentLevelUnit.RemoveFromGameUnitInfoDic(marbleId);
        }
        OtherPlayer.ResetDataForContinueLevel();

        componentLevelInfo.ResetDataForContinueLevel();

        componentLevelStage.ResetDataForContinueLevel();
    }

    private void RegisteredEvent()
    {

    }
    #endregion
    /// <summary>
    /// Unique ids of marbles waiting to become killers; AddToReadyToBeKiller keeps them distinct
    /// and SetKillerMarble empties the list.
    /// </summary>
    private List<int> readyToBeKiller = new List<int>();
    /// <summary>
    /// Each queued id is handled in its own try block, so a failing lookup is logged and the rest
    /// of the batch still runs. Ids whose unit info is missing or is not a PlayerMarbleInfo are
    /// dropped without effect, since the list is cleared after the loop in every case.
    /// </summary>
    public void SetKillerMarble()
    {
        for (int i = 0; i < readyToBeKiller.Count; i++)
        {
            try
            {
                var info = componentLevelUnit.GetFromGameUnitInfoDic(readyToBeKiller[i]) as PlayerMarbleInfo;
                if(info != null)
                {
                    info.componentMarbleState.ChangeIsKiller(true);
                    info.ownerPlayer.SetKiller(readyToBeKiller[i]);
                }
            }
            catch (Exception e)
            {
                CustomDebug.LogError(e);
            }
        }
        readyToBeKiller.Clear();
    }

    public void AddToReadyToBeKiller(int marbleId)
    {
        if (!readyToBeKiller.Contains(marbleId))
        {
            readyToBeKiller.Add(marbleId);
        }
    }

    //判断是否是己方玩家
    public bool IsSelfPlayerById(int playerId)
    {
        return playerId == SingletonInstance<GamePlayCenter>.GetInstance().selfId;
    }

    /// <summary>
    /// Returns the list position of the player with this id, or -1 when none matches.
    /// </summary>
    public int GetPlayerIndex(int playerId)
    {
        for (int i = 0; i < componentPlayerInfo.Count; i++)
        {
            if(componentPlayerInfo[i].PlayerId == playerId)
            {
                return i;
            }
        }
        return -1;
    }

    //判断玩家是自己
    public bool IsSelfPlayerByIndex(int index)
    {
        return index == SelfPlayerIndex;
    }
    //通过id获取玩家数据
    public PlayComponent_PlayerInfo GetPlayerById(int id)
    {
        for (int i = 0; i < componentPlayerInfo.Count; i++)
        {
            if(componentPlayerInfo[i].PlayerId == id)
            {
                return componentPlayerInfo[i];
            }
        }
        return null;
    }


    /// <summary>
    /// 通过索引获取玩家数据
    /// </summary>
    /// <param name="index">索引必须是0或者1，且是存活的</param>
    /// <returns></returns>
    public PlayComponent_PlayerInfo GetPlayerByIndex(int index)
    {
        // An out-of-range index returns null instead of throwing.
        if(index >= 0 && index < componentPlayerInfo.Count)
        {
            return componentPlayerInfo[index];
        }
        return null;
    }


    //获取未出局的玩家数量
    public int GetNotOutPlayerCount()
    {
        // A player counts while at least one marble is neither Out nor Die; a player with no
        // marbles counts as out.
        int count = 0;
        for (int i = 0; i < componentPlayerInfo.Count; i++)
        {
            if (!componentPlayerInfo[i].IsPlayerOut)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Unique id of the controlling player's selected marble, or -1 when that player's selection
    /// index is -1.
    /// </summary>
    public int CurrSelectMarble
    {
        get
        {
            if (CurrCtrlPlayer.CurrSelectMarble != null)
            {
                return CurrCtrlPlayer.CurrSelectMarble.uniqueId;
            }
            return -1;
        }
    }
    /// <summary>
    /// Expects the controlling player to have a selected marble, because CurrSelectMarble is read
    /// without a null check. Returns null when the unit dictionary has no entry or the entry is not
    /// a PlayerMarbleInfo.
    /// </summary>
    public PlayerMarbleInfo GetCurrCtrlMarble()
    {
        int currSelectMarbleId = CurrCtrlPlayer.CurrSelectMarble.uniqueId;
        GameUnitInfo info = componentLevelUnit.GetFromGameUnitInfoDic(currSelectMarbleId);
        if (info != null)
        {
            return info as PlayerMarbleInfo;
        }
        return null;
    }


}

/// <summary>
/// Input description of one player passed to the InitData methods; each marble entry becomes a
/// MarbleInfo with a new unique id.
/// </summary>
public class GamePlay_PlayerInfo
{
    public int playerId;
    public int gloveId;
    public List<GamePlay_MarbleDetail> marbles = new List<GamePlay_MarbleDetail>();

}
public class GamePlay_MarbleDetail
{
    public int staticId;
    public int level;

    /// <summary>
    /// This overload sets the level to 1.
    /// </summary>
    public static GamePlay_MarbleDetail CreateNewData(int id)
    {
        return new GamePlay_MarbleDetail {
            staticId = id,
            level = 1
        };
    }
    public static GamePlay_MarbleDetail CreateNewData(int id,int level)
    {
        return new GamePlay_MarbleDetail
        {
            staticId = id,
            level = level
        };
    }
    /// <summary>
    /// Copies the id and level from a book entry into a new object.
    /// </summary>
    public static GamePlay_MarbleDetail CreateNewData(PlayerData_Books_MarbleDetail data)
    {
        return new GamePlay_MarbleDetail
        {
            staticId = data.marbleId,
            level = data.level
        };
    }
}
