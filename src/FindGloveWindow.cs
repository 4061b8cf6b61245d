/*
 * Announces a found glove named by the gloveId in its UI data. It checks that the id exists in the
 * CFG_Hand config and sends the find to BooksCtrl. It then loops the glove icon between two sprite
 * frames and pops the info panel out of the glove marker. Close plays the reverse animation, then
 * hides the window and calls the caller's onClose. inCloseEffect blocks repeated close requests
 * while that animation runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FindGloveWindow : UIWindowBase
{
    private UIData_FindGlove myUIData;

    private CFG_Hand currGlove;

    private IEnumerator currIconEffectIE;

    /// <summary>
    /// Sprite frame number, toggled between 0 and 1 and appended to the glove's sprite name.
    /// </summary>
    private int iconIndex;

    private IEnumerator ieWindowEffect;

    private IEnumerator ieCloseWindowEffect;

    /// <summary>
    /// Set while the close animation runs; ShowCloseWindowEffect ignores calls while it is true.
    /// </summary>
    private bool inCloseEffect;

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
        StopIconEffect();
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

    #region UI

    private void InitUIField()
    {
        GetButton("btnClose").ResetBtnEventAndSound(Close);
    }

    #endregion

    #region 数据管理

    private void InitData()
    {
        if (uiData == null)
        {
            myUIData = null;
            return;
        }
        myUIData = uiData as UIData_FindGlove;
    }

    private void RegisteredEvent()
    {

    }

    private void UnregisteredEvent()
    {

    }

    #endregion

    /// <summary>
    /// The find is sent only after the glove config is found. inCloseEffect is reset last, so a
    /// reopened window can be closed again.
    /// </summary>
    private void InitView()
    {
        if (myUIData == null)
        {
            CustomDebug.LogError("FindGloveWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }

        if (SuperConfig.ConfigDataBase<CFG_Hand>.Contains(myUIData.gloveId))
        {
            currGlove = SuperConfig.ConfigDataBase<CFG_Hand>.Get(myUIData.gloveId);
        }

        if (currGlove == null)
        {
            CustomDebug.LogError("FindGloveWindow : currGlove is null!");
            UIManager.HideUI(this);
            return;
        }

        SingletonInstance<BooksCtrl>.GetInstance().Send_FindGlove(currGlove.id);

        BeginIconEffect();

        ShowWindowEffect();

        inCloseEffect = false;
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    private void Close()
    {
        ShowCloseWindowEffect();
    }

    private void StopIconEffect()
    {
        if (currIconEffectIE != null
            && isActiveAndEnabled)
        {
            StopCoroutine(currIconEffectIE);
        }
    }

    /// <summary>
    /// Always starts from frame 0. The enumerator is created even while the window is inactive but
    /// is only started when it is active.
    /// </summary>
    private void BeginIconEffect()
    {
        iconIndex = 0;
        StopIconEffect();
        currIconEffectIE = IconEffect();
        if (isActiveAndEnabled)
        {
            StartCoroutine(currIconEffectIE);
        }
    }

    /// <summary>
    /// Loops until stopped, showing frames 0, 1, 0, 1 and so on, one second each; StopIconEffect in
    /// OnHide ends it.
    /// </summary>
    private IEnumerator IconEffect()
    {
        while (true)
        {
            SetIcon();
            yield return new WaitForSeconds(1f);
            iconIndex++;
            if (iconIndex > 1)
            {
                iconIndex = 0;
            }
        }
    }

    /// <summary>
    /// The sprite name is the config's handSprite followed by "_0" or "_1".
    /// </summary>
    private void SetIcon()
    {
        GetImage("imgIcon").SetImg(currGlove.handSprite + "_" + iconIndex, false);
    }

    /// <summary>
    /// Any running open animation is stopped first. When the window is inactive, the panel jumps
    /// straight to its final state of scale 1 at the local origin.
    /// </summary>
    private void ShowWindowEffect()
    {
        if (ieWindowEffect != null)
        {
            StopCoroutine(ieWindowEffect);
            ieWindowEffect = null;
        }

        ieWindowEffect = WindowEffect();
        if (isActiveAndEnabled)
        {
            StartCoroutine(ieWindowEffect);
        }
        else
        {
            GetRectTransform("tranRewardInfo").localScale = Vector3.one;
            GetRectTransform("tranRewardInfo").localPosition = Vector3.zero;
        }
        
    }

    /// <summary>
    /// The panel starts at the glove marker with scale 0. Over 0.5 s it grows to 1.2 while moving
    /// to the local origin, then settles to 1 in 0.1 s, for 0.6 s in total. The waits match the
    /// tween lengths.
    /// </summary>
    private IEnumerator WindowEffect()
    {
        GetRectTransform("tranRewardInfo").position = GetRectTransform("tranGlovePos").position;
        GetRectTransform("tranRewardInfo").localScale = Vector3.zero;
        GetRectTransform("tranRewardInfo").DOScale(1.2f, 0.5f);
        GetRectTransform("tranRewardInfo").DOLocalMove(Vector3.zero, 0.5f);
        yield return new WaitForSeconds(0.5f);
        GetRectTransform("tranRewardInfo").DOScale(1f, 0.1f);
        yield return new WaitForSeconds(0.1f);

        ieWindowEffect = null;

    }

    /// <summary>
    /// If the window is inactive, no animation can run, so it hides immediately.
    /// </summary>
    private void ShowCloseWindowEffect()
    {
        if (inCloseEffect)
        {
            return;
        }

        if (ieCloseWindowEffect != null)
        {
            StopCoroutine(ieCloseWindowEffect);
            ieCloseWindowEffect = null;
        }

        ieCloseWindowEffect = CloseWindowEffect();

        if (isActiveAndEnabled)
        {
            StartCoroutine(ieCloseWindowEffect);
        }
        else
        {
            HideThisUI();
        }
    }

    /// <summary>
    /// Snaps the panel to the centre at scale 1 and swells it to 1.2 in 0.1 s. It then shrinks it
    /// to 0 while moving it back to the glove marker in 0.2 s, and hides the window.
    /// </summary>
    private IEnumerator CloseWindowEffect()
    {
        inCloseEffect = true;
        GetRectTransform("tranRewardInfo").localPosition = Vector3.zero;
        GetRectTransform("tranRewardInfo").localScale = Vector3.one;
        GetRectTransform("tranRewardInfo").DOScale(1.2f, 0.1f);
        yield return new WaitForSeconds(0.1f);
        GetRectTransform("tranRewardInfo").DOScale(0f, 0.2f);
        GetRectTransform("tranRewardInfo").DOMove(GetRectTransform("tranGlovePos").position, 0.2f);
        yield return new WaitForSeconds(0.2f);

        ieWindowEffect = null;

        HideThisUI();

        inCloseEffect = false;
    }

    /// <summary>
    /// The window is hidden before the caller's onClose runs, and onClose is skipped when there is
    /// no data or no callback.
    /// </summary>
    private void HideThisUI()
    {
        UIManager.HideUI(this);
        if (myUIData != null && myUIData.onClose != null)
        {
            myUIData.onClose();
        }
    }

}
