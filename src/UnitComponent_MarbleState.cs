/*
 * State flags for a marble: killer, hit-by-killer, selected, current MarbleState and ready-to-out.
 * Every Change or Set method except SetReadyToOut notifies its listeners, and only when the value
 * actually changes.
 */
using System;
using UnityEngine;


public class UnitComponent_MarbleState : UnitComponent_Base
{
	#region 实现getter&setter
	/// <summary>
	/// A new marble starts Normal, not a killer and not hit; IsSelected and ReadyToOut keep their
	/// default of false.
	/// </summary>
	public UnitComponent_MarbleState()
	{
		IsKiller = false;
		IsHitByKiller = false;
		CurrState = MarbleState.Normal;
	}
	public bool IsKiller { get; private set; }
	/// <summary>
	/// Unlike the other handlers, this one is a public field that callers subscribe to directly.
	/// </summary>
	public Action<bool> onChangeIsKiller;
	public void ChangeIsKiller(bool value)
	{
		if (IsKiller == value) return;
		IsKiller = value;
		onChangeIsKiller?.Invoke(IsKiller);
	}
	public bool IsHitByKiller { get; private set; }
	private Action<bool> onChangeIsHitByKiller;
	public void SetOnChangeIsHitByKillerr(Action<bool> action, bool isAdd)
	{
		if (action == null) return;
		if (isAdd) onChangeIsHitByKiller += action;
		else onChangeIsHitByKiller -= action;
	}
	public void ChangeIsHitByKiller(bool value)
	{
		if (IsHitByKiller == value) return;
		IsHitByKiller = value;
		onChangeIsHitByKiller?.Invoke(IsHitByKiller);
	}
	public MarbleState CurrState { get; private set; }
	private Action<MarbleState> onChangeCurrState;
	public void SetOnChangeCurrState(Action<MarbleState> action, bool isAdd)
	{
		if (action == null) return;
		if (isAdd) onChangeCurrState += action;
		else onChangeCurrState -= action;
	}
	/// <summary>
	/// 更改弹珠状态，传入参数为State枚举
	/// </summary>
	/// <param name="state"></param>
	public void ChangeCurrState(MarbleState state)
	{
		if (CurrState == state) return;
		CurrState = state;
		onChangeCurrState?.Invoke(CurrState);
	}
	public bool IsSelected { get; private set; }
	private Action<bool> onSelected;
	public void SetOnSelected(Action<bool> action, bool isAdd)
	{
		if (action == null) return;
		if (isAdd) onSelected += action;
		else onSelected -= action;
	}
	public void SetSelected(bool value)
	{
		if (IsSelected == value) return;
		IsSelected = value;
		onSelected?.Invoke(IsSelected);
	}
	/// <summary>
	/// True for either the Out or the Die state.
	/// </summary>
	public bool IsOutOrDie { get { return CurrState == MarbleState.Out || CurrState == MarbleState.Die; } }

	public bool ReadyToOut { get; private set; }
	/// <summary>
	/// The flag is stored with no notification and no same-value check.
	/// </summary>
	public void SetReadyToOut(bool value)
	{
		ReadyToOut = value;
	}
	#endregion
}
