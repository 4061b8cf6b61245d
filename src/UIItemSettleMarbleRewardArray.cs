/*
 * Holds marble reward cards and centres their row by item count.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemSettleMarbleRewardArray : MonoBehaviour
{
    public List<UIItemMarbleInfo_Rect1> marbleItems = new List<UIItemMarbleInfo_Rect1>();       // 物品列表

    public Transform tranPos;               // 列表
    public void SetPos(int count)
    {
        // Shifts the row 85 left per extra item, e.g. 1 item gives x = 0 and 3 items give x =
        // −170.
        tranPos.localPosition = new Vector3((1 - count) * 85, 0, 0);
    }
}
