/*
 * Counts how many times a unit has been hit and notifies subscribers of the new total after each
 * change.
 */
using UnityEngine;

/// <summary>
/// 游戏对象组件 (碰撞属性)
/// </summary>
public class UnitComponent_Collision
{
    // 字段
    public int BeHitTimes { get; private set; }                                // 被动碰撞次数

    public UnitComponent_Collision()
    {
        BeHitTimes = 0;
    }

    private System.Action<int> onChangeBeHitTimes;
    public void SetOnChangeBeHitTimes(System.Action<int> action, bool isAdd)
    {
        // Null actions are ignored; isAdd false unsubscribes.
        if (action == null) return;
        if (isAdd) onChangeBeHitTimes += action;
        else onChangeBeHitTimes -= action;
    }

    /// <summary>
    /// Adds value by default, or replaces the count when isSet is true. Listeners get the resulting
    /// total, e.g. 2 plus 1 fires with 3.
    /// </summary>
    public void ChangeBeHitTimes(int value, bool isSet = false)
    {
        if (isSet) BeHitTimes = value;
        else BeHitTimes += value;

        onChangeBeHitTimes?.Invoke(BeHitTimes);
    }

}
