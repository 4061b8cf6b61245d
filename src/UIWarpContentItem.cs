/*
 * Sits on each recycled item of a UIWarpContent list. Setting Index moves the item to its slot's
 * position and asks the list to refill its content.
 */
using UnityEngine;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class UIWarpContentItem : MonoBehaviour
{
    public int index;
    private UIWarpContent warpContent;

    void OnDestroy()
    {
        warpContent = null;
    }

    /// <summary>
    /// Must be assigned before Index, because the Index setter reads warpContent.
    /// </summary>
    public UIWarpContent WarpContent
    {
        set
        {
            this.warpContent = value;
        }
    }

    public int Index
    {
        get
        {
            return this.index;
        }
        set
        {
            this.index = value;
            (this.transform as RectTransform).anchoredPosition3D = warpContent.getLocalPositionByIndex(this.index);

            // Negative indexes are still positioned, but the initialize callback is skipped for
            // them.
            if (warpContent.onInitializeItem != null && index >= 0)
            {
                warpContent.onInitializeItem(gameObject, index);
            }

        }
    }
}
