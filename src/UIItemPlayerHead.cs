/*
 * Shows a player's head in a match, with a turn highlight, a control-time bar and text, and a chat
 * bubble that hides itself. A chat bubble shows text or an emoji, depending on the chat id. A
 * coroutine counts currTime up to maxTime and then hides the bubble. A new chat during the
 * countdown resets currTime, so the existing countdown runs longer instead of a second one
 * starting. The showing flag, cleared again by OnDisable, makes sure that only one countdown runs
 * at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemPlayerHead : MonoBehaviour
{
    public Transform tranMyRound; //本人的高亮

    public Transform tranChat;
    public Transform tranChatText;
    public Transform tranChatEmoji;

    public Text txtChatText;
    public Image imgChatEmoji;

    public Image imgHead;
    public Text txtName;

    public Transform tranCtrlTime; //操控时间
    public Image imgCtrlTime;
    public Text txtCtrlTime;

    /// <summary>
    /// Seconds since the current chat appeared, counted up by the hide coroutine.
    /// </summary>
    private float currTime;
    /// <summary>
    /// The bubble stays visible for 3 seconds after the last chat.
    /// </summary>
    private float maxTime = 3;
    /// <summary>
    /// True while a hide countdown is running.
    /// </summary>
    private bool showing;

    public void SetHead(string headIcon)
    {
        ComponentAssertion.SetImg(imgHead, headIcon, true);
    }

    public void SetName(string name)
    {
        ComponentAssertion.SetText(txtName, name);
    }

    public void ShowMyRound(bool isShow)
    {
        ComponentAssertion.SetGameObjectActive(tranMyRound, isShow);
    }

    public void ShowChat(int chatId)
    {
        ComponentAssertion.SetGameObjectActive(tranChat, true);
        // Ids below 1000 are text chats and ids of 1000 or more are emoji sprites. For example, 12
        // shows text and 1005 shows an image.
        ComponentAssertion.SetGameObjectActive(tranChatText, chatId < 1000);
        ComponentAssertion.SetGameObjectActive(tranChatEmoji, chatId >= 1000);

        CFG_Dialogue data = SuperConfig.ConfigDataBase<CFG_Dialogue>.Get(chatId);
        // If the id has no config entry, the bubble is already active and no countdown is started
        // for it.
        if (data == null) return;

        if (chatId < 1000)
        {
            ComponentAssertion.SetText(txtChatText, data.content);
        }
        else
        {
            ComponentAssertion.SetImg(imgChatEmoji, data.content);
        }

        // Resetting the timer lengthens any countdown already running, which keeps one bubble
        // visible for 3 seconds after the newest chat.
        currTime = 0;

        // The countdown starts only if none is running and this object itself is active.
        if (!showing && gameObject.activeSelf==true) StartCoroutine(DelayHideChat());
    }

    //操控时间
    public void SetCtrlTimeImg(float value)
    {
        imgCtrlTime.fillAmount = value;
    }

    public void SetCtrlTimeText(string value)
    {
        ComponentAssertion.SetText(txtCtrlTime, value);
    }

    // Deactivating the head stops the hide countdown, so the flag is cleared and the next chat
    // starts a new one.
    void OnDisable()
    {
        showing = false;
    }

    /// <summary>
    /// Adds the frame time after each yield, then hides the bubble once 3 seconds have passed since
    /// the last reset.
    /// </summary>
    IEnumerator DelayHideChat()
    {
        showing = true;
        while (currTime < maxTime)
        {
            yield return 0;
            currTime += Time.deltaTime;
        }
        ComponentAssertion.SetGameObjectActive(tranChat, false);
        showing = false;
    }
}
