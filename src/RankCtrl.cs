/// <summary>
/// Forwards rank updates from the server to RankModel.
/// </summary>
public class RankCtrl : SingletonInstance<RankCtrl> {
    public void UpdateData(S2CUpdateRank msg) {
        SingletonInstance<RankModel>.GetInstance().UpdateData(msg);
    }
}
