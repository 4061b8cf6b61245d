/*
 * Movement data for a marble. The constructor derives friction, mass, maximum speed and aim line
 * from the marble config, scaled by level, and adds a glove speed bonus. The change methods
 * recompute total friction or move state and notify registered listeners.
 */
using System;
using UnityEngine;


public class UnitComponent_MarbleMove : UnitComponent_Base
{
	#region 实现getter&setter
	public UnitComponent_MarbleMove(GamePlay_MarbleDetail marbleData, CFG_Hand glove)
	{
		var marbleConfig = SuperConfig.ConfigDataBase<CFG_Marble>.Get(marbleData.staticId);
		MarbleFirctionRate = marbleConfig.drag_rg * 0.01f;
		MapFirction = 0;
		MapFirctionRate = 1f;
		// Level-scaled values are base plus (level-1) times step. Example: maxShootSpeed {10, 2}
		// at level 3 gives 10 + 2*2 = 14. Mass and drag are further scaled by 0.01.
		MarbleMaxSpeed = (marbleConfig.maxShootSpeed[0] + ((marbleData.level - 1) * marbleConfig.maxShootSpeed[1]));
		MarbleMass = (marbleConfig.weight[0] + ((marbleData.level - 1) * marbleConfig.weight[1])) * 0.01f;
		MarbleAimLine = marbleConfig.aimLine[0] + (marbleData.level - 1) * marbleConfig.aimLine[1];
		if (glove != null) GloveMaxSpeed = glove.fireSpeedAdd;
		else GloveMaxSpeed = 0f;
	}
	public float MarbleMass { get; private set; }
	public float MarbleFirctionRate { get; private set; }

	public float MapFirction { get; private set; }
	public float MapFirctionRate { get; private set; }

	/// <summary>
	/// Example: a marble rate of 0.2 with map friction 0.5 at rate 1 gives a total of 0.7.
	/// </summary>
	public float TotalFirction { get { return MarbleFirctionRate + MapFirction * MapFirctionRate; } }
	private Action<float> onChangeTotalFirction;
	public void SetOnChangeTotalFirction(Action<float> action, bool isAdd)
	{
		// Null handlers are ignored, so adding or removing null has no effect.
		if (action == null) return;
		if (isAdd) onChangeTotalFirction += action;
		else onChangeTotalFirction -= action;
	}
	public void ChangeMarbleFirction(float value, bool isSet)
	{
		if (isSet) MarbleFirctionRate = value;
		else MarbleFirctionRate += value;

		// The marble's own rate is floored at 0 before listeners receive the new total.
		if (MarbleFirctionRate < 0)
			MarbleFirctionRate = 0;
		onChangeTotalFirction?.Invoke(TotalFirction);
	}
	public void ChangeMapFirction(float value, bool isSet)
	{
		if (isSet) MapFirction = value;
		else MapFirction += value;

		// Unlike ChangeMapFirctionRate, this notifies listeners even when the value is unchanged.
		onChangeTotalFirction?.Invoke(TotalFirction);
	}
	public void ChangeMapFirctionRate(float value)
	{
		if (MapFirctionRate == value) return;
		MapFirctionRate = value;
		onChangeTotalFirction?.Invoke(TotalFirction);
	}

	public float MarbleMaxSpeed { get; private set; }
	public float GloveMaxSpeed { get; private set; }
	public float TotalMaxSpeed { get { return MarbleMaxSpeed + GloveMaxSpeed; } }

	public bool IsMove { get; private set; }
	private Action<bool> onChangeIsMove;
	public void SetOnChangeIsMove(Action<bool> action, bool isAdd)
	{
		if (action == null) return;
		if (isAdd) onChangeIsMove += action;
		else onChangeIsMove -= action;
	}
	public void ChangeIsMove(bool value)
	{
		if (IsMove == value) return;
		IsMove = value;
		onChangeIsMove?.Invoke(IsMove);
	}
	public int MarbleAimLine { get; private set; }
	#endregion
}
