/*
 * Level layout asset for previews, holding the same id and transform list pairs as a normal level
 * except reward units, and with no copy helpers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu( menuName = "_LevelSceneData/Preview" )]
public class LevelSceneData_Preview : LevelSceneData_Base
{
    public List<int> decorate = new List<int>();
    public List<LevelTransform> decorateTran = new List<LevelTransform>();

    public List<int> mapPart = new List<int>();
    public List<LevelTransform> mapPartTran = new List<LevelTransform>();

    public List<int> obstacle = new List<int>();
    public List<LevelTransform> obstacleTran = new List<LevelTransform>();

    public List<int> prop = new List<int>();
    public List<LevelTransform> propTran = new List<LevelTransform>();

    public List<int> aiArea = new List<int>();
    public List<LevelTransform> aiAreaTran = new List<LevelTransform>();

    public List<LevelTransform> marbleTran01 = new List<LevelTransform>();

    public List<LevelTransform> marbleTran02 = new List<LevelTransform>();

    /// <summary>
    /// The private constructor keeps outside code from creating it with new.
    /// </summary>
    LevelSceneData_Preview() { }
}
