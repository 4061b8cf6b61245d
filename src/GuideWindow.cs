/*
 * Shows one step of a tutorial guide over the game UI, in one of four styles picked by the
 * guideShowType of the UIData_Guide it opens with: a highlighted button with a finger, a looping
 * drag hint, click-through typewriter texts, or a hidden overlay while waiting. OnOpen subscribes
 * to GuideCtrl's visibility event, reads the data and builds that style. OnHide undoes the same
 * style's changes, then unsubscribes. Highlighting moves the real target under tranTar and keeps
 * its former state in fields for the restore. The guide ends through GuideCtrl.EndGuide, from the
 * button's click or after the last text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GuideWindow : UIWindowBase
{
    UIData_Guide myUIData;

    /// <summary>
    /// Parent, scale, layer and local position of the highlighted target before SetHighLightTar
    /// moved it. There is only one set of these fields, so only one target can be highlighted and
    /// restored at a time.
    /// </summary>
    Transform originParent;

    Vector3 originScale;

    int originLayer;

    Vector3 originPos;

    /// <summary>
    /// Holds only the images whose raycastTarget DisableHighLightTarEvent switched off, so
    /// ResetHighLightTarEvent turns back on those and leaves images that were already off
    /// untouched.
    /// </summary>
    List<Image> disableHighLightTarImgs = new List<Image>();

    int currTextIndex = 0;

    /// <summary>
    /// True from the start of a typewriter run until OnTypeEnd or QuickShowText. It decides whether
    /// a screen click completes the current text or moves to the next one.
    /// </summary>
    bool isTyping = false;

    IEnumerator typeWritterIE;

    /// <summary>
    /// Checked only at the top of each DragEffect cycle, so clearing it lets the current cycle
    /// finish before the coroutine ends.
    /// </summary>
    bool loopDrag = true;

    Text txtContent;


    public override void OnOpen()
    {
        // The order matters here because InitView reads myUIData, which InitData fills from
        // uiData.
        RegisteredEvent();
        InitData();
        InitView();
    }

    public override void OnHide()
    {
        base.OnHide();

        // Runs before the event is removed, so a WaitAI guide is made visible again and any
        // highlighted target goes back to its place.
        OnGuideLeave();

        UnregisteredEvent();
    }


    public override void OnInit()
    {
        base.OnInit();

        InitUIField();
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

    }

    void InitData()
    {
        if (this.uiData == null)
        {
            myUIData = null;
            return;
        }

        // The as cast gives null when uiData is another type, and InitView then logs an error and
        // hides the window.
        myUIData = this.uiData as UIData_Guide;
    }

    void RegisteredEvent()
    {
        SingletonInstance<GuideCtrl>.GetInstance().onSetGuideUIVisiable += OnSetUIVisiable;
    }

    void UnregisteredEvent()
    {
        SingletonInstance<GuideCtrl>.GetInstance().onSetGuideUIVisiable -= OnSetUIVisiable;
    }

    void InitView()
    {
        if (myUIData == null)
        {
            CustomDebug.LogError("GuideWindow : myUIData is null!");
            UIManager.HideUI("GuideWindow");
            return;
        }


        // All three panels start hidden, so each guide style turns on only the ones it uses.
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranText"), false);
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranFinger"), false);
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranDrag"), false);



        switch (myUIData.guideShowType)
        {
            case GuideShowType.HighLightBtn:
                Guide_HighLightBtn();
                break;
            case GuideShowType.ShowDrag:
                Guide_Drag();
                break;
            case GuideShowType.TypeWriterText:
                Guide_TypeWriterText();
                break;
            case GuideShowType.WaitAI:
                Guide_WaitAI();
                break;
            default:
                UIManager.HideUI("GuideWindow");
                CustomDebug.LogError("undefined  guideType : " + myUIData.guideShowType.ToString());
                break;
        }
    }

    void OnGuideLeave()
    {
        // Undoes Guide_WaitAI and any hiding requested through GuideCtrl, whatever the guide
        // style.
        OnSetUIVisiable(true);

        if (myUIData != null)
        {
            switch (myUIData.guideShowType)
            {
                case GuideShowType.WaitAI:
                    break;
                case GuideShowType.HighLightBtn:
                    // Without this removal, a later click on the same button would still end a
                    // guide after this window is gone.
                    myUIData.highLightBtns.onClick.RemoveListener(EndGuide);
                    ResetHighLightTar(myUIData.highLightBtns.transform);
                    break;
                case GuideShowType.ShowDrag:
                    loopDrag = false;
                    break;
                case GuideShowType.TypeWriterText:
                    // Rebinds btnThis with null in place of the OnClickScreen handler set by
                    // Guide_TypeWriterText.
                    ComponentAssertion.ResetBtnEvent(GetButton("btnThis"), null);

                    if (myUIData.highLightTar != null)
                    {
                        ResetHighLightTar(myUIData.highLightTar.transform);
                        ResetHighLightTarEvent();
                    }

                    break;
            }
        }
    }


    //引导操作类
    void Guide_HighLightBtn()
    {
        // Reparenting happens first, so the finger position below is built from the button's
        // localPosition after it was moved under tranTar.
        SetHighLightTar(myUIData.highLightBtns.transform);
        myUIData.highLightBtns.onClick.AddListener(EndGuide);

        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranFinger"), true);
        ComponentAssertion.SetTranPos(GetRectTransform("tranFinger"), myUIData.highLightBtns.transform.localPosition + myUIData.highLightBtnDelPos);

        if (myUIData.guideTxt.Count > 0)
        {
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranText"), true);

            // Only the first text and the first NPC are used in this style. An NPC id missing from
            // CFG_NPC, or an empty npc list, falls back to the speak panel, which has no name or
            // portrait.
            if (myUIData.npc.Count > 0 && SuperConfig.ConfigDataBase<CFG_NPC>.Contains(myUIData.npc[0]))
            {
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranChat"), true);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranSpeak"), false);

                ComponentAssertion.SetText(GetText("txtNpcName"), SuperConfig.ConfigDataBase<CFG_NPC>.Get(myUIData.npc[0]).name);
                ComponentAssertion.SetImg(GetImage("imgNPC"), SuperConfig.ConfigDataBase<CFG_NPC>.Get(myUIData.npc[0]).bodyImg);
                ComponentAssertion.SetText(GetText("txtContent_chat"), myUIData.guideTxt[0]);
            }
            else
            {
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranChat"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranSpeak"), true);
                ComponentAssertion.SetText(GetText("txtContent_speak"), myUIData.guideTxt[0]);
            }

            // Without a position entry, the text panel keeps its current place.
            if (myUIData.guideTxtPos.Count > 0)
            {
                ComponentAssertion.SetTranPos(GetRectTransform("tranText"), myUIData.guideTxtPos[0]);
            }
        }
    }


    void EndGuide()
    {
        SingletonInstance<GuideCtrl>.GetInstance().EndGuide();
    }


    void SetHighLightTar(Transform tar)
    {
        // The original state is saved before any change so that ResetHighLightTar can restore it.
        originParent = tar.parent;
        originScale = tar.localScale;
        originLayer = tar.gameObject.layer;
        originPos = tar.localPosition;


        ComponentAssertion.SetTranParent(tar, GetRectTransform("tranTar"));

        // The position is recomputed from the world position only when the target's layer differs
        // from the highlight layer. A target already on that layer keeps the local position it has
        // after reparenting.
        if (originLayer != LayerMask.NameToLayer(myUIData.highLightTarLayer))
        {
            Vector3 pos = UITools.GetUIPosByWorldPos(tar.position, GetRectTransform("tranTar"));
            ComponentAssertion.SetTranPos(tar, pos);
        }

        ComponentAssertion.SetScale(tar, myUIData.highLightTarScale);
        ComponentAssertion.SetLayer(tar.gameObject, LayerMask.NameToLayer(myUIData.highLightTarLayer));
    }

    void ResetHighLightTar(Transform tar)
    {
        // The parent is restored first, so the saved scale and localPosition apply in the original
        // parent's space.
        ComponentAssertion.SetTranParent(tar, originParent);
        ComponentAssertion.SetScale(tar, originScale);
        ComponentAssertion.SetTranPos(tar, originPos);
        ComponentAssertion.SetLayer(tar.gameObject, originLayer);
    }

    void DisableHighLightTarEvent(Transform tran)
    {
        // Cleared first, so only the images of the latest target are remembered.
        disableHighLightTarImgs.Clear();

        // Includes the target's own Image and, by Unity's default, only active children. A child
        // that is activated later still receives raycasts.
        Image[] imgs = tran.GetComponentsInChildren<Image>();

        for (int i = 0; i < imgs.Length; i++)
        {
            if (imgs[i].raycastTarget)
            {
                imgs[i].raycastTarget = false;
                disableHighLightTarImgs.Add(imgs[i]);
            }
        }
    }

    void ResetHighLightTarEvent()
    {
        for (int i = 0; i < disableHighLightTarImgs.Count; i++)
        {
            disableHighLightTarImgs[i].raycastTarget = true;
        }
    }


    void Guide_Drag()
    {
        loopDrag = true;

        // Unity cannot start a coroutine on an inactive object, so the drag hint is skipped in
        // that case.
        if (gameObject.activeSelf)
        {
            StartCoroutine(DragEffect());
        }
    }

    IEnumerator DragEffect()
    {
        // One cycle shows the hint at dragPoints[0], waits 1 s, slides it to dragPoints[1] over
        // 1.5 s, waits 0.1 s, hides it and waits 1 s, about 3.6 s in all. dragPoints needs at
        // least two entries.
        while (loopDrag)
        {
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranDrag"), true);
            GetRectTransform("tranDrag").localPosition = myUIData.dragPoints[0];

            yield return new WaitForSeconds(1);

            float maxTime = 1.5f;
            float currTime = 0;
            float per = 0;

            while (currTime < maxTime)
            {
                currTime += Time.deltaTime;
                yield return 0;

                per = currTime / maxTime;
                // The last frame's deltaTime can push currTime past maxTime, so per is capped at
                // 1. For example, currTime 0.75 gives per 0.5, halfway between the two points.
                if (per > 1)
                {
                    per = 1;
                }

                GetRectTransform("tranDrag").localPosition = Vector3.Lerp(myUIData.dragPoints[0], myUIData.dragPoints[1], per);
            }

            yield return new WaitForSeconds(0.1f);

            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranDrag"), false);

            yield return new WaitForSeconds(1);
        }

    }

    void Guide_TypeWriterText()
    {
        currTextIndex = 0;
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranText"), true);
        ComponentAssertion.ResetBtnEvent(GetButton("btnThis"), OnClickScreen);

        if (myUIData.highLightTar != null)
        {
            SetHighLightTar(myUIData.highLightTar.transform);
            // The target stays visible but stops catching raycasts while the texts play.
            DisableHighLightTarEvent(myUIData.highLightTar.transform);
        }

        TextTypeWritter(0);
    }

    void TextTypeWritter(int index)
    {

        // An index past the last text does nothing.
        if (index < myUIData.guideTxt.Count)
        {
            // A text without its own entry in guideTxtPos leaves the panel where the previous text
            // put it.
            if (myUIData.guideTxtPos.Count > index)
            {
                ComponentAssertion.SetTranPos(GetRectTransform("tranText"), myUIData.guideTxtPos[index]);
            }

            isTyping = true;

            if (myUIData.npc.Count > index && SuperConfig.ConfigDataBase<CFG_NPC>.Contains(myUIData.npc[index]))
            {
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranChat"), true);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranSpeak"), false);

                ComponentAssertion.SetText(GetText("txtNpcName"), SuperConfig.ConfigDataBase<CFG_NPC>.Get(myUIData.npc[index]).name);
                ComponentAssertion.SetImg(GetImage("imgNPC"), SuperConfig.ConfigDataBase<CFG_NPC>.Get(myUIData.npc[index]).bodyImg);

                // The chosen label is kept in txtContent so that QuickShowText fills the same
                // label.
                txtContent = GetText("txtContent_chat");
            }
            else
            {
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranChat"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranSpeak"), true);

                txtContent = GetText("txtContent_speak");
            }

            // The iterator is kept so OnClickScreen can stop this exact run. OnTypeEnd clears
            // isTyping when the run completes.
            typeWritterIE = ComponentEffect.TypeWriterText(txtContent, myUIData.guideTxt[index], OnTypeEnd, 0.1f);
            StartCoroutine(typeWritterIE);
        }
    }

    void OnTypeEnd()
    {
        isTyping = false;
    }

    void OnClickScreen()
    {
        // A first click while typing shows the whole text at once; the next click moves on to the
        // following text.
        if (isTyping)
        {
            if (typeWritterIE != null)
            {
                StopCoroutine(typeWritterIE);
            }

            QuickShowText();
        }
        else
        {
            NextText();
        }
    }

    void QuickShowText()
    {
        ComponentAssertion.SetText(txtContent, myUIData.guideTxt[currTextIndex]);
        isTyping = false;
    }

    void NextText()
    {
        currTextIndex += 1;

        // After the last text, the guide ends only for GuideEndType.TextPlayOver. Otherwise the
        // last text stays on screen, and further clicks only raise currTextIndex.
        if (currTextIndex < myUIData.guideTxt.Count)
        {
            TextTypeWritter(currTextIndex);
        }
        else
        {
            if (myUIData.guideEndType == GuideEndType.TextPlayOver)
            {
                SingletonInstance<GuideCtrl>.GetInstance().EndGuide();
            }
        }
    }


    void Guide_WaitAI()
    {
        // Hides the whole window and stops btnThis taking raycasts until OnGuideLeave or GuideCtrl
        // turns them back on.
        OnSetUIVisiable(false);
    }


    void OnSetUIVisiable(bool value)
    {
        // The raycast flag on btnThis's Image and the active state of m_uiRoot always change
        // together. GuideCtrl's onSetGuideUIVisiable also calls this method.
        GetImage("btnThis").raycastTarget = value;
        ComponentAssertion.SetGameObjectActive(m_uiRoot, value);
    }

}
