/*
 * Keeps two registries of level units keyed by uniqueId: one for the data objects and one for
 * their scene controllers. Controllers are keyed by their unitInfo's id, so callers such as
 * GetCurrPlayerMarble can find a controller from a data id alone.
 */
using System.Collections.Generic;
using System.Linq;

public class PlayComponent_LevelUnit : PlayComponent_Base
{
    public PlayComponent_LevelUnit()
    {

    }

    private Dictionary<int, GameUnitInfo> gameUnitInfoDic = new Dictionary<int, GameUnitInfo>();
    /// <summary>
    /// Returns the live dictionary, so changes made through it change the registry.
    /// </summary>
    public Dictionary<int, GameUnitInfo> TotalGameUnitInfo
    {
        get
        {
            return gameUnitInfoDic;
        }
    }
    /// <summary>
    /// Adding an id that is already present is ignored, so the first entry registered wins.
    /// </summary>
    public void AddToGameUnitInfoDic(GameUnitInfo unitInfo)
    {
        if (!gameUnitInfoDic.ContainsKey(unitInfo.uniqueId))
        {
            gameUnitInfoDic.Add(unitInfo.uniqueId, unitInfo);            
        }
    }
    public void RemoveFromGameUnitInfoDic(int uniqueId)
    {
        if (gameUnitInfoDic.ContainsKey(uniqueId))
        {
            gameUnitInfoDic.Remove(uniqueId);
        }
    }
    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public GameUnitInfo GetFromGameUnitInfoDic(int uniqueId)
    {
        if (IsExistGameUnitInfoDic(uniqueId))
        {
            return gameUnitInfoDic[uniqueId];
        }
        return null;
    }
    public bool IsExistGameUnitInfoDic(int uniqueId)
    {
        return gameUnitInfoDic.ContainsKey(uniqueId);
    }
    private void ClearGameUnitInfo()
    {
        gameUnitInfoDic.Clear();
    }

    private Dictionary<int, GameUnitCtrl> gameUnitCtrlDic = new Dictionary<int, GameUnitCtrl>();
    public Dictionary<int, GameUnitCtrl> TotalGameUnitCtrl
    {
        get
        {
            return gameUnitCtrlDic;
        }
    }
    public void OrderDic()
    {
        // Builds a new dictionary by inserting entries in ascending id order and replaces the
        // field. A reference taken earlier from TotalGameUnitCtrl still points to the old
        // dictionary.
        gameUnitCtrlDic = gameUnitCtrlDic.OrderBy(p => p.Key).ToDictionary(o => o.Key, p => p.Value);
    }
    public void AddToGameUnitCtrlDic(GameUnitCtrl unitCtrl)
    {
        if (!gameUnitCtrlDic.ContainsKey(unitCtrl.unitInfo.uniqueId))
        {
            gameUnitCtrlDic.Add(unitCtrl.unitInfo.uniqueId, unitCtrl);
        }
    }
    public void RemoveFromGameUnitCtrlDic(int uniqueId)
    {
        if (gameUnitCtrlDic.ContainsKey(uniqueId))
        {
            gameUnitCtrlDic.Remove(uniqueId);
        }
    }
    public GameUnitCtrl GetFromGameUnitCtrlDic(int uniqueId)
    {
        if (IsExistGameUnitCtrlDic(uniqueId))
        {
            return gameUnitCtrlDic[uniqueId];
        }
        return null;
    }
    public bool IsExistGameUnitCtrlDic(int uniqueId)
    {
        return gameUnitCtrlDic.ContainsKey(uniqueId);
    }
    private void ClearGameUnitCtrl()
    {
        gameUnitCtrlDic.Clear();
    }
}
