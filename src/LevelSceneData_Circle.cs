/*
 * Level asset for circle levels. For each unit type it holds a list of static ids plus a parallel
 * list of LevelTransform, where index i in both describes one unit. It also holds two marble
 * transform lists, one per player, that have no ids.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "_LevelSceneData/Circle")]
public class LevelSceneData_Circle : LevelSceneData_Base
{
    // 装饰
    public List<int> decorate = new List<int>();
    public List<LevelSceneData_Base.LevelTransform> decorateTran = new List<LevelSceneData_Base.LevelTransform>();
    // 地图部分
    public List<int> mapPart = new List<int>();
    public List<LevelSceneData_Base.LevelTransform> mapPartTran = new List<LevelSceneData_Base.LevelTransform>();
    // 障碍物
    public List<int> obstacle = new List<int>();
    public List<LevelSceneData_Base.LevelTransform> obstacleTran = new List<LevelSceneData_Base.LevelTransform>();
    // 道具
    public List<int> prop = new List<int>();
    public List<LevelSceneData_Base.LevelTransform> propTran = new List<LevelSceneData_Base.LevelTransform>();
    // 奖励
    public List<int> rewardUnit = new List<int>();
    public List<LevelSceneData_Base.LevelTransform> rewardUnitTran = new List<LevelSceneData_Base.LevelTransform>();

    public List<LevelSceneData_Base.LevelTransform> marbleTran01 = new List<LevelSceneData_Base.LevelTransform>();
    public List<LevelSceneData_Base.LevelTransform> marbleTran02 = new List<LevelSceneData_Base.LevelTransform>();

    /// <summary>
    /// The private constructor leaves ScriptableObject.CreateInstance as the way to build one, as
    /// GetCircleLevelData does.
    /// </summary>
    private LevelSceneData_Circle(){}

    /// <summary>
    /// The list fields are assigned by reference, so after the call both assets share the same List
    /// objects and an edit made through either one shows in both.
    /// </summary>
    public void CopyValue(LevelSceneData_Circle origin){
        levelId = origin.levelId;
        decorate = origin.decorate;
        decorateTran = origin.decorateTran;
        mapPart = origin.mapPart;
        mapPartTran = origin.mapPartTran;
        obstacle = origin.obstacle;
        obstacleTran = origin.obstacleTran;
        prop = origin.prop;
        propTran = origin.propTran;
        rewardUnit = origin.rewardUnit;
        rewardUnitTran = origin.rewardUnitTran;
        marbleTran01 = origin.marbleTran01;
        marbleTran02 = origin.marbleTran02;
    }
}
