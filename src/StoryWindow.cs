/*
 * Shows one line of a scripted story at a time and steps through a chain of story configs on each
 * click. The opener passes a UIData_Story whose storyId is the first entry. InitData must run
 * before InitView, which closes the window at once when no such data came in. Each entry's WhoSide
 * picks the layout, and its IDNext names the following entry, with 0 ending the chain. currStoryId
 * tracks the entry on screen, while myUIData.storyId keeps the starting one for the end call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryWindow : UIWindowBase {
    private UIData_Story myUIData;
    /// <summary>
    /// Id of the entry currently shown; OnClickView reads its IDNext to move on.
    /// </summary>
    private int currStoryId;
    //--------------------UIEvent--------------------
    public override void OnOpen() {
        RegisteredEvent();
        InitData();
        InitView();
    }
    public override void OnInit() {
        base.OnInit();
        // Binds btnThis to OnClickView; every advance of the story goes through that click.
        InitUIField();
    }
    public override void OnHide() {
        base.OnHide();
        UnregisteredEvent();
    }
    public override void OnRefresh() {

    }
    //--------------------Anim--------------------
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs) {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    //--------------------Private--------------------
    private void InitUIField() {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnThis"), OnClickView);
    }
    private void InitData() {
        if (uiData == null) {
            myUIData = null;
            return;
        }

        // A uiData of another type also yields null here, which InitView then treats like missing
        // data.
        myUIData = uiData as UIData_Story;
    }
    private void RegisteredEvent() {

    }
    private void UnregisteredEvent() {
    }
    private void InitView() {
        if (myUIData == null) {
            CustomDebug.LogError("StoryWindow : myUIData is null!");
            // Logs and hides rather than drawing a story with no starting id.
            UIManager.HideUI(this);
            return;
        }

        InitStory(myUIData.storyId);
    }
    
    /// <summary>
    /// Redraws the shared widgets in place for each entry, so anything a branch does not set keeps
    /// its value from the previous entry. A WhoSide of 1 or more is itself used as the NPC config
    /// id. Any value other than that, -1 or -2, such as 0, changes nothing on screen, and neither
    /// does an id with no config.
    /// </summary>
    private void InitStory(int storyId) {
        currStoryId = storyId;

        CFG_Story currStoryData = SuperConfig.ConfigDataBase<CFG_Story>.Get(currStoryId);
        if (currStoryData != null) {
            if (currStoryData.WhoSide >= 1) {
                // Config text stores line breaks as the two characters backslash and n; this turns
                // them into real newlines.
                ComponentAssertion.SetText(GetText("txtContent_chat"), currStoryData.Words.Replace("\\n", "\n"));
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranChat"), true);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranSpeak"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranMisc1"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranMisc2"), true);

                //人物摆位
                GetGameObject("tranNPC").transform.localPosition = new Vector3(400.0f, 105.0f, 0.0f);
                // On this side the portrait sits at x = 400 and is mirrored by the -1 x scale; the
                // name object gets the same flip.
                GetGameObject("tranNPC").transform.localScale = new Vector3(-1, 1, 1);
                GetGameObject("tranNpcName").transform.localScale = new Vector3(-1, 1, 1);

                CFG_NPC npcData = SuperConfig.ConfigDataBase<CFG_NPC>.Get(currStoryData.WhoSide);
                ComponentAssertion.SetImg(GetImage("imgNPC"), npcData.bodyImg, true);
                ComponentAssertion.SetText(GetText("txtNpcName"), npcData.name);
            } else if (currStoryData.WhoSide == -1) {
                ComponentAssertion.SetText(GetText("txtContent_chat"), currStoryData.Words.Replace("\\n", "\n"));
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranChat"), true);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranSpeak"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranMisc1"), true);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranMisc2"), false);

                //人物摆位
                GetGameObject("tranNPC").transform.localPosition = new Vector3(-400.0f, 105.0f, 0.0f);
                // The player side undoes the flip with unit scale and puts the portrait at x =
                // -400.
                GetGameObject("tranNPC").transform.localScale = Vector3.one;
                GetGameObject("tranNpcName").transform.localScale = Vector3.one;

                CFG_NPC npcData = SuperConfig.ConfigDataBase<CFG_NPC>.Get(ConstData.SELF_NPC_ID);    //主角：9999
                ComponentAssertion.SetImg(GetImage("imgNPC"), npcData.bodyImg, true);
                ComponentAssertion.SetText(GetText("txtNpcName"), npcData.name);
            }

            // A separate if rather than an else-if; -2 swaps the chat panel for the speak panel
            // and leaves the portrait objects as they were.
            if (currStoryData.WhoSide == -2) {
                //独白
                ComponentAssertion.SetText(GetText("txtContent_speak"), currStoryData.Words.Replace("\\n", "\n"));
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranChat"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranSpeak"), true);
            }
        }
    }

    private void OnClickView() {
        // Reads the next id before the current entry's event is raised.
        int nextId = SuperConfig.ConfigDataBase<CFG_Story>.Get(currStoryId).IDNext;

        // The event of the entry on screen is raised on every click, including the last one.
        SingletonInstance<StoryCtrl>.GetInstance().DoStoryEvent(currStoryId);

        //到头了，退出
        if (nextId == 0) {
            // Passes the starting storyId from myUIData, not currStoryId.
            SingletonInstance<StoryCtrl>.GetInstance().EndStory(myUIData.storyId);
            Close();
            return;
        }

        //继续
        NextStory(nextId);
    }

    private void NextStory(int storyId) {
        InitStory(storyId);
    }

    private void Close() {
        UIManager.HideUI(this);

        // onComplete runs after the window is hidden, and is skipped when either myUIData or the
        // callback is null.
        myUIData?.onComplete?.Invoke();
    }
}
