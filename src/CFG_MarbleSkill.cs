/*
 * Defines two record types: SkillContainer, holding a list of skill strings, and MarbleSkill,
 * describing one skill by name, score, type, desc, icon, release_pro and addtion, an integer
 * carry, and Trigger and Target values.
 */
using System.Collections.Generic;
using SuperConfig;

[System.Serializable]
public sealed class SkillContainer:ConfigDataBase<SkillContainer>
{
    private SkillContainer(int id,string key):base(id,key) => Init(this);
    private SkillContainer():base(0,null){}
    [Assignment]
    public List<string> skill_container { get; private set; }
}


[System.Serializable]
public sealed class MarbleSkill:ConfigDataBase<MarbleSkill>
{
	private MarbleSkill(int id,string key):base(id,key) => Init(this);
	private MarbleSkill():base(0,null){}
	[Assignment]
	public string name { get; private set; }
	[Assignment]
	public int score { get; private set; }
	[Assignment]
	public string type { get; private set; }
	[Assignment]
	public string desc { get; private set; }
	[Assignment]
	public string icon { get; private set; }
	[Assignment]
	public string release_pro { get; private set; }
	[Assignment]
	public string addtion { get; private set; }
	[Assignment]
	public int carry { get; private set; }
	/// <summary>
	/// trigger and target are typed as Trigger and Target, unlike the string and int fields above.
	/// </summary>
	[Assignment]
	public Trigger trigger { get; private set; }
	[Assignment]
	public Target target { get; private set; }
	
}
