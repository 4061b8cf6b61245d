/*
 * Persists a single mark time in the "EnergyRecovery" archive. A missing archive is created with
 * the mark set to AppTimeModel's current time, so the first mark is the moment the archive was
 * made. SetMarkTime overwrites the mark and saves immediately.
 */
using System;

namespace FakeServer
{
    //离线体力恢复
    class S_EnergyRecovery : SingletonInstance<S_EnergyRecovery>
    {
        string fileName = "EnergyRecovery";

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_EnergyRecovery>(fileName);

            if (LocalData == null)
            {
                LocalData = new PlayerData_EnergyRecovery();
                SetMarkTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime);

                SaveData();
            }
        }

        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }

        public PlayerData_EnergyRecovery LocalData { get; private set; }

        public PlayerData_EnergyRecovery GetData()
        {
            return PlayerData_EnergyRecovery.CopyData(LocalData);
        }

        public void SetMarkTime(DateTime time)
        {
            LocalData.markTime = time;
            SaveData();
        }
    }
}
