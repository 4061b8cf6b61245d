/*
 * Configures a clickable level button on the level map. It sets the name text, copies the
 * background sprite to the button and both shadows, and copies the icon to the icon image and its
 * mask. It also toggles the passed marker and the countdown display.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡地图中的按钮,可点击进入的
/// </summary>
public class UIItemLevelMap : MonoBehaviour
{
    public Button btnThis;
    public Text txtName;
    public Image imgIcon;
    public Image imgNameBg;
    public Image imgIconMask;

    public Transform tranPassed;
    public Image imgShadow1;

    public Transform tranTime;
    public Image imgShadow2;
    public Text txtCountDown;

    public void SetName(string name)
    {
        ComponentAssertion.SetText(txtName, name);
    }
    public void SetLevelBg(string img)
    {
        ComponentAssertion.SetImg(btnThis.image, img, true);
        ComponentAssertion.SetImg(imgShadow1, img, true);
        ComponentAssertion.SetImg(imgShadow2, img, true);
    }
    public void SetNameBg(string img)
    {
        ComponentAssertion.SetImg(imgNameBg, img, true);
    }
    public void SetLevelIcon(string icon)
    {
        ComponentAssertion.SetImg(imgIcon, icon, true);
        ComponentAssertion.SetImg(imgIconMask, icon, true);
    }
    public void SetIsPassed(bool value)
    {
        // imgIconMask is shared with SetShowTime, so whichever of the two runs last decides
        // whether the mask shows.
        ComponentAssertion.SetGameObjectActive(imgIconMask, value);
        ComponentAssertion.SetGameObjectActive(tranPassed, value);
    }
    public void SetShowTime(bool value)
    {
        ComponentAssertion.SetGameObjectActive(tranTime, value);
        ComponentAssertion.SetGameObjectActive(imgIconMask, value);
    }
    public void SetCountDown(int sec)
    {
        // The seconds are formatted by UITools.SecondToStr before display.
        ComponentAssertion.SetText(txtCountDown, UITools.SecondToStr(sec));
    }
}
