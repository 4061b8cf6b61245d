using SuperConfig;

/// <summary>
/// A prop effect; effectType selects the PropEffectBase.Effect_N handler.
/// </summary>
[System.Serializable]
public sealed class CFG_PropEffect:ConfigDataBase<CFG_PropEffect>
{
    private CFG_PropEffect(int id,string key):base(id,key) => Init(this);
    private CFG_PropEffect():base(0,null){}
    [Assignment]
    public int effectType { get; private set; }
}
