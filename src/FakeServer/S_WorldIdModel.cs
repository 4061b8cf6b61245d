/*
 * Loads or creates one player's PlayerData_WorldId from the "WorldId" archive and exposes it
 * through LocalData. No member of this class writes currMarbleId after the record is first
 * created.
 */
namespace FakeServer
{
    class S_WorldIdModel:SingletonInstance<S_WorldIdModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }
        private string fileName = "WorldId";

        public PlayerData_WorldId LocalData { get; private set; }
        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_WorldId>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_WorldId();
                SaveData();
            }

        }
        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }
    }

    /// <summary>
    /// The archived record: a GameArchiveDataBase with one int field, which stays at its default on
    /// a new record.
    /// </summary>
    public class PlayerData_WorldId : GameArchiveDataBase
    {
        public int currMarbleId;
    }
}
