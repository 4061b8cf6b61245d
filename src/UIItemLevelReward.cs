/*
 * Shows a level reward button with an icon and switches it between three visual states.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemLevelReward : MonoBehaviour
{
    public Button btnThis;
    public Image imgIcon;
    public Image imgOutSide;

    public void SetIcon(string img)
    {
        ComponentAssertion.SetImg(imgIcon, img);
    }
    public void SetState(int state)
    {
        // State 0 greys the button and hides the outline. State 1 is white with the outline shown,
        // and state 2 is white without it. Any other value changes nothing.
        switch (state)
        {
            case 0:
                btnThis.image.color = new Color(.5f, .5f, .5f, 1);
                ComponentAssertion.SetGameObjectActive(imgOutSide, false);
                break;
            case 1:
                btnThis.image.color = Color.white;
                ComponentAssertion.SetGameObjectActive(imgOutSide, true);
                break;
            case 2:
                btnThis.image.color = Color.white;
                ComponentAssertion.SetGameObjectActive(imgOutSide, false);
                break;
            default:
                break;
        }
    }
}
