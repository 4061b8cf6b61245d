/*
 * Defines one region map record with name and icon strings, an integer list named sprite, a
 * Vector2 postion, level lists and a CFG_Story record named StoryID.
 */
using System.Collections.Generic;
using SuperConfig;
using UnityEngine;

[System.Serializable]
public sealed class CFG_RegionMap:ConfigDataBase<CFG_RegionMap>
{
    private CFG_RegionMap(int id,string key):base(id,key) => Init(this);
    private CFG_RegionMap():base(0,null){}
    [Assignment]
    public string name { get; private set; }
    [Assignment]
    public string icon { get; private set; }
    [Assignment]
    public List<int> sprite { get; private set; }
    [Assignment]
    public Vector2 postion { get; private set; }
    /// <summary>
    /// Levels holds integers while branchLevels holds strings, so the two lists cannot be compared
    /// without converting one of them.
    /// </summary>
    [Assignment]
    public List<int> Levels { get; private set; }
    [Assignment]
    public List<string> branchLevels { get; private set; }
    [Assignment]
    public CFG_Story StoryID { get; private set; }
}
