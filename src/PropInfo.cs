/*
 * Describes a prop in the level: its config, whether any of its effects makes it a hole or a
 * killer area, and what currently sits inside its area. InitField derives the hole and killer
 * flags from the effect configs. The area methods keep duplicate-free lists of obstacle and
 * map-part ids plus a single reward slot, and CanEnterHole is true only while no obstacle is
 * inside. EffectToMarble applies each configured effect to a marble through PropEffectMgr while
 * the current mode is in its play stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PropInfo : GameUnitInfo
{
    public RewardUnitCtrl inAreaRewardUnit;//道具区域内的奖励物
    public List<int> inAreaObstalce = new List<int>();//区域内的障碍物
    public List<int> inAreaMapPart = new List<int>();//区域内的地图部件
    public CFG_Prop staticData;
    public bool IsHole { get; private set; }//是否是孔
    public bool IsKillerArea { get; private set; }//是否是杀手弹珠区域
    public bool CanEnterHole
    {
        get
        {
            return this.inAreaObstalce.Count == 0;
        }
    }

    public PropInfo(int uniqueId, int staticId, UnitComponent_Transform tran) : base(uniqueId, staticId, tran)
    {
        this.unitType = GameUnitType.Prop;

        Init();
    }

    private void Init()
    {
        InitField();
        InitComponent();
    }

    private void InitField()
    {
        this.staticData = SuperConfig.ConfigDataBase<CFG_Prop>.Get(this.staticId);

        IsHole = false;
        IsKillerArea = false;

        // Effect ids missing from CFG_PropEffect are skipped. effectType 2 marks a hole and 4 a
        // killer area, and one prop can be both.
        for (int i = 0; i < this.staticData.effects.Count; i++)
        {
            if (SuperConfig.ConfigDataBase<CFG_PropEffect>.Contains(staticData.effects[i]))
            {
                CFG_PropEffect propEffect = SuperConfig.ConfigDataBase<CFG_PropEffect>.Get(staticData.effects[i]);
                if (propEffect.effectType == 2)
                {
                    IsHole = true;
                }
                if (propEffect.effectType == 4)
                {
                    IsKillerArea = true;
                }
            }
        }

        // Holes block the way; other props leave willBlockWay as the base constructor set it.
        if (IsHole)
        {
            this.willBlockWay = true;
        }
    }

    private void InitComponent()
    {

    }

    /// <summary>
    /// 道具效果作用于弹珠
    /// </summary>
    public void EffectToMarble(PlayerMarbleInfo tar)
    {
        for (int i = 0; i < staticData.effects.Count; i++)
        {
            // Zero ids are skipped. Because the stage check sits inside the loop, outside the play
            // stage the method returns at the first non-zero id and applies no effect. Preview
            // play and any other mode have no stage check.
            if (staticData.effects[i] != 0)
            {
                if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrNoramlGame)
                {
                    if (!SingletonInstance<GamePlayCenter>.GetInstance().GamePlayModel.IsGamePlayStage)
                    {
                        return;
                    }
                }
                else if(SingletonInstance<GamePlayCenter>.GetInstance().IsJumpPlay)
                {
                    if (!SingletonInstance<JumpPlayModel>.GetInstance().IsGamePlayStage)
                    {
                        return;
                    }
                }
                else if (SingletonInstance<GamePlayCenter>.GetInstance().IsCirclePlay)
                {
                    if (!SingletonInstance<CirclePlayModel>.GetInstance().IsGamePlayStage)
                    {
                        return;
                    }
                }
                else if (SingletonInstance<GamePlayCenter>.GetInstance().IsWallPlay)
                {
                    if (!SingletonInstance<WallPlayModel>.GetInstance().IsGamePlayStage)
                    {
                        return;
                    }
                }

                SingletonInstance<PropEffectMgr>.GetInstance().PropEffect(this, staticData.effects[i], tar, null);
            }
        }
    }


    /// <summary>
    /// 添加到区域内的障碍物中
    /// </summary>
    /// <param name="id"></param>
    public void AddToInAreaObstacle(int id)
    {
        // Duplicate ids are ignored, so one removal per obstacle is enough to make CanEnterHole
        // true again.
        if (!inAreaObstalce.Contains(id))
        {
            inAreaObstalce.Add(id);
        }
    }
    public void RemoveFromAreaObstacle(int id)
    {
        if (inAreaObstalce.Contains(id))
        {
            inAreaObstalce.Remove(id);
        }
    }

    /// <summary>
    /// 获取进入道具区域内的地图部件id
    /// </summary>
    /// <param name="id"></param>
    public void AddToInAreaMap(int id)
    {
        if (!inAreaMapPart.Contains(id))
        {
            inAreaMapPart.Add(id);
        }
    }

    public void AddToInAreaRewardUnit(RewardUnitCtrl rewardUnit)
    {
        // Holds one reward at a time: a second reward replaces the first, and removal clears the
        // slot whichever reward leaves.
        this.inAreaRewardUnit = rewardUnit;
    }
    public void RemoveFromInAreaRewardUnit()
    {
        this.inAreaRewardUnit = null;
    }

}
