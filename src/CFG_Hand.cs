/*
 * Describes one hand option: name, sprite and description strings, a chapter number, a float fire
 * speed addition, an integer sight line addition and an unlock price.
 */
using SuperConfig;

[System.Serializable]
public sealed class CFG_Hand:ConfigDataBase<CFG_Hand>
{
    private CFG_Hand(int id,string key):base(id,key) => Init(this);
    private CFG_Hand():base(0,null){}
    [Assignment]
    public string handName { get; private set; }
    [Assignment]
    public string handSprite { get; private set; }
    [Assignment]
    public string desc { get; private set; }
    [Assignment]
    public int chapter { get; private set; }
    [Assignment]
    public float fireSpeedAdd { get; private set; }
    [Assignment]
    public int sightLineAddition { get; private set; }
    [Assignment]
    public int unlockPrice { get; private set; }
}
