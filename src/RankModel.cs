/*
 * Holds the player's rank record and, per play type, the rank from before the latest update. At
 * instancing, LastRank is filled from the current record, so the two match until the first update.
 * UpdateData copies the old ranks before replacing the record, which lets callers compare the old
 * rank with the new one.
 */
using System.Collections.Generic;

public class RankModel : SingletonInstance<RankModel> {
    public override void OnInstance() {
        base.OnInstance();
        Rank = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.rank;
        SetLastRank();
    }

    public PlayerData_Rank Rank {
        get;
        private set;
    }

    public Dictionary<GamePlayType, int> LastRank {
        get;
        private set;
    }

    //--------------------------------
    public PlayerData_Rank_Detail GetRankDetail(GamePlayType playType) {
        for (int i = 0; i < Rank.details.Count; i++) {
            if (Rank.details[i].playType == playType)
                return Rank.details[i];
        }
        return null;
    }

    /// <summary>
    /// Returns false when the play type has no entry. Otherwise only a point total strictly above
    /// the stored one counts, so 100 against a stored 100 does not.
    /// </summary>
    public bool CanUpdateRank(GamePlayType playType, int point) {
        PlayerData_Rank_Detail data = GetRankDetail(playType);
        if (data == null)
            return false;
        else
            return data.myPoint < point;
    }

    public void UpdateData(S2CUpdateRank msg) {
        SetLastRank();
        Rank = msg.data;
    }

    //--
    private void SetLastRank() {
        if (LastRank == null) {
            LastRank = new Dictionary<GamePlayType, int>();
        }


        for (int i = 0; i < Rank.details.Count; i++) {
            if (LastRank.ContainsKey(Rank.details[i].playType))
                LastRank[Rank.details[i].playType] = Rank.details[i].myRank;
            else
                LastRank.Add(Rank.details[i].playType, Rank.details[i].myRank);
        }
    }
}
