/*
 * Plays a dialogue passed in as UIData_NPCTell, one line per click. contents holds the texts, and
 * npc holds who speaks each one at the same index. InitView starts at index 0 and OnClickView
 * advances currTellIndex. Once the index passes the last text, Close hides the window and runs the
 * data's onComplete callback. If the data object is missing or of the wrong type, it is logged and
 * the window hides at once.
 */
using SuperConfig;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class NPCTellWindow : UIWindowBase
{
    private UIData_NPCTell myUIData;

    /// <summary>
    /// Index into both contents and npc, so npc must have an entry for every text.
    /// </summary>
    private int currTellIndex;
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

    #region data
    #endregion

    #region UI

    private void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnThis"), OnClickView);
    }

    #endregion

    #region server event
    private void InitData()
    {
        // The as cast leaves myUIData null when uiData is some other type, and InitView then
        // treats that the same as no data.
        if(uiData == null)
        {
            myUIData = null;
        }
        else
        {
            myUIData = uiData as UIData_NPCTell;
        }
    }
    private void RegisteredEvent()
    {
    }
    private void UnregisteredEvent()
    {
    }

    #endregion

    private void InitView()
    {
        if(myUIData == null)
        {
            CustomDebug.LogError("NPCTellWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }
        currTellIndex = 0;
        InitStory(currTellIndex);
    }

    /// <summary>
    /// The npc value picks the layout. 1 or above shows that NPC's portrait and name at x 110. -1
    /// shows the player's own NPC entry at x -320. -2 swaps tranChat for tranSpeak, hides the
    /// portrait and sets a fixed name string. A value of 0 or below -2 matches no branch, so only
    /// the text changes and the previous layout stays.
    /// </summary>
    void InitStory(int index)
    {
        ComponentAssertion.SetText(GetText("txtContent"), myUIData.contents[index]);
        int npc = myUIData.npc[index];
        if (npc >= 1)
        {
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranChat"), true);
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranSpeak"), false);
            GetRectTransform("tranNPC").localPosition = new Vector3(110, 100, 0);
            CFG_NPC cfg = CFG_NPC.Get(npc);
            ComponentAssertion.SetImg(GetImage("imgNPC"), cfg.bodyImg);
            ComponentAssertion.SetGameObjectActive(GetGameObject("imgNPC"), true);
            ComponentAssertion.SetText(GetText("txtNpcName"), cfg.name);
        }
        else if(npc == -1)
        {
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranChat"), true);
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranSpeak"), false);
            GetRectTransform("tranNPC").localPosition = new Vector3(-320, 100, 0);
            CFG_NPC cfg = CFG_NPC.Get(ConstData.SELF_NPC_ID);
            ComponentAssertion.SetImg(GetImage("imgNPC"), cfg.bodyImg);
            ComponentAssertion.SetGameObjectActive(GetGameObject("imgNPC"), true);
            ComponentAssertion.SetText(GetText("txtNpcName"), cfg.name);
        }
        if (npc == -2)
        {
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranChat"), false);
            ComponentAssertion.SetGameObjectActive(GetRectTransform("tranSpeak"), true);
            ComponentAssertion.SetGameObjectActive(GetGameObject("imgNPC"), false);
            GetRectTransform("tranNPC").localPosition = new Vector3(-320, 100, 0);
            ComponentAssertion.SetText(GetText("txtNpcName"), "旁白");
        }
    }

    void OnClickView()
    {
        currTellIndex++;
        // After the last text the window closes instead of reading past the end of contents. With
        // 3 texts, the third click raises the index to 3 and closes.
        if(currTellIndex >= myUIData.contents.Count)
        {
            Close();
            return;
        }
        NextStory(currTellIndex);
    }

    void NextStory(int storyId)
    {
        InitStory(storyId);
    }

    void Close()
    {
        // The window is hidden before onComplete runs, so the callback always runs after this
        // window has been hidden.
        UIManager.HideUI(this);
        if(myUIData.onComplete != null)
        {
            myUIData.onComplete.Invoke();
        }
    }
}
