/*
 * Tracks a unit's hit points, starting at full, and reports each change.
 */
using UnityEngine;

/// <summary>
/// 游戏对象组件 (生命属性)
/// </summary>
public class UnitComponent_Life : UnitComponent_Base
{
    public int MaxHp { get; private set; }              // 最大生命值
    public int CurrHp { get; private set; }             // 当前生命值

    public UnitComponent_Life(int maxHp)
    {
        MaxHp = maxHp;
        CurrHp = MaxHp;
    }

    public System.Action<int> onChangeCurrHp;

    /// <summary>
    /// Value is a delta unless isSet. The result is clamped to 0..MaxHp before the callback, e.g. 5
    /// of 10 plus 8 becomes 10.
    /// </summary>
    public void ChangeCurrHp(int value, bool isSet = false)
    {
        if (isSet) CurrHp = value;
        else CurrHp += value;
        // 边界限制
        if (CurrHp > MaxHp)
        {
            CurrHp = MaxHp;
        }
        if (CurrHp < 0)
        {
            CurrHp = 0;
        }

        onChangeCurrHp?.Invoke(CurrHp);
    }
}
