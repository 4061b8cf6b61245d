/*
 * Config row that holds one integer rank behind a private setter.
 */
using System;
using UnityEngine;
using LitJson;
using SuperConfig;

[Serializable]
public sealed class CFG_LittleGameRank : ConfigDataBase<CFG_LittleGameRank>
{
	private CFG_LittleGameRank(Int32 id, String key)
    : base(id, key) { Init(this); }

	[Assignment] 
	public Int32 rank { get; private set; }

	private CFG_LittleGameRank()
    : base(0, null) { }
}
