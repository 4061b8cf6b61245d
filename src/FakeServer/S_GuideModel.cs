/*
 * Records which one-time guide ids have been shown, loading them from the "Guide" JSON archive
 * when the singleton is created and saving after each new id. Callers read a copy through GetData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FakeServer
{
    public class S_GuideModel : SingletonInstance<S_GuideModel> 
    {
        private string fileName = "Guide";
        public PlayerData_Guide LocalData { get; private set; }

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = GameArchiveManager.GetInstance().GetJsonData<PlayerData_Guide>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_Guide();
                SaveData();
            }
        }
        private void SaveData()
        {
            GameArchiveManager.GetInstance().SaveLocalData(LocalData, fileName);
        }

        public PlayerData_Guide GetData()
        {
            return PlayerData_Guide.CopyData(LocalData);
        }

        public void AddToOneTimesGuide(int id)
        {
            // A repeated id returns without saving, so each id is stored at most once.
            if(LocalData.oneTimeGuide.Contains(id))
            {
                return;
            }
            LocalData.oneTimeGuide.Add(id);
            SaveData();
        }
    }

    public class PlayerData_Guide : GameArchiveDataBase
    {
        public List<int> oneTimeGuide = new List<int>();

        /// <summary>
        /// The ids go into a new list, so the returned copy can be edited without touching the
        /// stored data.
        /// </summary>
        public static PlayerData_Guide CopyData(PlayerData_Guide data)
        {
            PlayerData_Guide copy = new PlayerData_Guide();
            copy.oneTimeGuide.AddRange(data.oneTimeGuide);
            return copy;
        }
    }

}
