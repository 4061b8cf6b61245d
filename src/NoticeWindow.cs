/*
 * Shows a short toast message taken from a UIData_Notice and closes itself when its animation
 * ends. OnOpen reads the data and starts the NoticeEffect coroutine. The coroutine fades and
 * scales the background in, holds it, then slides it up while fading it out. At the end, EndNotice
 * hides the window and tells NoticeCtrl the notice is done. currNoticeEffect tracks the running
 * coroutine so that a reopen or OnHide can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoticeWindow : UIWindowBase
{
    UIData_Notice myUIData;
    /// <summary>
    /// The running animation, or null. It is kept so it can be stopped before a new one starts or
    /// when the window hides.
    /// </summary>
    IEnumerator currNoticeEffect;

    #region 游戏流程 Game
    // 界面打开 - 用于注册事件 显示数据
    public override void OnOpen()
    {
        InitData();
        InitView();
    }

    // 初始化 - 用于组件获取 按钮事件注册 - 整个游戏生命周期只有一次
    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    // 界面隐藏 - 用于事件注销
    public override void OnHide()
    {
        base.OnHide();
        // An animation stopped here never reaches EndNotice, so NoticeCtrl.OnEndNotice is not
        // called for it.
        if (currNoticeEffect != null)
        {
            StopCoroutine(currNoticeEffect);
            currNoticeEffect = null;
        }
    }
    // 刷新界面
    public override void OnRefresh()
    {

    }
    #endregion

    #region 动画相关 Animation
    // 界面进入动画
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    // 界面退出动画
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }
    #endregion

    #region 界面初始化 UI
    /// <summary>
    /// 初始化UI组件
    /// </summary>
    private void InitUIField()
    {
    }

    private void InitData()
    {
        // A missing uiData, or one of another type since as yields null, leaves myUIData null.
        // InitView then logs an error and hides the window.
        if (uiData == null)
        {
            myUIData = null;
            return;
        }
        myUIData = uiData as UIData_Notice;
    }

    private void InitView()
    {
        if(myUIData == null)
        {
            CustomDebug.LogError("NoticeWindow : myUIData is null!");
            // Hides at once without calling NoticeCtrl.OnEndNotice.
            UIManager.HideUI(this);
            return;
        }
        // StartCoroutine needs an active GameObject, so no animation starts while this one is
        // inactive.
        if (this.gameObject.activeSelf)
        {
            // Stopping the previous animation lets a new notice restart from the first phase
            // instead of two coroutines fighting over the same image.
            if (currNoticeEffect != null)
            {
                StopCoroutine(currNoticeEffect);
            }
            currNoticeEffect = NoticeEffect(myUIData.content);
            StartCoroutine(currNoticeEffect);
        }
    }

    private IEnumerator NoticeEffect(string content)
    {
        ComponentAssertion.SetText(GetText("txtContent"), content);
        // Phase 1 moves from scale 0.5 to 1, y -100 to 0, and alpha 0.3 to 1 for both the
        // background and the text, over 0.3 s.
        float originScale = 0.5f;
        float tarScale = 1f;
        Vector3 tempScale = new Vector3(originScale, originScale, 0);

        float originPosY = -100;
        float tarPosY = 0;
        Vector3 tempPos = new Vector3(0, originPosY, 0);

        float originA = 0.3f;
        float tarA = 1f;
        Color tempColorImg = new Color(0, 0, 0, originA);
        Color tempColorText = new Color(1, 1, 1, originA);
        float currTime = 0f;
        float maxTime01 = 0.3f;
        float a = 0f;

        while (currTime < maxTime01)
        {
            // a is the 0 to 1 progress. At currTime 0.15 of 0.3, a is 0.5, giving y -50, alpha
            // 0.65 and scale 0.75.
            a = currTime / maxTime01;
            tempPos.y = originPosY + a * (tarPosY - originPosY);
            GetImage("imgBg").transform.localPosition = tempPos;
            // 透明度
            tempColorImg.a = originA + a * (tarA - originA);
            tempColorText.a = tempColorImg.a;
            GetImage("imgBg").color = tempColorImg;
            GetText("txtContent").color = tempColorText;
            tempScale.x = originScale + a * (tarScale - originScale);
            tempScale.y = tempScale.x;
            GetImage("imgBg").transform.localScale = tempScale;
            currTime += Time.deltaTime;
            yield return 0;
        }
        // The loop exits before a reaches 1, so the exact end values are set here.
        tempPos.y = tarPosY;
        GetImage("imgBg").transform.localPosition = tempPos;
        tempColorImg.a = tarA;
        tempColorText.a = tempColorImg.a;
        GetImage("imgBg").color = tempColorImg;
        GetText("txtContent").color = tempColorText;
        tempScale.x = tarScale;
        tempScale.y = tarScale;
        GetImage("imgBg").transform.localScale = tempScale;
        currTime = 0;
        float maxTime02 = 1.2f;

        // Holds the notice fully shown for 1.2 s.
        while (currTime < maxTime02)
        {
            currTime += Time.deltaTime;
            yield return 0;
        }
        // Phase 3 moves y from 0 to 100 and fades alpha from 1 to 0 over 0.5 s, leaving the scale
        // at 1.
        originPosY = tarPosY;
        tarPosY = originPosY + 100f;

        originA = tarA;
        tarA = 0;
        currTime = 0;
        float maxTime03 = 0.5f;

        while (currTime < maxTime03)
        {
            a = currTime / maxTime03;
            tempPos.y = originPosY + a * (tarPosY - originPosY);
            GetImage("imgBg").transform.localPosition = tempPos;
            // 透明度
            tempColorImg.a = originA + a * (tarA - originA);
            tempColorText.a = tempColorImg.a;
            GetImage("imgBg").color = tempColorImg;
            GetText("txtContent").color = tempColorText;
            currTime += Time.deltaTime;
            yield return 0;
        }
        tempPos.y = tarPosY;
        GetImage("imgBg").transform.localPosition = tempPos;
        tempColorImg.a = tarA;
        tempColorText.a = tempColorImg.a;
        GetImage("imgBg").color = tempColorImg;
        GetText("txtContent").color = tempColorText;
        // Reached only when all three phases run to the end, about 2 s in total.
        EndNotice();
    }

    /// <summary>
    /// 通知结束
    /// </summary>
    private void EndNotice()
    {
        // Cleared before HideUI, so OnHide finds no coroutine to stop while this one is still
        // finishing.
        currNoticeEffect = null;
        UIManager.HideUI(this);
        // Tells NoticeCtrl this notice is done, after the window has been hidden.
        SingletonInstance<NoticeCtrl>.GetInstance().OnEndNotice();
    }
    #endregion
}
