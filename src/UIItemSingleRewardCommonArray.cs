/*
 * Holds common reward items and centres their row by item count.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemSingleRewardCommonArray : MonoBehaviour
{
    public List<UIItemSingleRewardCommon> marbleItems = new List<UIItemSingleRewardCommon>();       // 物品列表

    public RectTransform tranPos;        // 列表
    public void SetPos(int count)
    {
        // Shifts 115 left per extra item, e.g. 4 items give x = −345; tranPos is a RectTransform,
        // so the anchored position is set.
        tranPos.anchoredPosition3D = new Vector3((1 - count) * 115, 0, 0);
    }
}
