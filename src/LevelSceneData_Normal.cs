/*
 * Level layout asset, created from the editor's asset menu, that keeps each category of placed
 * item as a list of ids next to a list of LevelTransform entries, plus two marble transform lists.
 * CopyValue and the two static CopyForm methods fill one from another normal, wall or circle
 * level. They assign list references, not new lists, so the source and the result share the same
 * list objects.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( menuName = "_LevelSceneData/Normal" )]
public class LevelSceneData_Normal : LevelSceneData_Base
{
    /// <summary>
    /// Each id list is paired with the Tran list below it; nothing in this class checks that the
    /// two lists of a pair have the same length.
    /// </summary>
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

    public List<int> aiArea = new List<int>();
    public List<LevelTransform> aiAreaTran = new List<LevelTransform>();

    public List<LevelTransform> marbleTran01 = new List<LevelTransform>();

    public List<LevelTransform> marbleTran02 = new List<LevelTransform>();

    /// <summary>
    /// The constructor is private, so only this class's own static copy methods can use new on it.
    /// </summary>
    LevelSceneData_Normal() { }

    /// <summary>
    /// Only references are copied: adding to origin.decorate afterwards also changes this object's
    /// decorate, since both point at one list.
    /// </summary>
    public void CopyValue( LevelSceneData_Normal origin )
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

        this.aiArea = origin.aiArea;
        this.aiAreaTran = origin.aiAreaTran;

        this.marbleTran01 = origin.marbleTran01;
        this.marbleTran02 = origin.marbleTran02;
    }

    /// <summary>
    /// A wall level has no aiArea or marbleTran02, so those two keep the empty lists from their
    /// field initializers.
    /// </summary>
    public static LevelSceneData_Normal CopyFormWallLevel( LevelSceneData_Wall level )
    {
        LevelSceneData_Normal levelN = new LevelSceneData_Normal()
        {
            levelId = level.levelId,
            decorate = level.decorate,
            decorateTran = level.decorateTran,
            mapPart = level.mapPart,
            mapPartTran = level.mapPartTran,
            obstacle = level.obstacle,
            obstacleTran = level.obstacleTran,
            rewardUnit = level.rewardUnit,
            rewardUnitTran = level.rewardUnitTran,
            prop = level.prop,
            propTran = level.propTran,
            marbleTran01 = level.marbleTran01,
        };

        return levelN;
    }

    /// <summary>
    /// Unlike the wall copy this also takes marbleTran02, but aiArea is not taken and stays as an
    /// empty list.
    /// </summary>
    public static LevelSceneData_Normal CopyFormCircleLevel( LevelSceneData_Circle level )
    {
        LevelSceneData_Normal levelN = new LevelSceneData_Normal()
        {
            levelId = level.levelId,
            decorate = level.decorate,
            decorateTran = level.decorateTran,
            mapPart = level.mapPart,
            mapPartTran = level.mapPartTran,
            obstacle = level.obstacle,
            obstacleTran = level.obstacleTran,
            prop = level.prop,
            propTran = level.propTran,
            rewardUnit = level.rewardUnit,
            rewardUnitTran = level.rewardUnitTran,
            marbleTran01 = level.marbleTran01,
            marbleTran02 = level.marbleTran02
        };

        return levelN;
    }
}
