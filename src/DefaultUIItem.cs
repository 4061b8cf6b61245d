/*
 * On Awake, passes the background RectTransform to ComponentAssertion.SetBgImgSize.
 */
using UnityEngine;

public class DefaultUIItem : MonoBehaviour {
    public RectTransform tranBg;

    void Awake()
    {
        ComponentAssertion.SetBgImgSize(tranBg);
    }
}
