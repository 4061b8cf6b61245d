/*
 * Debug window with two inputs: a cheat code handed to CheatMgr, and a story id started through
 * StoryCtrl. OnInit wires the buttons and the input listeners. Each input only stores its latest
 * value, and the matching button acts on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperConfig;

/// <summary>
/// 作弊界面
/// </summary>
public class CheatWindow : UIWindowBase
{
    #region 系统函数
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

    #region PrivateMethod

    private void InitUIField()//初始化UI控件引用
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnActive"), ShowCheatViewActive);
        GetInputField("CodeInputField").onValueChanged.AddListener(OnCodeVlaueChanged);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSureCheat"), DoCheat);

        GetInputField("StoryInputField").onValueChanged.AddListener(OnStoryVlaueChanged);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSureStory"), ReadStory);
    }

    private void InitData()//初始化参数
    {

    }

    private void RegisteredEvent()//注册事件监听
    {
    }

    private void UnregisteredEvent()//注销事件监听
    {
       
    }

    private void InitView()//初始化
    {
        ShowCheatViewActive();
    }

    /// <summary>
    /// Toggles rather than sets. InitView calls it on every open, so the view's visibility flips
    /// relative to its state when last hidden, and btnActive flips it again.
    /// </summary>
    void ShowCheatViewActive()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranCheatView"), !GetGameObject("tranCheatView").activeSelf);
    }
    /// <summary>
    /// Stays null until the code field first changes.
    /// </summary>
    string cheatCode;
    void OnCodeVlaueChanged(string value)
    {
        cheatCode = value;
    }
    void DoCheat()
    {
        SingletonInstance<CheatMgr>.GetInstance().DoCheat(cheatCode);
    }

    /// <summary>
    /// Stays 0 until a number parses; bad text logs an error and keeps the previous value.
    /// </summary>
    int storyId;
    public void OnStoryVlaueChanged(string value)
    {
        try
        {
            storyId = int.Parse(value);
        }
        catch
        {
            Debug.LogError("输入文本有误");
        }
    }
    public void ReadStory()
    {
        // An id missing from CFG_Story logs an error, and no story starts.
        if (!ConfigDataBase<CFG_Story>.Contains(storyId))
        {
            Debug.LogError("剧情id 不存在");
            return;
        }
        SingletonInstance<StoryCtrl>.GetInstance().StartStory(storyId, null);
    }

    #endregion

    #region PublicMethod

    #endregion
}
