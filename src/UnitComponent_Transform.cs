/*
 * Position, rotation and scale of a unit, each kept as an origin value and a current value that
 * start out equal. Only position changes raise an event, and the radius is kept at no less than
 * 0.204.
 */
using System;
using UnityEngine;


public class UnitComponent_Transform
{
	#region 实现getter&setter
	/// <summary>
	/// Each access builds a new instance, so callers never share one default.
	/// </summary>
	public static UnitComponent_Transform DefaultValue { get { return new UnitComponent_Transform(Vector3.zero, Vector3.zero, Vector3.one); } }
	public UnitComponent_Transform(Vector3 postion, Vector3 euler, Vector3 scale)
	{
		OriginPos = postion;
		CurrPos = OriginPos;
		OriginEuler = euler;
		CurrEuler = OriginEuler;
		OriginScale = scale;
		CurrScale = OriginScale;

		MyRadius = 0.204f;
	}
	public Vector3 OriginPos { get; private set; }
	public Vector3 CurrPos { get; private set; }
	public event Action<Vector3> onChangeCurrPos;
	/// <summary>
	/// isSet true replaces the position, and false adds value as an offset; listeners receive the
	/// resulting position.
	/// </summary>
	public void ChangeCurrPos(Vector3 value, bool isSet)
	{
		if (isSet) CurrPos = value;
		else CurrPos += value;
		onChangeCurrPos?.Invoke(CurrPos);
	}
	public Vector3 OriginEuler { get; private set; }
	public Vector3 CurrEuler { get; private set; }
	public Vector3 OriginScale { get; private set; }
	public Vector3 CurrScale { get; private set; }
	public void SetCurrScale(Vector3 value)
	{
		CurrScale = value;
	}
	public float MyRadius { get; private set; }
	public void SetMyRadius(float value)
	{
		MyRadius = value;
		if (MyRadius < 0.204f)
			MyRadius = 0.204f;
	}
	#endregion
}
