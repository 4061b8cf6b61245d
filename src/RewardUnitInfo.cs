/*
 * Holds a reward unit's config row, loaded by staticId on construction, and a hole-reward flag.
 * Disappear invokes onDisappear, which PlayerMarbleInfo.GetLevelRewardUnit triggers before handing
 * the reward to the mode controller.
 */
using System;
using UnityEngine;

public class RewardUnitInfo : GameUnitInfo
{
    public CFG_RewardUnit staticData;
    public bool isHoleReward;

    /// <summary>
    /// This is a public field, so any holder can assign or replace it. When it is null, Disappear
    /// does nothing.
    /// </summary>
    public System.Action onDisappear;

    public RewardUnitInfo(bool isHoleReward,int uniqueId, int staticId, UnitComponent_Transform tran) : base(uniqueId, staticId, tran)
    {
        this.unitType = GameUnitType.RewardUnit;

        this.isHoleReward = isHoleReward;

        Init();
    }
    private void Init()
    {
        InitField();
        InitComponent();
    }

    private void InitField()
    {
        this.staticData = SuperConfig.ConfigDataBase<CFG_RewardUnit>.Get(this.staticId);
    }

    private void InitComponent()
    {
        
    }
    public void Disappear()
    {
        if (onDisappear != null)
        {
            onDisappear();
        }
    }
}
