/*
 * Switches a navigation button between its normal and selected visuals.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemNavigationBtn : MonoBehaviour
{
    public Button btnThis;
    public Transform tranNormal;
    public Transform tranSelect;

    /// <summary>
    /// Exactly one of the two visuals is active.
    /// </summary>
    public void SetSelect(bool value)
    {
        ComponentAssertion.SetGameObjectActive(tranNormal, !value);
        ComponentAssertion.SetGameObjectActive(tranSelect, value);
    }
}
