/*
 * Draws one stat row: a label, a fill bar scaled against a maximum, and a value text. The three
 * setters differ only in how they show a per-level change: SetInfo_1 shows no change, SetInfo_2
 * previews the next upgrade as a green "+n", and SetInfo_3 shows a finished upgrade as a green
 * value with the up marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemMarblePropty : MonoBehaviour
{
    public Text txtName;
    public Text txtValue;
    public Image imgBar;
    public Transform tranUp;

    //普通显示(无升级性质)
    public void SetInfo_1(string name, float max, float curr)
    {
        ComponentAssertion.SetText(txtName, name);
        // The fill is curr / max; for example, 14 of 20 gives 0.7. A max of 0 gives infinity or
        // NaN from float division rather than an exception.
        imgBar.fillAmount = curr / max;
        ComponentAssertion.SetText(txtValue, curr.ToString());
        ComponentAssertion.SetGameObjectActive(tranUp, false);
    }

    //升级未完成
    public void SetInfo_2(string name, float max, float curr, float del)
    {
        ComponentAssertion.SetText(txtName, name);
        imgBar.fillAmount = curr / max;
        if (del>0)
        {
            // Rich text, for example "14 <color=#61E37C>+2</color>". A del of 0 or below shows
            // only the current value.
            ComponentAssertion.SetText(txtValue, curr.ToString() + " <color=#61E37C>+" + del+"</color>");
        }
        else
        {
            ComponentAssertion.SetText(txtValue, curr.ToString());
        }
        ComponentAssertion.SetGameObjectActive(tranUp, false);
    }

    //升级完成
    public void SetInfo_3(string name, float max, float curr, float del)
    {
        ComponentAssertion.SetText(txtName, name);
        imgBar.fillAmount = curr / max;
        if (del > 0)
        {
            // The new value itself is coloured green, not the difference.
            ComponentAssertion.SetText(txtValue, "<color=#61E37C>"+curr.ToString()+"</color>");
        }
        else
        {
            ComponentAssertion.SetText(txtValue, curr.ToString());
        }
        // The up marker appears only when the upgrade actually raised the stat.
        ComponentAssertion.SetGameObjectActive(tranUp, del > 0);
    }
}
