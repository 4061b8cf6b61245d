/*
 * Processes main-line level completion and settlement rewards. PassLevel acts only on the first
 * pass of a level. It records the pass and queues any branch level the pass unlocks as a reward
 * level. If the pass completes the zone through a main-line level, it also opens the zone's extra
 * mode and refreshes the notice data and the fruit game. Finally it pushes the pass to the client.
 * Settlement rewards scale coins, energy and marbles by a multiplier; a big-reward claim costs 10
 * points and a multiplied claim earns 2.
 */
using FakeServer;
using System.Collections.Generic;
using UnityEngine;

namespace FakeServer
{
    internal class S_LevelCtrl : SingletonInstance<S_LevelCtrl>
    {
        public void PassLevel(int zoneId, int levelId)
        {
            // A repeat pass of a level already passed changes nothing and sends nothing.
            if (SingletonInstance<S_LevelModel>.GetInstance().IsLevelPass(zoneId, levelId) == false)
            {
                SingletonInstance<S_LevelModel>.GetInstance().AddPassLevel(zoneId, levelId);
                //将分岔关卡增加到奖励关卡里
                SingletonInstance<S_RewardLevelCtrl>.GetInstance().AddRewardLevel(SingletonInstance<S_LevelModel>.GetInstance().GetUnlockBranchByMain(zoneId, levelId));
                //如果是主线最后一关，则分别去添加模式里的
                //这里为什么不等领取奖励，或者分岔关卡通过后再放入呢？因为额外模式消息会以通知ui通知到领取主界面
                //如果延迟到那时，红点和通知就会看不到
                if (SingletonInstance<S_LevelModel>.GetInstance().IsPassZone(zoneId))
                {
                    // Branch levels are excluded, so finishing a zone by way of a branch does not
                    // open the extra mode or refresh the notice and fruit game.
                    if (SingletonInstance<S_LevelModel>.GetInstance().IsBranchLevel(zoneId, levelId) == false)
                    {
                        SingletonInstance<S_ExtraLevelCtrl>.GetInstance().AddZone(zoneId);
                    }
                    //通关了，数据加1
                    if (SingletonInstance<S_LevelModel>.GetInstance().IsBranchLevel(zoneId, levelId) == false)
                    {
                        SingletonInstance<S_OneNoticeCtrl>.GetInstance().UpdateData();
                        //这个系统是关卡开了就开了，没有进程推进概念
                        SingletonInstance<S_NPCHawkerCtrl>.GetInstance().AutoRefreshFruitGame(true);
                    }
                }
                S2CPushPassLevel msg = new S2CPushPassLevel();
                msg.zoneId = zoneId;
                msg.levelId = levelId;
                SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_PushPassLevel(msg);
            }
        }
        #region 通关后奖励相关

        /// <summary>
        /// 改变大奖关卡的进度
        /// </summary>
        /// <param name="value"></param>
        public void ChangeBigRewardPoint(int value)
        {
            SingletonInstance<S_LevelModel>.GetInstance().ChangeBigRewardPoint(value);
            S2CUpdateSettleBigRewardPoint msg = new S2CUpdateSettleBigRewardPoint();
            msg.point = SingletonInstance<S_LevelModel>.GetInstance().LocalData.bigRewardPoint;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_UpdateSettleBigRewardPoint(msg);
        }
        /// <summary>
        /// 取关卡领取大奖关卡的进度
        /// </summary>
        /// <param name="msg"></param>
        public void GetLevelSettleReward(C2SGetPVESettleReward msg)
        {
            if (msg.type == LevelSettleRewardType.BigReward)
            {
                if (SingletonInstance<S_LevelModel>.GetInstance().CanGetBigReward == false)
                {
                    return;
                }
                // A big-reward claim is refused unless CanGetBigReward is true, and otherwise
                // costs 10 points before the resources are granted.
                ChangeBigRewardPoint(-10);
            }

            // Example: TotalCoin 50 with multi 3 grants 150 coins; energy is multiplied the same
            // way, and marbles go through MathTool.MultiList with the same multiplier.
            SingletonInstance<S_CurrencyCtrl>.GetInstance().AddCoin(msg.getResource.TotalCoin * msg.multi,GetGameResourceWay.NormalLevelSettleReward);
            // Energy is added with sendMsg true, so the client gets one currency update for the
            // coins and another for the energy.
            SingletonInstance<S_CurrencyCtrl>.GetInstance().AddEnergy(msg.getResource.TotalEnergy * msg.multi, GetGameResourceWay.NormalLevelSettleReward, true);
            List<int> tempList = MathTool.MultiList(msg.getResource.TotalMarble, msg.multi);
            SingletonInstance<S_BagCtrl>.GetInstance().GetMarbles(tempList, GetGameResourceWay.NormalLevelSettleReward);
            //返回结果
            S2CAnsGetPVESettleReward msgAns = new S2CAnsGetPVESettleReward();
            msgAns.type = msg.type;
            msgAns.multi = msg.multi;
            msgAns.getResource = msg.getResource;
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsGetPVESettleReward(msgAns);
            
            // The 2-point bonus for a multiplied claim is applied after the answer is sent, so it
            // reaches the client as a separate big-reward point update.
            if (msg.type == LevelSettleRewardType.MultiReward)
            {
                ChangeBigRewardPoint(+2);
            }
        }
        #endregion
    }
}
