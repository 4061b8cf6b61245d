/*
 * Config row for an extra map: name, icon, sprite ids, one position and a list of positions, level
 * and branch-level ids, and a linked CFG_Story. The keyed constructor calls Init(this), while the
 * parameterless one passes id 0 and no key and skips Init.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;
using SuperConfig;

[Serializable]
public sealed class CFG_ExtraMap : ConfigDataBase<CFG_ExtraMap>
{
	private CFG_ExtraMap(Int32 id, String key)
    : base(id, key) { Init(this); }

	[Assignment] 
	public String name { get; private set; }

	[Assignment] 
	public String icon { get; private set; }

	[Assignment] 
	public List<Int32> sprite { get; private set; }

	[Assignment] 
	public Vector2 postion { get; private set; }

	[Assignment] 
	public List<Vector2> postion2 { get; private set; }

	[Assignment] 
	public List<Int32> Levels { get; private set; }

	[Assignment] 
	public List<Int32> branchLevels { get; private set; }

	[Assignment] 
	public CFG_Story StoryID { get; private set; }

	private CFG_ExtraMap()
    : base(0, null) { }
}
