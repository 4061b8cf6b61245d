/*
 * Defines one sound record whose only value is the SoundName string.
 */
using SuperConfig;

[System.Serializable]
public sealed class CFG_Sound:ConfigDataBase<CFG_Sound>
{
	private CFG_Sound(int id,string key):base(id,key) => Init(this);
	private CFG_Sound():base(0,null){}
	[Assignment]
	public string SoundName { get; private set; }
}
