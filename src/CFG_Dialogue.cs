/*
 * Defines one dialogue record holding a content string and an integer visible value; CFG_NPC keeps
 * lists of these records.
 */
using SuperConfig;

[System.Serializable]
public sealed class CFG_Dialogue:ConfigDataBase<CFG_Dialogue>
{
    private CFG_Dialogue(int id,string key):base(id,key) => Init(this);
    private CFG_Dialogue():base(0,null){}
    [Assignment]
    public string content { get; private set; }
    [Assignment]
    public int visible { get; private set; }
}
