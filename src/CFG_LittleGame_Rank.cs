/*
 * Config row that stores a single integer rank, set only through its private setter.
 */
using System;
using UnityEngine;
using LitJson;
using SuperConfig;

[Serializable]
public sealed class CFG_LittleGame_Rank : ConfigDataBase<CFG_LittleGame_Rank>
{
	private CFG_LittleGame_Rank(Int32 id, String key)
    : base(id, key) { Init(this); }

	[Assignment] 
	public Int32 rank { get; private set; }

	private CFG_LittleGame_Rank()
    : base(0, null) { }
}
