/*
 * Level layout asset for the wall mode, holding id and transform list pairs for decorations, map
 * parts, obstacles, props and reward units, plus a single marble transform list. It has no aiArea
 * or second marble list, so a normal level built from it leaves those empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( menuName = "_LevelSceneData/Wall" )]
public class LevelSceneData_Wall : LevelSceneData_Base
{
    public List<int> decorate = new List<int>();
    public List<LevelTransform> decorateTran = new List<LevelTransform>();

    public List<int> mapPart = new List<int>();
    public List<LevelTransform> mapPartTran = new List<LevelTransform>();

    public List<int> obstacle = new List<int>();
    public List<LevelTransform> obstacleTran = new List<LevelTransform>();

    public List<int> prop = new List<int>();
    public List<LevelTransform> propTran = new List<LevelTransform>();

    public List<int> rewardUnit = new List<int>();
    public List<LevelTransform> rewardUnitTran = new List<LevelTransform>();

    public List<LevelTransform> marbleTran01 = new List<LevelTransform>();

    LevelSceneData_Wall() { }

    /// <summary>
    /// Assigns origin's list references rather than cloning them, so both objects then edit the
    /// same lists.
    /// </summary>
    public void CopyValue( LevelSceneData_Wall origin )
    {
        this.levelId = origin.levelId;
        this.decorate = origin.decorate;
        this.decorateTran = origin.decorateTran;
        this.mapPart = origin.mapPart;
        this.mapPartTran = origin.mapPartTran;
        this.obstacle = origin.obstacle;
        this.obstacleTran = origin.obstacleTran;
        this.prop = origin.prop;
        this.propTran = origin.propTran;
        this.rewardUnit = origin.rewardUnit;
        this.rewardUnitTran = origin.rewardUnitTran;
        this.marbleTran01 = origin.marbleTran01;
    }
}
