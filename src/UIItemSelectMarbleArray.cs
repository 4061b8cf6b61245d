/*
 * Holds the inspector-assigned list of rectangular marble selection items for one group.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemSelectMarbleArray : MonoBehaviour
{
    public List<UIItemSelectMarble_Rect> marbleItems = new List<UIItemSelectMarble_Rect>();
}
