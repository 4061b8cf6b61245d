/*
 * Tracks round flow for a level: the controlling player, the round counter, and which marble ids
 * are active. Callers add an id when a marble becomes active and remove it later. Each removal
 * checks whether no active ids remain, and if so raises the callback registered through
 * SetOnWaitResultOver. The per-round list keeps ids until ClearRoundActivedMarble is called.
 */
using System;
using System.Collections.Generic;

public class PlayComponent_LevelInfo : PlayComponent_Base
{
    public PlayComponent_LevelInfo(int maxPlayer)
    {
        CurrPlayerRoundIndex = 1;
        LevelTime = 0;
        MaxPlayer = maxPlayer;
        CurrCtrlPlayerIndex = SingletonInstance<GamePlayCenter>.GetInstance().FirstPlayerIndex;
        CurrActiveMarble = new List<int>();
        CurrRoundActivedMarble = new List<int>();
    }

    /// <summary>
    /// Resets the round counter, the controlling player and both marble lists; LevelTime and
    /// MaxPlayer keep their values.
    /// </summary>
    public void ResetDataForContinueLevel()
    {
        CurrPlayerRoundIndex = 1;
        CurrCtrlPlayerIndex = SingletonInstance<GamePlayCenter>.GetInstance().FirstPlayerIndex;
        CurrActiveMarble = new List<int>();
        CurrRoundActivedMarble = new List<int>();
    }

    public Action onChangePlayerRoundIndex;
    public int CurrPlayerRoundIndex 
    {
        get;
        private set;
    }
    public float LevelTime
    {
        get;
        private set;
    }
    public int CurrCtrlPlayerIndex { get; private set; }
    public int MaxPlayer { get; private set; }
    public List<int> CurrActiveMarble { get; private set; }
    public List<int> CurrRoundActivedMarble { get; private set; }

    public void FirstRound()
    {
        CurrCtrlPlayerIndex = SingletonInstance<GamePlayCenter>.GetInstance().FirstPlayerIndex;
        ChangePlayerRoundIndex(1, true);
    }

    /// <summary>
    /// Clears only the active list, not the per-round list. Unless NoNpc is set, control passes
    /// round-robin: with MaxPlayer 2, index 1 becomes 2 and wraps to 0. The round counter always
    /// goes up by one.
    /// </summary>
    public void NextRound()
    {
        CurrActiveMarble.Clear();
        if (!SingletonInstance<GamePlayCenter>.GetInstance().NoNpc)
        {
            CurrCtrlPlayerIndex += 1;
            if (CurrCtrlPlayerIndex >= MaxPlayer)
            {
                CurrCtrlPlayerIndex = 0;
            }
        }
        ChangePlayerRoundIndex(1, false);
    }

    public bool IsWaitResultOver 
    {
        get 
        {
            return CurrActiveMarble.Count == 0;
        }
    }

    /// <summary>
    /// With isSet the value replaces the counter; otherwise it is added. The change callback fires
    /// in both cases.
    /// </summary>
    public void ChangePlayerRoundIndex(int value, bool isSet = false)
    {
        if (isSet)
        {
            CurrPlayerRoundIndex = value;
        }
        else 
        {
            CurrPlayerRoundIndex += value;
        }
        if (onChangePlayerRoundIndex != null)
        {
            onChangePlayerRoundIndex.Invoke();
        }
    }

    public void ClearRoundActivedMarble()
    {
        CurrRoundActivedMarble.Clear();
    }

    /// <summary>
    /// Each id appears at most once in each list.
    /// </summary>
    public void AddActiveMarble(int uniqueId)
    {
        if (!CurrActiveMarble.Contains(uniqueId))
        {
            CurrActiveMarble.Add(uniqueId);
        }
        if (!CurrRoundActivedMarble.Contains(uniqueId))
        {
            CurrRoundActivedMarble.Add(uniqueId);
        }
    }

    public void RemoveActiveMarble(int uniqueId)
    {
        if (CurrActiveMarble.Contains(uniqueId))
        {
            CurrActiveMarble.Remove(uniqueId);
        }
        // Runs even when the id was not present, so removing an unknown id while the list is empty
        // still raises the callback.
        CheckIsWaitResultOver();
    }

    private Action onWaitResultOver;

    /// <summary>
    /// Null actions are ignored; isAdd chooses between subscribe and unsubscribe.
    /// </summary>
    public void SetOnWaitResultOver(Action action, bool isAdd)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onWaitResultOver += action;
        }
        else
        {
            onWaitResultOver -= action;
        }
    }

    private void CheckIsWaitResultOver()
    {
        if (IsWaitResultOver)
        {
            if (onWaitResultOver != null)
            {
                onWaitResultOver.Invoke();
            }
        }
    }
}
