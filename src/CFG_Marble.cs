/*
 * Defines one marble record with naming, sorting, material and quality values, prefab and
 * highlight strings, and list fields such as model_lib, weight, maxShootSpeed, upgrade prices,
 * aimLine, speedPer and mapDragRate. Single coin and marble unlock prices and a coin reward sit
 * beside those lists.
 */
using System.Collections.Generic;
using SuperConfig;

[System.Serializable]
public sealed class CFG_Marble:ConfigDataBase<CFG_Marble>
{
    private CFG_Marble(int id,string key):base(id,key) => Init(this);
    private CFG_Marble():base(0,null){}
    [Assignment]
    public string name { get; private set; }
    [Assignment]
    public int sort_basis { get; private set; }
    [Assignment]
    public int sort_samequility { get; private set; }
    [Assignment]
    public int matrialType { get; private set; }
    [Assignment]
    public int marbleQuality { get; private set; }
    [Assignment]
    public string marble_desc { get; private set; }
    [Assignment]
    public string prefab { get; private set; }
    [Assignment]
    public int layer { get; private set; }
    [Assignment]
    public string heigh_light { get; private set; }
    /// <summary>
    /// model_lib, weight, maxShootSpeed and the other list fields are independent lists; nothing in
    /// this class ties their lengths together, so code that reads one index across several of them
    /// has to check each length.
    /// </summary>
    [Assignment]
    public List<string> model_lib { get; private set; }
    [Assignment]
    public List<float> weight { get; private set; }
    [Assignment]
    public List<float> maxShootSpeed { get; private set; }
    [Assignment]
    public int unlockPrice_coin { get; private set; }
    [Assignment]
    public int unlockPrice_marble { get; private set; }
    [Assignment]
    public List<int> upgradePrice_coin { get; private set; }
    [Assignment]
    public List<int> upgradePrice_marble { get; private set; }
    [Assignment]
    public List<int> aimLine { get; private set; }
    [Assignment]
    public float obstacleBouncinessLost { get; private set; }
    [Assignment]
    public int coinReward { get; private set; }
    [Assignment]
    public List<float> speedPer { get; private set; }
    [Assignment]
    public List<float> mapDragRate { get; private set; }
    [Assignment]
    public int drag_rg { get; private set; }
}
