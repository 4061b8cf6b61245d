/*
 * Shows or hides a notification badge, as either a plain dot or a number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemRedPoint : MonoBehaviour
{
    public Transform tranImg;
    public Text txtNum;

    public void SetNotice(bool isShow, int num = 0, bool isNum = false)
    {
        ComponentAssertion.SetGameObjectActive(gameObject, isShow);
        if (!isShow) return;

        // The dot and the number are exclusive. The count text is written even in dot mode, for
        // example "0" by default.
        ComponentAssertion.SetGameObjectActive(tranImg, !isNum);
        ComponentAssertion.SetGameObjectActive(txtNum, isNum);
        ComponentAssertion.SetText(txtNum, num.ToString());
    }
}
