/*
 * Handles a request to start a PVE level. Extra levels start at once, while other levels must
 * first pay the main-line energy cost. A successful start records the zone and level, sends the
 * answer message and, for a branch level, begins its reward level.
 */
using FakeServer;
using UnityEngine;
/// <summary>
/// 准备游戏模块
/// </summary>
public class S_PrepareGameCtrl : SingletonInstance<S_PrepareGameCtrl>
{

    public void WantStartPVE(C2SStartPVE data)
    {
        if (data.isExtra)
        {
            StartPVESuccess(data);
        }
        else
        {

            // Energy equal to the cost is enough: with a cost of 5 and 5 energy the check passes.
            // When energy is short, nothing is sent back.
            if (AppCenter.GetInstance().config.energyCost_mainLine <= S_CurrencyModel.GetInstance().LocalData.energy)
            {
                S_CurrencyCtrl.GetInstance().ReduceEnergy(AppCenter.GetInstance().config.energyCost_mainLine, UseGameResourceWay.UseMarbleToLevel);
                StartPVESuccess(data);
            }
        }
    }

    public void StartPVESuccess(C2SStartPVE data)
    {
        // The zone and level are stored before the answer is sent, so S_GamePlayModel already
        // holds them when the reply goes out.
        S_GamePlayModel.GetInstance().Init(data.zoneId, data.levelId);
        S2CAnsStartPVE s2CAnsStartPVE = new S2CAnsStartPVE();
        ServerMsgHandler.GetInstance().SendMsg_AnsStartPVE(s2CAnsStartPVE);

        if (!data.isExtra)
        {
            if (S_LevelModel.GetInstance().IsBranchLevel(data.zoneId, data.levelId))
            {
                RewardLevelCtrl.GetInstance().BeginRewardLevel(data.levelId);
            }
        }
    }
}
