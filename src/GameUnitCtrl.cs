/*
 * Base behaviour for a unit's scene object. Init stores the unit's info, and ActiveCollider
 * toggles the first Collider2D on the same GameObject, if there is one. Callbacks added through
 * SetOnDestroy receive the unit's uniqueId when Unity destroys the object.
 */
using System;
using UnityEngine;

public class GameUnitCtrl : MonoBehaviour
{
    public GameUnitInfo unitInfo;

    private Action<int> onOnDestroy;

    public virtual void  Init(GameUnitInfo unitInfo)
    {
        this.unitInfo = unitInfo;
    }

    /// <summary>
    /// 是否启用物理碰撞（在进入地图过程中会被关闭）
    /// </summary>
    /// <param name="value"></param>
    public void ActiveCollider(bool value)
    {
        Collider2D collider = this.GetComponent<Collider2D>();
        if (collider != null)
        {
            collider.enabled = value;
        }
    }

    public void SetOnDestroy(Action<int> action, bool isAdd = true)
    {
        if (action == null)
        {
            return;
        }
        if (isAdd)
        {
            onOnDestroy += action;
        }
        else
        {
            onOnDestroy -= action;
        }
    }
    /// <summary>
    /// Callbacks run once and are then cleared. If any were added, Init must have set unitInfo
    /// before destruction.
    /// </summary>
    public void OnDestroy()
    {
        if (onOnDestroy != null)
        {
            onOnDestroy(this.unitInfo.uniqueId);
            onOnDestroy = null;
        }
    }

}
