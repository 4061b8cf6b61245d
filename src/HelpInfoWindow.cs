/*
 * Shows a help text looked up by id in the CFG_HelpInfo config table, with a close button that
 * hides the window. OnOpen reads the UIData_HelpInfo passed in, fills txtInfo and reports entry
 * into the help module. Without that data, the window closes at once.
 */
using UnityEngine;
using System.Collections;


public class HelpInfoWindow : UIWindowBase
{
    UIData_HelpInfo myUIData;


    public override void OnOpen()
    {
        RegisteredEvent();
        InitData();
        InitView();
    }


    public override void OnInit()
    {
        base.OnInit();

        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();

        UnregisteredEvent();
    }

    public override void OnRefresh()
    {

    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    void InitUIField()
    {
        // The close button is bound in OnInit, apart from the per-open setup done in OnOpen.
        ComponentAssertion.ResetBtnEvent(GetButton("btnClose"), Close);
    }

    void InitData()
    {
        if (this.uiData == null)
        {
            myUIData = null;
            return;
        }

        myUIData = this.uiData as UIData_HelpInfo;
    }

    void RegisteredEvent()
    {

    }

    void UnregisteredEvent()
    {

    }

    void InitView()
    {
        if (myUIData == null)
        {
            Close();
            return;
        }

        // An id absent from CFG_HelpInfo leaves txtInfo with whatever text it already had.
        if (SuperConfig.ConfigDataBase<CFG_HelpInfo>.Contains(myUIData.id))
        {
            // Replace turns each two-character sequence of backslash and n in the config text into
            // a real line break.
            ComponentAssertion.SetText(GetText("txtInfo"), SuperConfig.ConfigDataBase<CFG_HelpInfo>.Get(myUIData.id).description.Replace("\\n", "\n"));
        }


        // Reports entry into GameModule.View_Help to S_PlayerMonitorCtrl each time the view is
        // built.
        SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EnterModule(GameModule.View_Help);
    }

    void Close()
    {
        UIManager.HideUI(this);
    }
}
