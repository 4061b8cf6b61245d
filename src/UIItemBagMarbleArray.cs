/*
 * Holds a list of bag marble icon items and has no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemBagMarbleArray : MonoBehaviour
{
    public List<UIItemBagMarble_Rect> marbleItems = new List<UIItemBagMarble_Rect>();
}
