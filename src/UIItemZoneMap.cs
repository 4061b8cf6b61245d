/*
 * One zone entry on a map list. It sets the icon and name, and maps an integer state to selection
 * markers, a lock overlay and a button background.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemZoneMap : MonoBehaviour
{
    public Image imgIcon;
    public Button btnThis;

    public Text txtName;

    public Transform tranSelected_1;
    public Transform tranSelected_2;

    public Transform tranLock;

    /// <summary>
    /// 设置图片
    /// </summary>
    /// <param name="img"></param>
    public void SetIcon(string img)
    {
        ComponentAssertion.SetImg(imgIcon, img);
    }

    /// <summary>
    /// 设置名字
    /// </summary>
    /// <param name="name"></param>
    public void SetName(string name)
    {
        ComponentAssertion.SetText(txtName, name);
    }

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="state"></param>
    public void SetState(int state)
    {
        // 选中
        ComponentAssertion.SetGameObjectActive(tranSelected_1, state == 2);
        // Both selection markers follow state 2 together.
        ComponentAssertion.SetGameObjectActive(tranSelected_2, state == 2);
        // 锁定
        ComponentAssertion.SetGameObjectActive(tranLock, state == 0);

        // State 0 shows the lock, state 1 shows neither lock nor selection, and state 2 shows the
        // selection. Any other value hides all three and keeps the current background.
        switch (state)
        {
            case 0:
                {
                    ComponentAssertion.SetImg(btnThis.image, "D_UI_Backgroundbox_05");
                }
                break;
            case 1:
                {
                    ComponentAssertion.SetImg(btnThis.image, "D_UI_Backgroundbox_01");
                }
                break;
            case 2:
                {
                    ComponentAssertion.SetImg(btnThis.image, "D_UI_Backgroundbox_03");
                }
                break;
            default:
                break;
        }
    }
}
