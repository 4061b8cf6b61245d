/*
 * Tracks one player's marbles during a match: their states, which one is selected, which have
 * acted this round and which count as killers. Listeners learn of changes through four events
 * keyed by player id. Rounds run on the round-done flags: SetMarbleRoundDoneByIndex flags a marble
 * that has acted, CanSelect skips flagged ones, and CheckMarbleRoundDone clears every flag once
 * all alive marbles are flagged. The selection is stored as an index into TotalMarbles, with -1
 * for none, so any change to the list must keep it in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayComponent_PlayerInfo : PlayComponent_Base
{
    #region 事件
    public Action<int, bool> onMarbleRoundDoneChange;
    public Action<int, int> onClearMarbleRoundDone;
    public Action<int, int> onChangeMarbleSelected;
    public Action<int, int> onChangeMarbleState;
    #endregion
    public int PlayerId { get; private set; }
    public bool IsSelfPlayer { get; private set; }
    public List<MarbleInfo> TotalMarbles { get; private set; }
    public int GloveId { get; private set; }
    public int CurrSelectMarbleIndex { get; private set; }
    /// <summary>
    /// Holds list indexes for the self player and unique ids for the other player; see SetKiller.
    /// </summary>
    public List<int> KillerMarbles { get; private set; }
    public MarbleInfo CurrSelectMarble
    {
        get
        {
            if (CurrSelectMarbleIndex == -1)
            {
                return null;
            }
            return TotalMarbles[CurrSelectMarbleIndex];
        }
    }
    /// <summary>
    /// The player is out when no marble is alive; an empty marble list also counts as out.
    /// </summary>
    public bool IsPlayerOut
    {
        get
        {
            for (int j = 0; j < TotalMarbles.Count; j++)
            {
                if (GetMarbleIsAliveByIndex(j))
                {
                    return false;
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Pairs pos and marbleId by position and replaces only the detail at TotalMarbles[pos[i]], so
    /// that marble keeps its unique id and state. Entries with an i at or past the count of
    /// marbleId or TotalMarbles are skipped.
    /// </summary>
    public void ChangeMarble(List<int> pos, List<int> marbleId)
    {
        for (int i = 0; i < pos.Count; i++)
        {
            if (i < TotalMarbles.Count && i < marbleId.Count)
            {
                this.TotalMarbles[pos[i]].marbleDetail = GamePlay_MarbleDetail.CreateNewData(SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId[i]));
            }
        }
    }
    /// <summary>
    /// Alive means the index is in range and the state is neither Out nor Die; an out-of-range
    /// index reports not alive.
    /// </summary>
    public bool GetMarbleIsAliveByIndex(int marbleIndex)
    {
        return marbleIndex >= 0 &&
            marbleIndex < TotalMarbles.Count &&
            (TotalMarbles[marbleIndex].currState != MarbleState.Out && TotalMarbles[marbleIndex].currState != MarbleState.Die);
    }

    public bool GetMarbleIsAliveById(int marbleId)
    {
        MarbleInfo info = GetMarbleByUniqueId(marbleId);
        return info != null && (info.currState != MarbleState.Out && info.currState != MarbleState.Die);
    }
    #region 数据初始化
    /// <summary>
    /// Each marble starts Normal and not round-done, with a new id from UniqueIdGener, so two
    /// players built from the same input still get distinct ids.
    /// </summary>
    public PlayComponent_PlayerInfo(GamePlay_PlayerInfo player)
    {
        PlayerId = player.playerId;
        IsSelfPlayer = SingletonInstance<GamePlayCenter>.GetInstance().selfId == PlayerId;
        TotalMarbles = new List<MarbleInfo>();
        for (int i = 0; i < player.marbles.Count; i++)
        {
            TotalMarbles.Add(new MarbleInfo(MarbleState.Normal, false, UniqueIdGener.GetUniqueId(), GamePlay_MarbleDetail.CreateNewData(player.marbles[i].staticId, player.marbles[i].level)));
        }
        CurrSelectMarbleIndex = -1;
        KillerMarbles = new List<int>();
    }

    /// <summary>
    /// The self player and the other player reset differently. Self discards its marbles and
    /// rebuilds them from GamePlayCenter's SelfPlayerMarbles with new unique ids, so ids held
    /// elsewhere no longer match. The other player keeps its marbles and ids, returns them to
    /// Normal and clears the round flags, which raises the round-done events.
    /// </summary>
    public void ResetDataForContinueLevel()
    {
        CurrSelectMarbleIndex = -1;
        if (IsSelfPlayer)
        {
            TotalMarbles.Clear();
            List<int> tempList = SingletonInstance<GamePlayCenter>.GetInstance().SelfPlayerMarbles;
            for (int i = 0; i < tempList.Count; i++)
            {
                GamePlay_MarbleDetail marbleData = GamePlay_MarbleDetail.CreateNewData(SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(tempList[i]));
                MarbleInfo newMarble = new MarbleInfo(MarbleState.Normal, false, UniqueIdGener.GetUniqueId(), marbleData);
                TotalMarbles.Add(newMarble);
            }
        }
        else
        {
            for (int i = 0; i < this.TotalMarbles.Count; i++)
            {
                TotalMarbles[i].currState = MarbleState.Normal;
            }
            ClearMarbleRoundDone();
        }

        // For the self player, killer entries are replaced by 0..n-1 and keep only their count. For
        // example, three killers become [0, 1, 2]. The other player keeps its unique ids.
        if (IsSelfPlayer)
        {
            int killerCount = KillerMarbles.Count;
            KillerMarbles.Clear();
            for (int i = 0; i < killerCount; i++)
            {
                KillerMarbles.Add(i);
            }
        }
    }

    public void ResetMarbleState()
    {
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            TotalMarbles[i].currState = MarbleState.Normal;
            TotalMarbles[i].isCurrRoundDone = false;
        }
    }

    public void AddMarble(MarbleInfo marble)
    {
        TotalMarbles.Add(marble);
    }

    /// <summary>
    /// Removes only the first marble with this id; an unknown id changes nothing.
    /// </summary>
    public void RemoveMarble(int uniqueId)
    {
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if(TotalMarbles[i].uniqueId == uniqueId)
            {
                TotalMarbles.RemoveAt(i);
                // The selection keeps pointing at its marble: removed, it is cleared; below it,
                // its index moves down with the list.
                if (CurrSelectMarbleIndex == i)
                {
                    SelectNoMarble();
                }
                else if (CurrSelectMarbleIndex > i)
                {
                    CurrSelectMarbleIndex--;
                }
                break;
            }
        }
    }

    /// <summary>
    /// The change event carries the marble's list index, not its unique id. Setting Die also drops
    /// the unique id from KillerMarbles.
    /// </summary>
    public void ChangeMarbleState(int uniqueId,MarbleState tarState)
    {
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if(TotalMarbles[i].uniqueId == uniqueId)
            {
                TotalMarbles[i].currState = tarState;
                if(tarState == MarbleState.Die)
                {
                    if (KillerMarbles.Contains(uniqueId))
                    {
                        KillerMarbles.Remove(uniqueId);
                    }
                }
                onChangeMarbleState?.Invoke(PlayerId, i);
                break;
            }
        }
    }

    /// <summary>
    /// The killer list stores the list index for the self player and the unique id otherwise, each
    /// only once. The state event fires even when the marble was already a killer; an unknown id
    /// does nothing.
    /// </summary>
    public void SetKiller(int uniqueId)
    {
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if (TotalMarbles[i].uniqueId == uniqueId)
            {
                if(IsSelfPlayer && !KillerMarbles.Contains(i))
                {
                    KillerMarbles.Add(i);
                }
                if (!IsSelfPlayer && !KillerMarbles.Contains(uniqueId))
                {
                    KillerMarbles.Add(uniqueId);
                }
                onChangeMarbleState?.Invoke(PlayerId, i);
                break;
            }
        }
    }

    public List<MarbleInfo> GetMarbleByState(MarbleState tarState)
    {
        List<MarbleInfo> res = new List<MarbleInfo>();
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if(TotalMarbles[i].currState == tarState)
            {
                res.Add(TotalMarbles[i]);
            }
        }
        return res;
    }

    public bool IsMyMarble(int uniqueId)
    {
        for (int i = 0; i < TotalMarbles.Count; i ++)
        {
            if (TotalMarbles[i].uniqueId == uniqueId)
            {
                return true;
            }
        }
        return false;
    }

    public List<MarbleInfo> GetAliveMarbles()
    {
        List<MarbleInfo> res = new List<MarbleInfo>();
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if (GetMarbleIsAliveByIndex(i))
            {
                res.Add(TotalMarbles[i]);
            }
        }
        return res;
    }

    public MarbleInfo GetMarbleByUniqueId(int uniqueId)
    {
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if(TotalMarbles[i].uniqueId == uniqueId)
            {
                return TotalMarbles[i];
            }
        }
        return null;
    }

    public MarbleInfo GetMarbleByIndex(int index)
    {
        if(index >= 0 && TotalMarbles.Count > index)
        {
            return TotalMarbles[index];
        }
        return null;
    }

    public int GetMarbleIndexById(int uniqueId)
    {
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if (TotalMarbles[i].uniqueId == uniqueId)
            {
                return i;
            }
        }
        return -1;
    }

    /* index 取 -1 ~ count-1*/
    public void SetSelectMarbleIndex(int index, bool froce = false)
    {
        if(CurrSelectMarbleIndex == index && !froce)
        {
            return;
        }
        CurrSelectMarbleIndex = index;
        onChangeMarbleSelected?.Invoke(PlayerId, CurrSelectMarbleIndex);
    }

    /// <summary>
    /// Forced so that the selection event fires even when nothing was selected.
    /// </summary>
    public void SelectNoMarble()
    {
        SetSelectMarbleIndex(-1, true);
    }

    /// <summary>
    /// Searches forward from the current selection and wraps to the start, so the current marble is
    /// tried last. Example: four marbles, current 2, selectable 0 and 2; index 3 fails, and the
    /// wrap finds 0. With no selection, the first loop starts at 0 and the second does not run. The
    /// selection is cleared first, so listeners see -1 before the new choice whenever a marble was
    /// selected.
    /// </summary>
    public void SelectNextMarble()
    {
        int index = CurrSelectMarbleIndex;
        SetSelectMarbleIndex(-1,false);
        int res = -1;
        for (int i = index + 1; i < TotalMarbles.Count; i++)
        {
            if (CanSelect(i))
            {
                res = i;
                break;
            }
        }
        if (res == -1)
        {
            for (int i = 0; i <= index; i++)
            {
                if (CanSelect(i))
                {
                    res = i;
                    break;
                }
            }
        }
        SetSelectMarbleIndex(res);
    }
    #endregion



    //随机选择弹珠
    public void SelectRandmonMarble()
    {
        SetSelectMarbleIndex(-1,false);
        List<int> temp = new List<int>();
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if (CanSelect(i))
            {
                temp.Add(i);
            }
        }
        int res = -1;
        if (temp.Count > 1)
        {
            res = temp[UnityEngine.Random.Range(0, temp.Count)];
        }else if(temp.Count == 1)
        {
            res = temp[0];
        }
        SetSelectMarbleIndex(res,false);
    }

    /// <summary>
    /// An out-of-range index is ignored; the event reports the marble's unique id.
    /// </summary>
    public void SetMarbleRoundDoneByIndex(int index, bool value = true)
    {
        if (index >= 0 && index < TotalMarbles.Count)
        {
            TotalMarbles[index].isCurrRoundDone = value;
            onMarbleRoundDoneChange?.Invoke(TotalMarbles[index].uniqueId, value);
        }
    }

    /// <summary>
    /// Unlike SetMarbleRoundDoneByIndex, this raises no event and does not check the index.
    /// </summary>
    public void ResetMarbleState(int index)
    {
        TotalMarbles[index].currState = MarbleState.Normal;
        TotalMarbles[index].isCurrRoundDone = false;
    }

    /// <summary>
    /// Dead or out marbles are ignored, so a round ends when every alive marble is flagged.
    /// Example: if alive A and B are done and dead C is not, all flags are cleared; with no alive
    /// marbles the flags are cleared too.
    /// </summary>
    public void CheckMarbleRoundDone()
    {
        bool allDone = true;
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            if (GetMarbleIsAliveByIndex(i))
            {
                if(!TotalMarbles[i].isCurrRoundDone)
                {
                    allDone = false;
                    break;
                }
            }
        }

        if(allDone)
        {
            ClearMarbleRoundDone();
        }
    }

    /// <summary>
    /// Clears every marble's flag, dead ones included, with each raising onMarbleRoundDoneChange,
    /// then signals the reset once with -1 in place of an index.
    /// </summary>
    private void ClearMarbleRoundDone()
    {
        for (int i = 0; i < TotalMarbles.Count; i++)
        {
            SetMarbleRoundDoneByIndex(i, false);
        }

        onClearMarbleRoundDone?.Invoke(PlayerId,-1);
    }
    //只有弹珠不在池子里才选择
    public bool CanSelect(int index)
    {
        if(index >= 0 && index < TotalMarbles.Count && !TotalMarbles[index].isCurrRoundDone && TotalMarbles[index].currState == MarbleState.Normal)
        {
            return true;
        }
        return false;
    }
    //是否是能控制的弹珠
    public bool NextRoundCanCtrl(int uniqueId)
    {
        bool selfToContinue = true;
        for (int i = 0; i < TotalMarbles.Count; i ++)
        {
            if(GetMarbleIsAliveByIndex(i) && !TotalMarbles[i].isCurrRoundDone)
            {
                if(TotalMarbles[i].uniqueId == uniqueId)
                {
                    return true;
                }
                selfToContinue = false;
            }
        }
        return selfToContinue;
    }

}

/// <summary>
/// Mutable per-marble record. The lists returned by GetMarbleByState and GetAliveMarbles hold the
/// same instances, so edits made through them change the player's marbles.
/// </summary>
public class MarbleInfo
{
    public MarbleState currState;
    public bool isCurrRoundDone;
    public int uniqueId;
    public GamePlay_MarbleDetail marbleDetail;

    public MarbleInfo(MarbleState currState, bool isCurrRoundDone, int uniqueId, GamePlay_MarbleDetail marble)
    {
        this.currState = currState;
        this.isCurrRoundDone = isCurrRoundDone;
        this.uniqueId = uniqueId;
        this.marbleDetail = marble;
    }
}
