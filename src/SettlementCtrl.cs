/*
 * Requests the level settlement reward. On the reply, it marks the reward taken in SettlementModel
 * and then raises onGetSettleReward.
 */
using System;
using UnityEngine;

public class SettlementCtrl : SingletonInstance<SettlementCtrl> {
    public Action<S2CAnsGetPVESettleReward> onGetSettleReward;

    public void Send_GetSettleReward(LevelSettleRewardType type) {
        // Sends nothing once a reward has been taken, or for the big reward when LevelModel
        // disallows it.
        if (SingletonInstance<SettlementModel>.GetInstance().GetSettleRewardTimes > 0)
            return;
        if (type == LevelSettleRewardType.BigReward && !SingletonInstance<LevelModel>.GetInstance().CanGetBigReward)
            return;

        C2SGetPVESettleReward msg = new C2SGetPVESettleReward();
        msg.type = type;

        // Normal and unrecognised types use a multiplier of 1, and the multi reward uses 2.
        switch (type) {
            case LevelSettleRewardType.Normal:
                msg.multi = 1;
                break;
            case LevelSettleRewardType.MultiReward:
                msg.multi = 2;
                break;
            case LevelSettleRewardType.BigReward:
                // Unity's integer Random.Range excludes its upper bound, so the multiplier is 3, 4
                // or 5.
                msg.multi = UnityEngine.Random.Range(3, 6);
                break;
            default:
                msg.multi = 1;
                break;
        }
        msg.getResource = SingletonInstance<SettlementModel>.GetInstance().SettleGetResource;
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_GetPVESettleReward(msg);
    }

    public void Get_GetSettleReward(S2CAnsGetPVESettleReward msg) {
        SingletonInstance<SettlementModel>.GetInstance().GetSettleReward();

        if (onGetSettleReward != null)
            onGetSettleReward(msg);
    }

}
