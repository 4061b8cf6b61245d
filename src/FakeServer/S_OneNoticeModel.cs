/*
 * Keeps a player's record of notices that have been shown, in the "OneNotice" archive: zone-unlock
 * ids, new-glove ids and the highest marble quality noticed. Each Add method saves only when it
 * actually adds or raises a value. This lets callers report the same event again and again without
 * extra writes.
 */
namespace FakeServer
{
    public class S_OneNoticeModel: SingletonInstance<S_OneNoticeModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }
        private string fileName = "OneNotice";
        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_OneNotice>(fileName);
            if (LocalData == null)
            {
                LocalData = new PlayerData_OneNotice();
                SaveData();
            }
        }
        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }
        public PlayerData_OneNotice LocalData { get; private set; }
        public PlayerData_OneNotice GetData()
        {
            return PlayerData_OneNotice.CopyData(LocalData);
        }

        /// <summary>
        /// The id lists work as sets: adding an id that is already listed does nothing.
        /// </summary>
        public void AddToZoneUnlock(int id)
        {
            if (LocalData.unlockZoneNoticeId.Contains(id))
                return;
            LocalData.unlockZoneNoticeId.Add(id);
            SaveData();
        }
        public void AddToNewGloveNotice(int gloveId)
        {
            if (!LocalData.newGloveNoticeId.Contains(gloveId))
            {
                LocalData.newGloveNoticeId.Add(gloveId);
                SaveData();
            }
        }
        public void SetNewMarbleQualityNotice(int quality)
        {
            // Keeps only the highest quality seen; a lower or equal value is ignored and nothing
            // is saved.
            if (LocalData.newMarbleQualityNotice < quality)
            {
                LocalData.newMarbleQualityNotice = quality;
                SaveData();
            }
        }
    }
}
