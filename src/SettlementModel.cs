/*
 * Builds the end-of-level reward summary after a PVE game ends. SetSettlementData stores the
 * server answer, reads the level's reward config and the play state held by GamePlayCenter, and
 * fills up to four parts of a fresh GameSettle_GetResource. It then calls SetData to fold those
 * parts into totals. The base level reward is built whenever the level's reward id exists in
 * config, and is halved on a loss. The out-marble, hole and level reward-unit parts are built only
 * on a win, so on a loss they stay null. GetSettleRewardTimes counts calls to GetSettleReward and
 * is reset by each new settlement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SettlementModel : SingletonInstance<SettlementModel>
{
    //外部数据接口
    public override void OnInstance()
    {
        base.OnInstance();
    }

    //自有数据存放及操作
    public S2CAnsGameOverPVE SettlementData { get; private set; }

    public GameSettle_GetResource SettleGetResource { get; private set; }

    public int GetSettleRewardTimes { get; private set; }

    /// <summary>
    /// 关卡基础奖励,欲望调度,坑洞奖励,关卡奖励
    /// </summary>
    public void SetSettlementData(S2CAnsGameOverPVE data)
    {
        SettlementData = data;
        // The claim counter starts again at zero for every settlement; GetSettleReward is the only
        // other place it changes.
        GetSettleRewardTimes = 0;

        // A new instance each time, so any part not assigned below stays null and SetData skips
        // it.
        SettleGetResource = new GameSettle_GetResource();

        //关卡基础奖励
        SettleGetResource.levelBase = new GameSettle_GetResource_LevelBase();
        // When the level's reward id is not in CFG_Reward, levelBase keeps zero coin, zero energy
        // and an empty marble list.
        if (SuperConfig.ConfigDataBase<CFG_Reward>.Contains(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.levelReward))
        {
            float tinyLevelCoinPer = SettlementData.isWin ? 1 : 0.5f;//闯关失败奖励减少
            CFG_Reward reward = SuperConfig.ConfigDataBase<CFG_Reward>.Get(SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel.levelReward);
            // The cast truncates toward zero. For example, reward.coin 5 on a loss gives 2.5,
            // which becomes 2.
            SettleGetResource.levelBase.fixedCoin = (int)(reward.coin * tinyLevelCoinPer);
            // Keeps at least 1 when the config gives a positive amount but halving truncated it to
            // 0. For example, coin 1 on a loss gives 0.5, then 0, then 1.
            if (reward.coin > 0 && SettleGetResource.levelBase.fixedCoin == 0)
            {
                SettleGetResource.levelBase.fixedCoin = 1;
            }
            SettleGetResource.levelBase.fixedEnergy = (int)(reward.energy * tinyLevelCoinPer);
            if (reward.energy > 0 && SettleGetResource.levelBase.fixedEnergy == 0)
            {
                SettleGetResource.levelBase.fixedEnergy = 1;
            }

            if (SettlementData.isWin)
            {
                //闯关失败不给弹珠
                if (reward.marbles != null)
                {
                    SettleGetResource.levelBase.marbles.AddRange(reward.marbles);
                }
            }
        }

        //闯关成功才给
        if (SettlementData.isWin)
        {
            //欲望调度,按个给予奖励
            SettleGetResource.outMarble = new GameSettle_GetResource_OutMarble();
            // Each entry in SelfOutMarble adds that marble's coinReward, so an id listed twice is
            // paid twice.
            for (int i = 0; i < SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.SelfOutMarble.Count; i++)
            {
                SettleGetResource.outMarble.fixedCoin += SuperConfig.ConfigDataBase<CFG_Marble>.Get(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.SelfOutMarble[i]).coinReward;
            }
            // Killed marble ids are handed out as marble rewards; SetData later drops any id that
            // is not in CFG_Marble.
            SettleGetResource.outMarble.marbles.AddRange(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.SelfKillMarble);

            //坑洞奖励(释放回调)
            SettleGetResource.holeRewardUnit = new GameSettle_GetResource_RewardUnit();
            // Each id is looked up in CFG_RewardUnit, and its rewardType picks the field that
            // rewardPara is added to. MarbleMul and unlisted types add nothing here.
            for (int i = 0; i < SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.GetHoleRewardUnit.Count; i++)
            {
                CFG_RewardUnit reward = SuperConfig.ConfigDataBase<CFG_RewardUnit>.Get(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.GetHoleRewardUnit[i]);
                switch ((LevelRewardUnitType)reward.rewardType)
                {
                    case LevelRewardUnitType.MarbleMul:
                        {

                        }
                        break;
                    case LevelRewardUnitType.FixedCoin:
                        {
                            // rewardPara is a float truncated per unit before summing, so two
                            // units of 2.7 give 4, not 5.
                            SettleGetResource.holeRewardUnit.fixedCoin += (int)reward.rewardPara;
                        }
                        break;
                    case LevelRewardUnitType.CoinAdd:
                        {
                            // coinAdd is summed as a rate and is only applied to the coin total in
                            // SetData.
                            SettleGetResource.holeRewardUnit.coinAdd += reward.rewardPara;
                        }
                        break;
                    case LevelRewardUnitType.Energy:
                        {
                            SettleGetResource.holeRewardUnit.fixedEnergy += (int)reward.rewardPara;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Marbles from hole units come from their own list in GamePlayCtrl, not from the
            // CFG_RewardUnit entries.
            SettleGetResource.holeRewardUnit.marbles.AddRange(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.GetMarbleFromHoleRewardUnit);

            //关卡奖励单元奖励
            SettleGetResource.levelRewardUnit = new GameSettle_GetResource_RewardUnit();
            // Uses the same type mapping as the hole loop, but accumulates into the separate
            // levelRewardUnit.
            for (int i = 0; i < SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.LevelRewardUnit.Count; i++)
            {
                CFG_RewardUnit reward = SuperConfig.ConfigDataBase<CFG_RewardUnit>.Get(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.LevelRewardUnit[i]);
                switch ((LevelRewardUnitType)reward.rewardType)
                {
                    case LevelRewardUnitType.MarbleMul:
                        {

                        }
                        break;
                    case LevelRewardUnitType.FixedCoin:
                        {
                            SettleGetResource.levelRewardUnit.fixedCoin += (int)reward.rewardPara;
                        }
                        break;
                    case LevelRewardUnitType.CoinAdd:
                        {
                            SettleGetResource.levelRewardUnit.coinAdd += reward.rewardPara;
                        }
                        break;
                    case LevelRewardUnitType.Energy:
                        {
                            SettleGetResource.levelRewardUnit.fixedEnergy += (int)reward.rewardPara;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Totals exist only after this call, so it must run after every part above has been built.
        SettleGetResource.SetData();
    }
    /// <summary>
    /// Only raises the counter; nothing is granted here.
    /// </summary>
    public void GetSettleReward()
    {
        GetSettleRewardTimes++;
    }
}
/// <summary>
/// Holds the four reward parts together with the totals that SetData derives from them.
/// </summary>
public class GameSettle_GetResource
{
    public int TotalCoin { get; private set; }

    public int TotalEnergy { get; private set; }

    public List<int> TotalMarble { get; private set; }

    public GameSettle_GetResource_LevelBase levelBase;//基础

    public GameSettle_GetResource_OutMarble outMarble;//欲望调度

    public GameSettle_GetResource_RewardUnit holeRewardUnit;//坑洞奖励

    public GameSettle_GetResource_RewardUnit levelRewardUnit;//关卡奖励单元

    /// <summary>
    /// SetSettlementData calls this on a freshly created instance, so TotalEnergy, which is only
    /// ever added to here, starts from 0.
    /// </summary>
    public void SetData()
    {
        int totalCoin = 0;
        float totalCoinAdd = 0;
        TotalMarble = new List<int>();
        
        if (levelBase != null)
        {
            totalCoin += levelBase.fixedCoin;
            TotalEnergy += levelBase.fixedEnergy;
            TotalMarble.AddRange(levelBase.marbles);
        }
        if (outMarble != null)
        {
            totalCoin += outMarble.fixedCoin;
            TotalMarble.AddRange(outMarble.marbles);
        }
        if (holeRewardUnit != null)
        {
            totalCoin += holeRewardUnit.fixedCoin;
            totalCoinAdd += holeRewardUnit.coinAdd;
            TotalEnergy += holeRewardUnit.fixedEnergy;
            TotalMarble.AddRange(holeRewardUnit.marbles);
        }
        if (levelRewardUnit != null)
        {
            totalCoin += levelRewardUnit.fixedCoin;
            totalCoinAdd += levelRewardUnit.coinAdd;
            TotalEnergy += levelRewardUnit.fixedEnergy;
            TotalMarble.AddRange(levelRewardUnit.marbles);
        }
        //总的给予金币进行一个向上取整
        int addCoin = (int)(totalCoinAdd * totalCoin);//向下取整
        if (addCoin < totalCoinAdd * totalCoin)
        {
            addCoin += 1;
        }
        TotalCoin = totalCoin + addCoin;

        // Stepping i back after RemoveAt keeps the element that shifts into slot i from being
        // skipped. For example, in [3, 99, 5] with 99 invalid, 5 is still checked.
        for (int i = 0; i < TotalMarble.Count; i++)//排除掉非法ID
        {
            if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(TotalMarble[i]))
            {
                TotalMarble.RemoveAt(i);
                i--;
            }
        }

        //从小到大排序
        MathTool.QuickSort(TotalMarble, 0, TotalMarble.Count - 1);
    }
}
/// <summary>
/// Base part. Coin and energy here are already scaled by the win or loss multiplier, and marbles
/// come from config only on a win.
/// </summary>
public class GameSettle_GetResource_LevelBase
{
    public int fixedCoin;//给予金币

    public int fixedEnergy;//给予能量

    /// <summary>
    /// Initialized here so the AddRange calls in SetData work even when nothing was added.
    /// </summary>
    public List<int> marbles = new List<int>();//给予的弹珠
}
/// <summary>
/// Out-marble part: coin from eliminated marbles plus the ids of killed marbles.
/// </summary>
public class GameSettle_GetResource_OutMarble
{
    public int fixedCoin;//给予金币

    public List<int> marbles = new List<int>();//给予的弹珠
}
/// <summary>
/// Shared by the hole and level reward parts. In SetData, fixedCoin and fixedEnergy are added
/// directly, while coinAdd is a rate multiplied by the whole coin total.
/// </summary>
public class GameSettle_GetResource_RewardUnit
{
    public int fixedCoin;//给予金币

    public float coinAdd;//金币加成

    public int fixedEnergy;//固定数值能量

    public List<int> marbles = new List<int>();//给予的弹珠
}
