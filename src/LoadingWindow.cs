/*
 * Displays a loading screen whose background images come from the open data and whose progress bar
 * is driven by LoadingMgr. The background images are cached once in OnInit. The progress handler
 * is attached to LoadingMgr's event in OnOpen and detached in OnHide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingWindow : UIWindowBase {
    private Image[] loadingImgs;


    private UIData_Loading myUIData;

    public override void OnOpen() {
        RegisteredEvent();
        InitData();
        InitView();
    }

    public override void OnInit() {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide() {
        base.OnHide();

        UnregisteredEvent();
    }

    public override void OnRefresh() {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    private void InitUIField() {
        // Collects the Image components under tranBg in hierarchy order; that order decides which
        // numbered sprite each image receives.
        loadingImgs = GetRectTransform("tranBg").GetComponentsInChildren<Image>();
    }

    private void InitData() {
        if (uiData == null) {
            this.myUIData = null;
            return;
        }

        myUIData = (uiData as UIData_Loading);
    }

    private void RegisteredEvent() {
        // Subscribes to a singleton event, so the matching removal in OnHide is needed to stop
        // updates reaching a hidden window.
        SingletonInstance<LoadingMgr>.GetInstance().onSetLoadingProgress += SetProgress;
    }

    private void UnregisteredEvent() {
        SingletonInstance<LoadingMgr>.GetInstance().onSetLoadingProgress -= SetProgress;
    }

    private void InitView() {
        // Each open starts the bar empty, even when no data is passed.
        GetImage("imgProgress").fillAmount = 0;
        if (myUIData != null) {
            for (int i = 0; i < loadingImgs.Length; i++) {
                // Each image gets the data's bg name plus "_" and its index, e.g. bg "x" yields
                // "x_0", "x_1" and so on.
                ComponentAssertion.SetImg(loadingImgs[i], myUIData.bg + "_" + i);
            }
            ComponentAssertion.SetBgImgSize(GetRectTransform("tranBg"));
        }
    }

    private void SetProgress(float value) {
        // fillAmount expects 0 to 1, so 1.3 shows full and -0.2 shows empty.
        if (value > 1) {
            value = 1;
        }
        else if (value < 0) {
            value = 0;
        }
         
        GetImage("imgProgress").fillAmount = value;
    }
}
