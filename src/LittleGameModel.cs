/*
 * Rules and state for unlockable mini-game modes, kept as one detail entry per unlocked type in
 * the player data's littleGame list. It decides whether a type can be added, opened with a free or
 * ad use, replayed or started at a given level. It also records pass progress. All changes are
 * made in place on the detail objects, and none of these methods saves anything.
 */
using UnityEngine;

public class LittleGameModel : SingletonInstance<LittleGameModel>
{
    public override void OnInstance()
    {
        base.OnInstance();

        // The reference is taken once when the singleton is created, so changes made here land in
        // that player data object.
        LittleGame = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.littleGame;
    }
     
    public PlayerData_LittleGame LittleGame { get; private set; }

    /// <summary>
    /// A type counts as unlocked exactly when a detail entry with that type exists.
    /// </summary>
    public bool IsPlayTypeUnlock(GamePlayType type)
    {
        for (int i = 0; i< LittleGame.detail.Count; i++)
        {
            if (type == LittleGame.detail[i].type)
            {
                return true;
            }
        }
        return false;
    }

    public bool CanAddPlayType(GamePlayType type)
    {
        if (IsPlayTypeUnlock(type))
        {
            return false;
        }

        // Only the three base modes can be added; their level variants and other types cannot.
        if (type == GamePlayType.Jump || type == GamePlayType.Circle || type== GamePlayType.Wall)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first matching entry, or null when the type was never unlocked.
    /// </summary>
    public PlayerData_LittleGameDetail GetPlayTypeDetail(GamePlayType type)
    {
        for (int i = 0; i< LittleGame.detail.Count; i++)
        {
            if (type == LittleGame.detail[i].type)
            {
                return LittleGame.detail[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Needs an unlocked type; CanOpenPlay checks that before calling. For example, with ADTimes 3,
    /// an adTimes of 2 passes and 3 fails. Types other than the three modes always fail.
    /// </summary>
    public bool CanOpenPlay_Ad(GamePlayType type)
    {
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail.open)
        {
            return false;
        }
        if (type == GamePlayType.Jump)
        {
            if (detail.adTimes < SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.ADTimes)
            {
                return true;
            }
        }
        else if (type == GamePlayType.Circle)
        {
            if (detail.adTimes < SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.ADTimes)
            {
                return true;
            }
        }
        else if (type == GamePlayType.Wall)
        {
            if (detail.adTimes < SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.ADTimes)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same rule as the ad check, but uses freeTimes against each mode's freeTimes limit.
    /// </summary>
    public bool CanOpenPlay_Free(GamePlayType type)
    {
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail.open)
        {
            return false;
        }
        if (type == GamePlayType.Jump)
        {
            if (detail.freeTimes < SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.freeTimes)
            {
                return true;
            }
        }
        else if (type == GamePlayType.Circle)
        {
            if (detail.freeTimes < SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.freeTimes)
            {
                return true;
            }
        }
        else if (type == GamePlayType.Wall)
        {
            if (detail.freeTimes < SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.freeTimes)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlock and the open flag are checked first, so the quota checks below only run for an
    /// unlocked, closed mode.
    /// </summary>
    public bool CanOpenPlay(GamePlayType type, bool isFree)
    {
        if (!IsPlayTypeUnlock(type))
        {
            return false;
        }
        if (GetPlayTypeDetail(type).open)
        {
            return false;
        }

        if (isFree)
        {
            if (CanOpenPlay_Free(type))
            {
                return true;
            }
        }
        else
        {
            if (CanOpenPlay_Ad(type))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only Jump, Circle and Wall can be replayed. Wall and Circle are also blocked while
    /// GamePlayCenter's matching replay flag is set.
    /// </summary>
    public bool CanReplay(GamePlayType type)
    {
        if (!IsPlayTypeUnlock(type))
        {
            return false;
        }

        if (type == GamePlayType.Wall)
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().isWallReplay)
            {
                return false;
            }
        }
        else if (type == GamePlayType.Circle)
        {
            if (SingletonInstance<GamePlayCenter>.GetInstance().isCircleReplay)
            {
                return false;
            }
        }
        else if (type != GamePlayType.Jump)
        {
            return false;
        }

        // replayTimes is reset by OpenPlayType, so each opening allows replays at counts 0 and 1,
        // and a third is refused.
        if (GetPlayTypeDetail(type).replayTimes >= 2)
        {
            return false;
        }

        return true;
    }

    public bool IsOpen(GamePlayType type)
    {
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail != null)
        {
            return detail.open;
        }
       
        return false;
    }

    /// <summary>
    /// Only the next level is allowed. With passLevelIndex 0 only index 1 passes; after passing 3,
    /// only 4 does.
    /// </summary>
    public bool CanSartLevelIndex(GamePlayType type, int levelIndex)
    {
        if (!IsOpen(type))
        {
            return false;
        }

        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail != null)
        {
            return (levelIndex - detail.passLevelIndex) == 1;
        }

        return false;
    }

    /// <summary>
    /// Types other than the three modes, or types that were never unlocked, report false.
    /// </summary>
    public bool IsPassAll(GamePlayType playType)
    {
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(playType);
        if (detail != null) 
        {
            if(playType == GamePlayType.Jump)
            {
                return detail.passLevelIndex >= SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.MaxLevels;
            }
            else if (playType == GamePlayType.Circle)
            {
                return detail.passLevelIndex >= SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.MaxLevels;
            }
            else if (playType == GamePlayType.Wall)
            {
                return detail.passLevelIndex >= SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.MaxLevels;
            }
        }
        return false;
    }

    /// <summary>
    /// Opening spends one free or ad use and resets replays, pass progress and para01.
    /// maxPassLevelIndex is kept across openings.
    /// </summary>
    public void OpenPlayType(GamePlayType type, bool isFree)
    {
        if (    !CanOpenPlay(type, isFree))
        {
            return;
        }

        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail != null)
        {
            detail.open = true;
            detail.replayTimes = 0;
            if (isFree)
            {
                detail.freeTimes++;
            }
            else
            {
                detail.adTimes++;
            }

            detail.passLevelIndex = 0;
            detail.para01 = 0;

        }
    }

    /// <summary>
    /// Closing only clears the flag; use counts and progress stay for the next check.
    /// </summary>
    public void ClosePlayType(GamePlayType type)
    {
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail != null)
        {
            detail.open = false;
        }
    }

    /// <summary>
    /// Reopens without spending a free or ad use and without resetting progress, counting one
    /// replay instead.
    /// </summary>
    public void Replay(GamePlayType type)
    {
        if (!CanReplay(type))
        {
            return;
        }
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail != null)
        {
            detail.open = true;
            detail.replayTimes++;
        }
    }

    /// <summary>
    /// The new entry starts closed with the detail type's default counts.
    /// </summary>
    public void AddNewPlayType( GamePlayType type)
    {
        if (CanAddPlayType(type))
        {
            PlayerData_LittleGameDetail detail = new PlayerData_LittleGameDetail();           

            detail.type = type;
            LittleGame.detail.Add(detail);
        }
    }

    /// <summary>
    /// isSet replaces the pass index, otherwise value is added, and maxPassLevelIndex only ever
    /// rises. For example, with max 5, setting 3 gives pass 3 and max 5, and adding 4 then gives
    /// pass 7 and max 7.
    /// </summary>
    public void ChangePassLeveIndex(GamePlayType type, int value, bool isSet)
    {
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail != null)
        {
            if (isSet)
            {
                detail.passLevelIndex = value;
            }
            else
            {
                detail.passLevelIndex+=value;
            }
            
            if(detail.passLevelIndex > detail.maxPassLevelIndex)
            {
                detail.maxPassLevelIndex = detail.passLevelIndex;
            }
        }
    }

    /// <summary>
    /// OpenPlayType resets para01 to 0; only the wall game-over sets it.
    /// </summary>
    public void SetPara(GamePlayType type, int para01)
    {
        PlayerData_LittleGameDetail detail = GetPlayTypeDetail(type);
        if (detail != null)
        {
            detail.para01 = para01 ;
        }
    }
}
