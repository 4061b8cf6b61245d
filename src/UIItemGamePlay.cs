/*
 * Holds a cell's background and title images, sets their sprites by name, and shows or hides the
 * title background.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用图片,给予Cell来用的
/// </summary>
public class UIItemGamePlay : MonoBehaviour
{
    public Image imgBg;
    public Image imgTitle;
    public Transform tranTitleBg;

    public void SetTitle(string name)
    {
        ComponentAssertion.SetImg(imgTitle, name, true);
    }
    public void SetBg(string name)
    {
        ComponentAssertion.SetImg(imgBg, name, true);
    }
    public void SetTitleBg(bool value)
    {
        ComponentAssertion.SetGameObjectActive(tranTitleBg, value);
    }
}
