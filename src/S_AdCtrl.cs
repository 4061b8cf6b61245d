/*
 * Handles the client's report that an ad was watched. WatchAd first updates the watch counter and
 * sends the statistics events, then grants whatever the ad was for, based on msg.type. Some ad
 * types call another controller that sends its own reply. Others build an S2CPushAdReward here,
 * either with only the type or with one number in intParas. The numbers in msg.para.intParas are
 * read by position, so each ad type needs the client to send them in a fixed order.
 */
using UnityEngine;

public class S_AdCtrl : SingletonInstance<S_AdCtrl>
{
    public void WatchAd(C2SWatchAd msg)
    {
        // The counter is incremented before it is read, so watchAdCount == 1 below means this is
        // the player's first ad. Reading it before the increment would shift the first-ad events
        // by one watch.
        SingletonInstance<FakeServer.S_PlayerMonitorModel>.GetInstance().AddWatchAdCount(1);
        bool isNewPlayer = SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().IsNewPlayer();
        bool isFirstWatch = SingletonInstance<FakeServer.S_PlayerMonitorModel>.GetInstance().LocalData.watchAdCount == 1;

        // A new player's first ad fires both new-player events, and later sends AD_PlayerFirstAd
        // as well.
        if (isNewPlayer && isFirstWatch)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().AD_NewPlayerFirstAd();
        }
        if (isNewPlayer)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().AD_NewPlayerEveryAd(msg.type);
        }
        SingletonInstance<DataStatisticsMgr>.GetInstance().AD_PlayerEveryAd_ID();
        SingletonInstance<DataStatisticsMgr>.GetInstance().AD_PlayerEveryAd_Type(msg.type);
        if (isFirstWatch)
        {
            SingletonInstance<DataStatisticsMgr>.GetInstance().AD_PlayerFirstAd();
        }
        // Ad types not listed here still count and send their statistics, but grant nothing.
        switch (msg.type)
        {
            case WatchAdType.ContinueLevel:
                SingletonInstance<S_GamePlayCtrl>.GetInstance().PVELevelContinue();
                break;
            case WatchAdType.ReplayRewardLevel:
                SingletonInstance<S_GamePlayCtrl>.GetInstance().ReplayRewardLevel();
                break;
            case WatchAdType.RefreshFruitGamePlay:
                SingletonInstance<FakeServer.S_NPCHawkerCtrl>.GetInstance().AdToRefreshFruitGame();
                break;
            case WatchAdType.PlayFruitGame:
                SingletonInstance<FakeServer.S_NPCHawkerCtrl>.GetInstance().PlayFruitGame(true);
                break;
            case WatchAdType.LittleGameContinue:
                // Needs three ints in intParas: the play type, the zone id and the level id, in
                // that order.
                SingletonInstance<S_LittleGameCtrl>.GetInstance().ContinueLittleGame((GamePlayType)msg.para.intParas[0], msg.para.intParas[1], msg.para.intParas[2]);
                break;
            case WatchAdType.LittleGameOpen:
                // isFree is false, so OpenLittleGame also sends the ad refresh statistic with the
                // mode's ad count.
                SingletonInstance<S_LittleGameCtrl>.GetInstance().OpenLittleGame((GamePlayType)msg.para.intParas[0], false);
                break;
            case WatchAdType.DoubleReward:
                // intParas[0] picks the double-reward source and intParas[1] is the reward id.
                // Only the LittleGame and Hawker sources grant anything; any other value is just
                // logged.
                DoubleRewardType doubleType = (DoubleRewardType)msg.para.intParas[0];
                switch (doubleType)
                {
                    case DoubleRewardType.LittleGame:
                    case DoubleRewardType.Hawker:
                        SingletonInstance<S_LittleGameCtrl>.GetInstance().GetLittleGameDoubleReward((DoubleRewardType)msg.para.intParas[0], msg.para.intParas[1]);
                        break;
                    default:
                        CustomDebug.LogError("undefined DoubleRewardType is : " + msg.para.intParas[0]);
                        break;
                }
                break;
            case WatchAdType.GetGiftGirlReward:
                SingletonInstance<FakeServer.S_NPCGiftGirlCtrl>.GetInstance().GetGift();
                break;
            case WatchAdType.OpenHawkerGift:
                SingletonInstance<FakeServer.S_NPCHawkerCtrl>.GetInstance().OpenGift();
                break;
            // The two settlement ad types push only the type, with no numbers.
            case WatchAdType.SettleMultiReward:
                {
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward);
                }
                break;
            case WatchAdType.SettleBigReward:
                {
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward);
                }
                break;
            case WatchAdType.EnergyNotEnough:
                {
                    // intParas[0] is the energy amount. It is added first and then echoed back in
                    // the push so that the client sees the same number.
                    SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().AddEnergy(msg.para.intParas[0], GetGameResourceWay.PrepareGameWatchAd, true);
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    pushReward.intParas.Add(msg.para.intParas[0]);
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward);
                }
                break;
            case WatchAdType.MultiConstTaskReward:
                {
                    SingletonInstance<FakeServer.S_TaskCtrl>.GetInstance().GetConstTaskReward(true);
                }
                break;
            case WatchAdType.MultiMainTaskReward:
                {
                    SingletonInstance<FakeServer.S_TaskCtrl>.GetInstance().GetMainTaskReward(true);
                }
                break;
            // BackRound and LittleGame_NextLevel change no state here; they only echo intParas[0]
            // back to the client.
            case WatchAdType.BackRound:
                {
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    pushReward.intParas.Add(msg.para.intParas[0]);
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward);
                }
                break;
            case WatchAdType.LittleGame_NextLevel:
                {
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    pushReward.intParas.Add(msg.para.intParas[0]);
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward);
                }
                break;
            case WatchAdType.RewardLevel_Enter:
                {
                    // The reward level is started before the push is sent, so the client is told
                    // only after the state has changed.
                    SingletonInstance<FakeServer.S_RewardLevelCtrl>.GetInstance().AdBeginRewardLevel(msg.para.intParas[0]);
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    pushReward.intParas.Add(msg.para.intParas[0]);
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward); 
                }
                break;
            case WatchAdType.ExtraLevel_Enter:
                {
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward);   //logic is in client
                }
                break;
            case WatchAdType.Energy_AdRecovery:
                {
                    // The push carries the amount returned by AdGetEnergy, not any value sent by
                    // the client.
                    int energy = SingletonInstance<FakeServer.S_EnergyRecoveryCtrl>.GetInstance().AdGetEnergy();
                    S2CPushAdReward pushReward = new S2CPushAdReward();
                    pushReward.type = msg.type;
                    pushReward.intParas.Add(energy);
                    SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushAdReward(pushReward);
                }
                break;
            case WatchAdType.Marble_AdUpgrade:
                {
                    // No push is built for this type here.
                    int marbleId = msg.para.intParas[0];

                    SingletonInstance<FakeServer.S_BooksCtrl>.GetInstance().AdUpgradeMarble(marbleId);
                }
                break;
        }
    }
}
