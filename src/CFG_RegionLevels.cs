/*
 * Defines one region level record with name and sprite strings, a Unity Vector2 position, integer
 * mode and level, and two story fields. StoryIDStart and StoryIDFinished hold CFG_Story records,
 * not integer ids.
 */
using SuperConfig;
using UnityEngine;

[System.Serializable]
public sealed class CFG_RegionLevels:ConfigDataBase<CFG_RegionLevels>
{
    private CFG_RegionLevels(int id,string key):base(id,key) => Init(this);
    private CFG_RegionLevels():base(0,null){}
    [Assignment]
    public string name { get; private set; }
    [Assignment]
    public string sprite { get; private set; }
    [Assignment]
    public Vector2 position { get; private set; }
    [Assignment]
    public int mode { get; private set; }
    [Assignment]
    public int level { get; private set; }
    [Assignment]
    public CFG_Story StoryIDStart { get; private set; }
    [Assignment]
    public CFG_Story StoryIDFinished { get; private set; }
}
