/*
 * Movement data for a unit: a weight scaled by 0.01 and a map-friction multiplier from config. Map
 * friction changes are reported to listeners as the product of the two.
 */
using System;
using UnityEngine;


public class UnitComponent_UnitMove : UnitComponent_Base
{
	#region 实现getter&setter
	public UnitComponent_UnitMove(int weight, float mapFirctionRate)
	{
		Weight = weight * 0.01f;
		MapFictionRate = mapFirctionRate;
	}
	public float Weight { get; private set; }
	public float MapFictionRate { get; private set; }

	public float MapFirction { get; private set; }
	/// <summary>
	/// Example: map friction 0.5 at rate 2 gives 1.
	/// </summary>
	public float TotalFirction { get { return MapFirction * MapFictionRate; } }
	public event Action<float> onChangeFirction;
	public void ChangeMapFirction(float value, bool isSet)
	{
		if (isSet) MapFirction = value;
		else MapFirction += value;
		onChangeFirction?.Invoke(TotalFirction);
	}
	#endregion
}
