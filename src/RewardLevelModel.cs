/*
 * Holds the reward-level data and answers queries on each level's cooldown. Details are found by a
 * linear search on levelId. GetLevelState turns a detail into a state code, and GetMinCDSec gives
 * the shortest positive cooldown that RewardLevelCtrl counts down. UpdateData swaps in the whole
 * object from the server message, so detail objects fetched earlier are not refreshed. The first
 * value of RewardLevel comes from the shared player data at instance creation.
 */
using UnityEngine;
using FakeServer;
using ClienPlayerData;

public class RewardLevelModel : SingletonInstance<RewardLevelModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        RewardLevel = PlayerDataModel.GetInstance().PlayerData.rewardLevel;
    }

    public PlayerData_RewardLevel RewardLevel { get; private set; }

    public PlayerData_RewardLevel_Detail GetLevelDetail(int levelId)
    {
        for(int i = 0; i < RewardLevel.details.Count; i++)
        {
            if(levelId == RewardLevel.details[i].levelId)
            {
                return RewardLevel.details[i];
            }
        }
        return null;
    }

    //0.可以进入，   1.关卡CD时间中（冷却CD），   2.玩家选择关闭跳过关卡后进入抢关（可以跳过CD）
    public int GetLevelState(int levelId)
    {
        PlayerData_RewardLevel_Detail detail = GetLevelDetail(levelId);
        if(detail == null)
        {
            return -1;
        }
        if (detail.currCDSec == 0)
        {
            return 0;
        }
        else
        {
            if(detail.isForceTimeCD)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// A level with no detail is not treated as cooling down.
    /// </summary>
    public bool IsLevelCD(int levelId)
    {
        PlayerData_RewardLevel_Detail detail = GetLevelDetail(levelId);
        if (detail == null)
        {
            return false;
        }
        else
        {
            return detail.currCDSec > 0;
        }
    }

    /// <summary>
    /// True when at least one detail has a positive currCDSec.
    /// </summary>
    public bool NeedCD
    {
        get
        {
            for (int i = 0; i < RewardLevel.details.Count; i++)
            {
                if(RewardLevel.details[i].currCDSec > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Example: cooldowns [0,30,12] give 12, and all zeros give -1, which RewardLevelCtrl treats as
    /// nothing to count down.
    /// </summary>
    public int GetMinCDSec
    {
        get
        {
            //返回-1时，标识座位无的关卡需要倒计时
            int tempSec = -1;
            for (int i = 0; i < RewardLevel.details.Count; i++)
            {
                if(RewardLevel.details[i].currCDSec > 0)
                {
                    if(RewardLevel.details[i].currCDSec < tempSec || tempSec == -1)
                    {
                        tempSec = RewardLevel.details[i].currCDSec;
                    }
                }
            }
            return tempSec;
        }
    }

    public void UpdateData(S2CUpdateRewardLevel msg)
    {
        this.RewardLevel = msg.data;
    }
}
