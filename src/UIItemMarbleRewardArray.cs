/*
 * Holds a row of rectangular marble icons and centres it for a given count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarbleRewardArray : MonoBehaviour
{
    public List<UIItemMarbleInfo_Rect1> marbleItems = new List<UIItemMarbleInfo_Rect1>();
    public Transform tranPos;

    public void SetPos(int count)
    {
        // Shifts the row by 85 units per extra item. A count of 1 gives 0, and a count of 3 gives
        // −170.
        tranPos.localPosition = new Vector3((1 - count) * 85, 0, 0);
    }
}
