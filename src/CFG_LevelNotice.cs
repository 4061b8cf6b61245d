/*
 * Config row that pairs lists of level ids and marble ids with a description text, all exposed
 * through properties with private setters.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LitJson;
using SuperConfig;

[Serializable]
public sealed class CFG_LevelNotice : ConfigDataBase<CFG_LevelNotice>
{
	private CFG_LevelNotice(Int32 id, String key)
    : base(id, key) { Init(this); }

	[Assignment] 
	public List<Int32> levels { get; private set; }

	[Assignment] 
	public List<Int32> marbles { get; private set; }

	[Assignment] 
	public String desc { get; private set; }

	private CFG_LevelNotice()
    : base(0, null) { }
}
