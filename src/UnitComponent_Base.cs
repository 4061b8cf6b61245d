using UnityEngine;

/// <summary>
/// 游戏对象组件 (基础组件)
/// </summary>
public abstract class UnitComponent_Base
{
    /// <summary>
    /// Protected, so only subclasses construct components.
    /// </summary>
    protected UnitComponent_Base() { }
}
