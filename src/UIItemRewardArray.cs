/*
 * Holds the list of reward slots that other code fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemRewardArray : MonoBehaviour
{
    public List<UIItemRewardCommon> rewardItems = new List<UIItemRewardCommon>();
}
