/*
 * Keeps the saved list of unit ids the player has not found yet and answers which unit owns a
 * given content id. It loads the data when the singleton is first created. When nothing is saved,
 * it seeds the list with every configured unit id and saves it right away.
 */
using System.Collections.Generic;
using UnityEngine;

using SuperConfig;

public class LevelUnitFoundModel : SingletonInstance<LevelUnitFoundModel>
{
    private string fileName = "LevelUnitFound";
    public override void OnInstance()
    {
        base.OnInstance();

        LoadData();
    }

    private void LoadData()
    {
        LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_LevelUnitFound>(fileName);
        // With no saved data, every unit in CFG_LevelUnitFound starts as not found.
        if (LocalData == null)
        {
            LocalData = new PlayerData_LevelUnitFound();
            for (int i = 0; i < ConfigDataBase<CFG_LevelUnitFound>.All.Count; i++)
            {
                LocalData.notFoundUnits.Add(ConfigDataBase<CFG_LevelUnitFound>.All[i].id);
            }
            
            SaveData();
        }
    }

    private void SaveData()
    {
        SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
    }

    public PlayerData_LevelUnitFound LocalData { get; private set; }

    public bool IsNotFound(int id)
    {
        return LocalData.notFoundUnits.Contains(id);
    }

    /// <summary>
    /// Returns the id of the first config entry whose contents list contains id, or -1 when none
    /// does.
    /// </summary>
    public int GetOwnerByContents( int id)
    {
        for (int i = 0; i < ConfigDataBase<CFG_LevelUnitFound>.All.Count; i++)
        {
            if (ConfigDataBase<CFG_LevelUnitFound>.All[i].contents.Contains(id))
            {
                return ConfigDataBase<CFG_LevelUnitFound>.All[i].id;
            }
        }
        return -1;
    }


    /// <summary>
    /// Saves only when an id was actually removed, so repeated calls cost nothing.
    /// </summary>
    public void RemoveNotFound(int id)
    {
        if (LocalData.notFoundUnits.Contains(id))
        {
            LocalData.notFoundUnits.Remove(id);
            SaveData();
        }
    }

}
