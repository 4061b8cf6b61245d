/*
 * Shows the main menu with the app version and a start button that moves on to NavigationWindow
 * and records a statistics event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuWindow : UIWindowBase {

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
        // Every hide lowers PeripheralCenter's ignore count for main-menu notices by one.
        SingletonInstance<PeripheralCenter>.GetInstance().ChangeIgnoreMainMenuNoticeCount(-1);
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
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnStart"), StartGame);
        // The background is sized once at init rather than on every open.
        ComponentAssertion.SetBgImgSize(GetRectTransform("tranBg"));

    }

    private void InitData() {
    }

    private void RegisteredEvent() {
    }

    private void UnregisteredEvent() {
    }

    private void InitView() {
        // The version is prefixed with "v", e.g. 1.2.0 shows as "v1.2.0".
        ComponentAssertion.SetText(GetText("txtInfo"), "v" + SingletonInstance<AppCenter>.GetInstance().AppVersion);
    }

    private void StartGame() {
        // This window hides before the navigation window opens, and the statistics call follows
        // both.
        UIManager.HideUI(this);
        UIManager.OpenUIWindow<NavigationWindow>();
        SingletonInstance<DataStatisticsMgr>.GetInstance().Misc_EnterMainMenu();
    }
}
