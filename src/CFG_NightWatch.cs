/*
 * Defines two record types: CFG_MarbleSynthesis with an integer synthesisNum and chapter, and
 * CFG_Reward bundling coin and energy amounts with integer lists named marbles and props.
 */
using System.Collections.Generic;
using SuperConfig;

[System.Serializable]
public sealed class CFG_MarbleSynthesis:ConfigDataBase<CFG_MarbleSynthesis>
{
	private CFG_MarbleSynthesis(int id,string key):base(id,key) => Init(this);
	private CFG_MarbleSynthesis():base(0,null){}
	[Assignment]
    public int synthesisNum { get; private set; }
    [Assignment]
    public int chapter { get; private set; }
}

[System.Serializable]
public sealed class CFG_Reward:ConfigDataBase<CFG_Reward>
{
	private CFG_Reward(int id,string key):base(id,key) => Init(this);
	private CFG_Reward():base(0,null){}
	[Assignment]
    public int coin { get; private set; }
    [Assignment]
    public int energy { get; private set; }
    /// <summary>
    /// marbles and props are set independently; no pairing between their entries is enforced here.
    /// </summary>
    [Assignment]
    public List<int>  marbles { get; private set; }
    [Assignment]
    public List<int>  props { get; private set; }
}
