/*
 * Defines one story step with IDPrevious and IDNext integers, a WhoSide value, the Words text and
 * an eventID.
 */
using SuperConfig;

[System.Serializable]
public sealed class CFG_Story:ConfigDataBase<CFG_Story>
{
    private CFG_Story(int id,string key):base(id,key) => Init(this);
    private CFG_Story():base(0,null){}
    [Assignment]
    public int IDPrevious { get; private set; }
    /// <summary>
    /// IDPrevious and IDNext are plain integers, whereas CFG_RegionLevels and CFG_RegionMap hold
    /// CFG_Story records directly.
    /// </summary>
    [Assignment]
    public int IDNext { get; private set; }
    [Assignment]
    public int WhoSide { get; private set; }
    [Assignment]
    public string Words { get; private set; }
    [Assignment]
    public int eventID { get; private set; }
}
