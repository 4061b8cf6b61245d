/*
 * Config row that holds three name strings, name_1 to name_3, behind private setters. The keyed
 * constructor calls Init(this), and the parameterless one does not.
 */
using System;
using UnityEngine;
using LitJson;
using SuperConfig;

[Serializable]
public sealed class CFG_LittleGame_PlayerName : ConfigDataBase<CFG_LittleGame_PlayerName>
{
	private CFG_LittleGame_PlayerName(Int32 id, String key)
    : base(id, key) { Init(this); }

	[Assignment] 
	public String name_1 { get; private set; }

	[Assignment] 
	public String name_2 { get; private set; }

	[Assignment] 
	public String name_3 { get; private set; }

	private CFG_LittleGame_PlayerName()
    : base(0, null) { }
}
