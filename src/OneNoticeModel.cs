/// <summary>
/// Holds the one-time notice record, first taken from player data at instancing and later replaced
/// whole by server updates.
/// </summary>
public class OneNoticeModel : SingletonInstance<OneNoticeModel> {
    public override void OnInstance() {
        base.OnInstance();
        OneNotice = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.oneNotice;
    }

    public PlayerData_OneNotice OneNotice {
        get;
        private set;
    }

    //-----------------------------
    public void UpdateData(PlayerData_OneNotice data) {
        OneNotice = data;
    }
}
