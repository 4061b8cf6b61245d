/*
 * Saved form of the unit ids the player has not found yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData_LevelUnitFound : GameArchiveDataBase
{
    public List<int> notFoundUnits = new List<int>();
    
}
