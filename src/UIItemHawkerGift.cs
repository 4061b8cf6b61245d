/*
 * Shows or hides this item's gift image.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemHawkerGift : MonoBehaviour
{
    public Image imgGift;
    public void ShowGift(bool value)
    {
        ComponentAssertion.SetGameObjectActive(imgGift, value);
    }
}
