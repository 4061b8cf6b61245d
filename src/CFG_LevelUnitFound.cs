/*
 * Config row for a level unit entry: a list of content ids, a name, an image string and a
 * description. All are set privately, and only the keyed constructor calls Init.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;
using SuperConfig;

[Serializable]
public sealed class CFG_LevelUnitFound : ConfigDataBase<CFG_LevelUnitFound>
{
	private CFG_LevelUnitFound(Int32 id, String key)
    : base(id, key) { Init(this); }

	[Assignment] 
	public List<Int32> contents { get; private set; }

	[Assignment] 
	public String name { get; private set; }

	[Assignment] 
	public String img { get; private set; }

	[Assignment] 
	public String desc { get; private set; }

	private CFG_LevelUnitFound()
    : base(0, null) { }
}
