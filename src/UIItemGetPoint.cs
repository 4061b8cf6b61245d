/*
 * Sets the single text label of this item.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 索取体力点数道具
/// </summary>
public class UIItemGetPoint : MonoBehaviour
{
    public Text txtInfo;

    public void SetInfo(string info) 
    {
        ComponentAssertion.SetText(txtInfo, info);
    }
}
