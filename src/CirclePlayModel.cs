/*
 * Holds the state of one circle-play level as a singleton: the level config, the registry of unit
 * controllers, per-player info, round bookkeeping, and the score and counters. InitData must run
 * first for each level, because the other members read the player list and components it builds.
 * Most mutators clamp the stored value and then raise a matching callback, so listeners get the
 * stored value rather than the requested change. ChangeGameState keeps GameOver in place, and
 * GetNextCtrlMarble picks the control marble with a wrap-around search over the self player's
 * marbles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CirclePlayModel : SingletonInstance<CirclePlayModel>
{
    public PlayComponent_LevelBase componentLevelBase;
    public PlayComponent_LevelUnit componentLevelUnit;
    public List<PlayComponent_PlayerInfo> componentPlayerInfo;
    public PlayComponent_LevelInfo componentLevelInfo;

    public int CurrLevelIndex { get; private set; }
    public CirclePlayGameState CurrGameState { get; private set; }
    public int CurrCtrlHP { get; private set; }
    public int CurrPoint { get; private set; }
    public int HitMarbleCount { get; private set; }
    public int CurrPlayerMarbleIndex { get; private set; }
    public MarbleInfo CurrPlayerMarble
    {
        get 
        {
            // Indexes the marble list of the player at index 0 with the stored index; no range
            // check is made here.
            return SelfPlayer.TotalMarbles[CurrPlayerMarbleIndex];
        }
    }
    public bool IsWin { get; private set; }

    /// <summary>
    /// Needs at least one entry in player, since SelfPlayer reads index 0. The level config is
    /// reloaded only for a fresh level play; otherwise componentLevelBase keeps its earlier value.
    /// </summary>
    public void InitData(int regionLevelId, List<GamePlay_PlayerInfo> player)
    {
        var nextCtrlMarbleIndex = 0;
        var maxCtrlHp = SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.maxCtrlHp;
        List<int> safeMarble = new List<int>();
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            componentLevelBase = new PlayComponent_LevelBase(regionLevelId);
        }
        else if (SingletonInstance<GamePlayCenter>.GetInstance().isCirclePlayNextLevel)
        {
            SingletonInstance<GamePlayCenter>.GetInstance().isCirclePlayNextLevel = false;
            // This search and the loop below still read SelfPlayer from the previous level,
            // because componentPlayerInfo is replaced further down. The search starts from the old
            // CurrPlayerMarbleIndex.
            nextCtrlMarbleIndex = GetNextCtrlMarble();
            for (int i = 0; i < SelfPlayer.TotalMarbles.Count; i++)
            {
                if (SelfPlayer.TotalMarbles[i].isCurrRoundDone)
                {
                    safeMarble.Add(i);
                }
            }
        }
        componentLevelUnit = new PlayComponent_LevelUnit();
        componentPlayerInfo = new List<PlayComponent_PlayerInfo>();
        for (int i = 0; i < player.Count; i++)
        {
            componentPlayerInfo.Add(new PlayComponent_PlayerInfo(player[i]));
        }
        // Copies the done flags gathered above onto the new player info, so marbles already
        // finished stay finished. When neither branch ran, safeMarble is empty and control starts
        // at marble 0.
        for (int i = 0; i < SelfPlayer.TotalMarbles.Count; i++)
        {
            if (safeMarble.Contains(i))
            {
                SelfPlayer.SetMarbleRoundDoneByIndex(i, true);
            }
        }
        componentLevelInfo = new PlayComponent_LevelInfo(player.Count);
        ChangeLevelIndex(regionLevelId);
        // Set directly, so the HP, point and hit-count callbacks are not raised here.
        CurrCtrlHP = maxCtrlHp;
        CurrPoint = 0;
        HitMarbleCount = 0;
        CurrPlayerMarbleIndex = nextCtrlMarbleIndex;
        CurrGameState = CirclePlayGameState.PrePlay;
        IsWin = false;
    }

    public bool IsPlayerCtrlStage
    {
        get
        {
            return CurrGameState == CirclePlayGameState.PlayerCtrl;
        }
    }

    public bool IsGamePlayStage
    {
        get
        {
            // True only in PlayerCtrl and WaitResult.
            return CurrGameState != CirclePlayGameState.PrePlay && 
            CurrGameState != CirclePlayGameState.GameOver;
        }
    }

    public event Action<CirclePlayGameState> onChangeGameState;
    /// <summary>
    /// Once GameOver is reached, further changes are ignored unless force is true. Asking for the
    /// current state does nothing, so no hook or event fires twice. The entry hook runs before
    /// onChangeGameState.
    /// </summary>
    public void ChangeGameState(CirclePlayGameState tar, bool force = false)
    {
        if (!force && CurrGameState == CirclePlayGameState.GameOver)
        {
            return;
        }

        if (CurrGameState == tar)
        {
            return;
        }
        CurrGameState = tar;
        OnGameStateEnter(CurrGameState);
        if (onChangeGameState != null)
        {
            onChangeGameState.Invoke(CurrGameState);
        }
    }

    public Action onPlayerCtrlState;
    private void OnGameStateEnter(CirclePlayGameState state)
    {
        if (state == CirclePlayGameState.PlayerCtrl)
        {
            if (onPlayerCtrlState != null)
            {
                onPlayerCtrlState.Invoke();
            }
        }
    }

    public Action<int> onChangePoint;
    /// <summary>
    /// Adds a signed change and floors the total at 0: 30 points with a change of -50 ends at 0,
    /// and listeners receive 0.
    /// </summary>
    public void ChangePoint(int value)
    {
        CurrPoint += value;
        if (CurrPoint < 0)
        {
            CurrPoint = 0;
        }
        if (onChangePoint != null)
        {
            onChangePoint.Invoke(CurrPoint);
        }
    }

    public Action<int> onChangeHitMarbleCount;
    public void ChangeHitMarbleCount(int value)
    {
        // Each hit marble is worth 50 points, so a change of 2 adds 100 and -1 removes 50. Points
        // and count are clamped separately.
        ChangePoint(value * 50);
        HitMarbleCount += value;
        if (HitMarbleCount < 0)
        {
            HitMarbleCount = 0;
        }
        if (onChangeHitMarbleCount != null)
        {
            onChangeHitMarbleCount.Invoke(HitMarbleCount);
        }
    }

    public Action<int> onSetCurrPlayerMarbleIndex;
    public void SetCurrPlayerMarbleIndex(int value)
    {
        CurrPlayerMarbleIndex = value;
        if (CurrPlayerMarbleIndex < 0)
        {
            CurrPlayerMarbleIndex = 0;
        }
        if (onSetCurrPlayerMarbleIndex != null)
        {
            onSetCurrPlayerMarbleIndex.Invoke(CurrPlayerMarbleIndex);
        }
    }

    public PlayComponent_PlayerInfo SelfPlayer
    {
        get
        {
            return componentPlayerInfo[0];
        }
    }

    public PlayComponent_PlayerInfo OtherPlayer
    {
        get
        {
            return componentPlayerInfo[1];
        }
    }

    public PlayComponent_PlayerInfo GetPlayerByIndex(int index)
    {
        if (index >= 0 && index < componentPlayerInfo.Count)
        {
            return componentPlayerInfo[index];
        }
        return null; 
    }

    public bool IsSelfPlayerById(int playerId)
    {
        return playerId == GamePlayCenter.GetInstance().selfId;
    }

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

    public void SetIsWin(bool value)
    {
        IsWin = value;
    }

    public Action<int> onChangeLevelIndex;
    public void ChangeLevelIndex(int value)
    {
        CurrLevelIndex = value;
        if (CurrLevelIndex < 0)
        {
            CurrLevelIndex = 0;
        }
        if (onChangeLevelIndex != null)
        {
            onChangeLevelIndex.Invoke(CurrLevelIndex);
        }
    }

    public PlayerMarbleCtrl GetCurrPlayerMarble()
    {
        // Returns null when the current marble has no registered controller, and also when that
        // controller is not a PlayerMarbleCtrl.
        if (!componentLevelUnit.IsExistGameUnitCtrlDic(CurrPlayerMarble.uniqueId))
        {
            return null;
        }
        return componentLevelUnit.GetFromGameUnitCtrlDic(CurrPlayerMarble.uniqueId) as PlayerMarbleCtrl;
    }

    /// <summary>
    /// Tries from the current index to the end, then wraps to the start, and returns the first
    /// marble that is alive and not done this round. With 5 marbles and index 3, the order is 3, 4,
    /// 0, 1, 2. Returns -1 when none qualifies.
    /// </summary>
    public int GetNextCtrlMarble()
    {
        for (int i = CurrPlayerMarbleIndex; i < SelfPlayer.TotalMarbles.Count; i++)
        {
            if (SelfPlayer.GetMarbleIsAliveByIndex(i)
                && !SelfPlayer.TotalMarbles[i].isCurrRoundDone)
            {
                return i;
            }
        }
        for (int i = 0; i < CurrPlayerMarbleIndex; i++)
        {
            if (SelfPlayer.GetMarbleIsAliveByIndex(i)
                && !SelfPlayer.TotalMarbles[i].isCurrRoundDone)
            {
                return i;
            }
        }
        return -1;
    }

    public Action<int, int> onChangeCtrlHp;
    /// <summary>
    /// Clamps HP to the range 0 to the configured maximum: with a maximum of 3, HP 2 and a change
    /// of +5 give 3. Listeners get the clamped HP and the raw change. With showEffect false, HP
    /// changes without notifying.
    /// </summary>
    public void ChangeCtrlHp(int value, bool showEffect = true)
    {
        CurrCtrlHP += value;
        if (CurrCtrlHP > SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.maxCtrlHp)
        {
            CurrCtrlHP = SingletonInstance<GamePlayCenter>.GetInstance().CircleRegionLevel.maxCtrlHp;
        }
        if (CurrCtrlHP < 0)
        {
            CurrCtrlHP = 0;
        }
        if (showEffect)
        {
            onChangeCtrlHp.Invoke(CurrCtrlHP, value);
        }
    }

    public bool IsLevelComplete()
    {
        // The level counts as complete as soon as the second player is out; this needs at least
        // two players.
        return OtherPlayer.IsPlayerOut;
    }

    public bool IsPlayerAllMarbleOut()
    {
        // Returns true when no marble is both alive and unfinished, which includes an empty list.
        for (int i = 0; i < SelfPlayer.TotalMarbles.Count; i++)
        {
            if (SelfPlayer.GetMarbleIsAliveByIndex(i) && !SelfPlayer.TotalMarbles[i].isCurrRoundDone)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsCurrLastLevel
    {
        get
        {
            // Uses >=, so any index equal to or above MaxLevels counts as the last level.
            return CurrLevelIndex >= SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.MaxLevels;
        }
    }

    public enum CirclePlayGameState
    {
        PrePlay,
        PlayerCtrl,
        WaitResult,
        GameOver
    }
}
