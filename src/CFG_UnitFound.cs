/*
 * Config row for a unit entry: a list of content ids, a name, an image string and a description.
 * All are set privately, and only the keyed constructor calls Init.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;
using SuperConfig;

[Serializable]
public sealed class CFG_UnitFound : ConfigDataBase<CFG_UnitFound>
{
	private CFG_UnitFound(Int32 id, String key)
    : base(id, key) { Init(this); }

	[Assignment] 
	public List<Int32> contents { get; private set; }

	[Assignment] 
	public String name { get; private set; }

	[Assignment] 
	public String img { get; private set; }

	[Assignment] 
	public String desc { get; private set; }

	private CFG_UnitFound()
    : base(0, null) { }
}
