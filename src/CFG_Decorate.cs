/*
 * Decoration config row on the SuperConfig base: each column is an [Assignment] property with a
 * private setter, readable everywhere but not assignable outside the class.
 */
using SuperConfig;

/// <summary>
/// A decoration placed in a level.
/// </summary>
[System.Serializable]
public sealed class CFG_Decorate:ConfigDataBase<CFG_Decorate>
{
    private CFG_Decorate(int id,string key):base(id,key) => Init(this);
    private CFG_Decorate():base(0,null){}
    [Assignment]
    public string prefab { get; private set; }
    [Assignment]
    public string img { get; private set; }
    [Assignment]
    public int layer { get; private set; }
}
