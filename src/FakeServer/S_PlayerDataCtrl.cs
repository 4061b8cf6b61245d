/*
 * Collects every model's data into one player-data message for the client, and grants rewards from
 * two kinds of ID. GetReward and GetRewardWithMulti read bundles from the CFG_Reward table and
 * pass coin, energy and marbles to the currency and bag controllers. GetSingleReward decodes one
 * ID through PlayerData_SingleReward into a single item. The list overloads apply each ID in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FakeServer
{
    class S_PlayerDataCtrl : SingletonInstance<S_PlayerDataCtrl>
    {
        /// <summary>
        /// Each field comes from that model's GetData; the push is one message holding all sixteen
        /// parts.
        /// </summary>
        public void PushPlayerData()
        {
            S2CPlayerData data = new S2CPlayerData();
            data.currency = S_CurrencyModel.GetInstance().GetData();
            data.levelDetail = S_LevelModel.GetInstance().GetData();
            data.story = S_StoryModel.GetInstance().GetData();
            data.guide = S_GuideModel.GetInstance().GetData();
            data.books = S_BooksModel.GetInstance().GetData();
            data.playerMonitor = S_PlayerMonitorModel.GetInstance().GetData();
            data.npcHawker = S_NPCHawkerModel.GetInstance().GetData();
            data.littleGame = S_LittleGameModel.GetInstance().GetData();
            data.oneNotice = S_OneNoticeModel.GetInstance().GetData();
            data.giftGirl = S_NPCGiftGirlModel.GetInstance().GetData();
            data.bag = S_BagModel.GetInstance().GetData();
            data.task = S_TaskModel.GetInstance().GetData();
            data.extralLevel = S_ExtraLevelModel.GetInstance().GetData();
            data.rewardLevel = S_RewardLevelModel.GetInstance().GetData();
            data.energyRecovery = S_EnergyRecovery.GetInstance().GetData();
            data.rank = S_RankModel.GetInstance().GetData();
            ServerMsgHandler.GetInstance().SendMsg_PushPlayerData(data);
        }

        #region 通用奖励获取

        public void GetReward(int rewardId, GetGameResourceWay way)
        {
            // Unknown reward IDs are ignored without error.
            if (!CFG_Reward.Contains(rewardId))
            {
                return;
            }
            CFG_Reward cfgReward = CFG_Reward.Get(rewardId);
            // Coin, energy and marbles are granted independently; zero amounts and empty or null
            // marble lists are skipped.
            if (cfgReward.coin > 0)
            {
                S_CurrencyCtrl.GetInstance().AddCoin(cfgReward.coin, way);
            }
            if (cfgReward.energy > 0)
            {
                S_CurrencyCtrl.GetInstance().AddEnergy(cfgReward.energy, way, true);
            }
            if (cfgReward.marbles != null && cfgReward.marbles.Count > 0)
            {
                S_BagCtrl.GetInstance().GetMarbles(cfgReward.marbles, way);
            }
        }
        public void GetRewardWithMulti(int rewardId, GetGameResourceWay way, int multi)
        {
            if (!CFG_Reward.Contains(rewardId))
            {
                return;
            }
            CFG_Reward cfgReward = CFG_Reward.Get(rewardId);
            // Coin and energy are scaled by multi; for example, 50 coins with multi 3 gives 150.
            // The marble list goes through MathTool.MultiList with the same factor.
            if (cfgReward.coin > 0)
            {
                S_CurrencyCtrl.GetInstance().AddCoin(cfgReward.coin * multi, way);
            }
            if (cfgReward.energy > 0)
            {
                S_CurrencyCtrl.GetInstance().AddEnergy(cfgReward.energy * multi, way, true);
            }
            if (cfgReward.marbles != null && cfgReward.marbles.Count > 0)
            {
                S_BagCtrl.GetInstance().GetMarbles(MathTool.MultiList(cfgReward.marbles, multi), way);
            }
        }
        /// <summary>
        /// Duplicate IDs in the list are granted once per occurrence.
        /// </summary>
        public void GetReward(List<int> rewardId, GetGameResourceWay way)
        {
            for (int i = 0; i < rewardId.Count; i++)
            {
                GetReward(rewardId[i], way);
            }
        }
        public void GetSingleReward(int rewardId, GetGameResourceWay way)
        {
            PlayerData_SingleReward reward = PlayerData_SingleReward.CreateByRewardId(rewardId);
            // Marble rewards expand para1 into para2 copies; for example, para1 7 and para2 3
            // gives [7, 7, 7], and a para2 of zero or less gives an empty list. Prop rewards and
            // any other type grant nothing here.
            switch (reward.type)
            {
                case RewardItemType.Coin:
                    S_CurrencyCtrl.GetInstance().AddCoin(reward.para1, way);
                    break;
                case RewardItemType.Energy:
                    S_CurrencyCtrl.GetInstance().AddEnergy(reward.para1, way, true);
                    break;
                case RewardItemType.Marble:
                    List<int> mList = new List<int>();
                    for (int i = 0; i < reward.para2; i++)
                    {
                        mList.Add(reward.para1);
                    }
                    S_BagCtrl.GetInstance().GetMarbles(mList, way);
                    break;
                case RewardItemType.Prop:
                    break;
            }
        }
        public void GetSingleReward(List<int> rewardId, GetGameResourceWay way)
        {
            for (int i = 0; i < rewardId.Count; i++)
            {
                GetSingleReward(rewardId[i], way);
            }
        }

        #endregion
    }
}
