/*
 * Defines two small record types: CFG_LockModule pairs an integer levelId with an integer notice,
 * and CFG_PromptInfo carries a single description string.
 */
using SuperConfig;

[System.Serializable]
public sealed class CFG_LockModule:ConfigDataBase<CFG_LockModule>
{
    private CFG_LockModule(int id,string key):base(id,key) => Init(this);
    private CFG_LockModule():base(0,null){}
    [Assignment]
    public int levelId{ get; private set; }
    [Assignment]
    public int notice { get; private set; }
}

[System.Serializable]
public sealed class CFG_PromptInfo:ConfigDataBase<CFG_PromptInfo>
{
    private CFG_PromptInfo(int id,string key):base(id,key) => Init(this);
    private CFG_PromptInfo():base(0,null){}
    [Assignment]
    public string description { get; private set; }
}
