/*
 * Prop config row on the SuperConfig base: art, layer and collider columns, whether the collider
 * is a trigger, the trigger type of its effects, and its list of effects.
 */
using System.Collections.Generic;
using SuperConfig;

/// <summary>
/// A prop placed in a level; effects holds CFG_PropEffect ids.
/// </summary>
[System.Serializable]
public sealed class CFG_Prop:ConfigDataBase<CFG_Prop>
{
    private CFG_Prop(int id,string key):base(id,key) => Init(this);
    private CFG_Prop():base(0,null){}
    [Assignment]
    public string prefab { get; private set; }
    [Assignment]
    public string img { get; private set; }
    [Assignment]
    public int layer { get; private set; }
    [Assignment]
    public int colliderType { get; private set; }
    [Assignment]
    public float colliderDelValue { get; private set; }
    [Assignment]
    public bool isTrigger { get; private set; }
    [Assignment]
    public int effectTriggerType { get; private set; }
    /// <summary>
    /// Each entry is a separate CFG_PropEffect id, so one prop can carry several effects or none.
    /// </summary>
    [Assignment]
    public List<int> effects { get; private set; }
}
