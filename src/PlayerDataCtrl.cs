/// <summary>
/// Passes player data pushed by the server into the player data model.
/// </summary>
public class PlayerDataCtrl : SingletonInstance<PlayerDataCtrl> {
    public void GetPushPlayerData(S2CPlayerData data) {
        SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().SetPlayerData(data);
    }
}
