/*
 * Shows a two-button confirmation popup from the UIData_WarnPage handed to the window by its base
 * class. On open it reads that data, fills the title, content and button labels, and plays a
 * pop-up animation. If the data is missing or of another type, it logs an error and hides itself.
 * Each button first closes the page and notifies WarnPageCtrl, then runs its optional action.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示弹窗界面
/// </summary>
public class WarnPageWindow : UIWindowBase
{
    private UIData_WarnPage myUIData;

    #region 基础
    public override void OnOpen()
    {
        InitData();
        InitView();
        UITools.PopUIVIew_Open(transform);//弹出打开动画
    }

    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();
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
    #endregion

    // 整个页面有可能呗复用，所以这里需要再某个时机重新绑定UI
    private void InitUIField()
    {

    }

    private void InitData()
    {
        if (uiData == null)
        {
            myUIData = null;
        }
        else
        {
            // The as cast yields null for any other data type, which InitView then treats like
            // missing data.
            myUIData = uiData as UIData_WarnPage;
        }
    }

    private void InitView()
    {
        if(myUIData == null)
        {
            CustomDebug.LogError("WarnPageWindow : myUIData is null!");
            // Hides the popup straight away, so a popup opened without data is never left blank on
            // screen.
            UIManager.HideUI(this);
            return;
        }
        
        InitView1();
    }
    private void InitView1()
    {
        ComponentAssertion.SetText(GetText("txtTitle"), myUIData.title);
        ComponentAssertion.SetText(GetText("txtContent"), myUIData.content);
        ComponentAssertion.SetText(GetText("txtBtn01"), myUIData.btn01Text);
        ComponentAssertion.SetText(GetText("txtBtn02"), myUIData.btn02Text);

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btn01"), ()=> 
        {
            // The page is hidden and WarnPageCtrl notified before the button action runs, and a
            // null action only closes the page.
            EndWarnPage();
            if (myUIData.btn01Action != null)
                myUIData.btn01Action();
        });
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btn02"), () => 
        {
            EndWarnPage();
            if (myUIData.btn02Action != null)
                myUIData.btn02Action();
        });
    }

    #region 功能性逻辑

    private void EndWarnPage()
    {
        // Hides first, then tells WarnPageCtrl that this popup has ended.
        UIManager.HideUI(this);//隐藏弹窗
        SingletonInstance<WarnPageCtrl>.GetInstance().OnEndWarnPage();
    }

    #endregion
}
