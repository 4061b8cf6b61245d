/*
 * Defines one NPC record with name, head and body image strings, a float MsgProbability and eight
 * dialogue lists. The lists hold CFG_Dialogue records themselves rather than integer ids.
 */
using System.Collections.Generic;
using SuperConfig;

[System.Serializable]
public sealed class CFG_NPC:ConfigDataBase<CFG_NPC>
{
    private CFG_NPC(int id,string key):base(id,key) => Init(this);
    private CFG_NPC():base(0,null){}
    [Assignment]
    public string name { get; private set; }
    [Assignment]
    public string head { get; private set; }
    [Assignment]
    public string bodyImg { get; private set; }
    [Assignment]
    public float MsgProbability { get; private set; }
    
    /// <summary>
    /// The eight dialogue lists are separate properties told apart by two-digit suffixes, with no
    /// indexed collection, so code choosing among them must pick the property by name.
    /// </summary>
    [Assignment]
    public List<CFG_Dialogue> dialogue_11 { get; private set; }
    [Assignment]
    public List<CFG_Dialogue> dialogue_12 { get; private set; }
    [Assignment]
    public List<CFG_Dialogue> dialogue_21 { get; private set; }
    [Assignment]
    public List<CFG_Dialogue> dialogue_22 { get; private set; }
    [Assignment]
    public List<CFG_Dialogue> dialogue_31 { get; private set; }
    [Assignment]
    public List<CFG_Dialogue> dialogue_32 { get; private set; }
    [Assignment]
    public List<CFG_Dialogue> dialogue_41 { get; private set; }
    [Assignment]
    public List<CFG_Dialogue> dialogue_42 { get; private set; }
}
