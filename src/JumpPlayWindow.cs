/*
 * Runs a play-screen HUD. It copies JumpPlayModel counters into a goal text and a level label,
 * spawns floating point popups, flashes round markers, toggles an options menu, confirms quitting,
 * and draws a drag indicator from mouse input. OnInit binds the two buttons. OnOpen subscribes to
 * JumpPlayModel and JumpPlayCtrl events, then calls InitView, which pushes the current model
 * values through those same handlers. OnHide removes the subscriptions, so every += in
 * RegisteredEvent needs a matching -= in UnregisteredEvent. The drag fields are shared state:
 * ShowDrag sets the origin that each later UpdateDragCurr call measures against.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class JumpPlayWindow : UIWindowBase
{
    /// <summary>
    /// Divisor for the drag length. A UI distance of 151 gives imgDragCurr a y scale of 1, and 302
    /// gives 2.
    /// </summary>
    float drag_imgLength = 151f;

    /// <summary>
    /// Open state of tranMenu. InitView resets it to false and ShowOrHideMenu flips it; the same
    /// value also drives the button sprite and JumpPlayCtrl.SetIsCtrlMenu.
    /// </summary>
    bool showMenu;
    /// <summary>
    /// Both positions are in tranDrag's UI space. ShowDrag fixes the origin at mouse-down, and each
    /// UpdateDragCurr call refreshes the current position.
    /// </summary>
    Vector3 drag_originUIPos, drag_currUIPos;
    Vector2 drag_originScreenPos;
    Vector3 drag_currSreenPos;
    float drag_uiDis;
    float drag_screenDis;
    float drag_scale;

    public override void OnOpen()
    {
        // Paired with UnregisteredEvent in OnHide, so the two lists must stay in step.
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

    #region private
    void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnShowMenu"), ShowOrHideMenu);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnQuit"), QuitGame);
    }

    void InitData()
    {
    }

    void RegisteredEvent()
    {
        SingletonInstance<JumpPlayModel>.GetInstance().onChangePoint += OnPointChange;
        SingletonInstance<JumpPlayModel>.GetInstance().onChangeJumpIndex += OnJumpIndexChange;
        SingletonInstance<JumpPlayModel>.GetInstance().onChangeHitMarbleCount += OnHitMarbleCountChange;
        SingletonInstance<JumpPlayModel>.GetInstance().onChangeLevelIndex += OnLevelIndexChange;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onGetPoint += OnGetPoint;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onPlayerCtrl += this.OnRoundChange;

        // Mouse input drives the drag indicator: a press shows it at the press point, axis updates
        // stretch and rotate it, and release hides it.
        SingletonInstance<JumpPlayCtrl>.GetInstance().onInput_MouseDown_Left += ShowDrag;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onInput_MouseAxis += UpdateDragCurr;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onInput_MouseUp_Left += HideDrag;
    }


    void UnregisteredEvent()
    {
        SingletonInstance<JumpPlayModel>.GetInstance().onChangePoint -= OnPointChange;
        SingletonInstance<JumpPlayModel>.GetInstance().onChangeJumpIndex -= OnJumpIndexChange;
        SingletonInstance<JumpPlayModel>.GetInstance().onChangeHitMarbleCount -= OnHitMarbleCountChange;
        SingletonInstance<JumpPlayModel>.GetInstance().onChangeLevelIndex -= OnLevelIndexChange;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onGetPoint -= OnGetPoint;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onPlayerCtrl -= OnRoundChange;

        SingletonInstance<JumpPlayCtrl>.GetInstance().onInput_MouseDown_Left -= ShowDrag;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onInput_MouseAxis -= UpdateDragCurr;
        SingletonInstance<JumpPlayCtrl>.GetInstance().onInput_MouseUp_Left -= HideDrag;
    }


    void InitView()
    {
        // Each goal handler returns unless JumpRegionLevel.target1 matches its own case, so only
        // one of these three calls writes txtGoal_2. The level label is always set.
        this.OnPointChange(SingletonInstance<JumpPlayModel>.GetInstance().CurrPoint);
        this.OnHitMarbleCountChange(SingletonInstance<JumpPlayModel>.GetInstance().HitMarbleCount);
        this.OnJumpIndexChange(SingletonInstance<JumpPlayModel>.GetInstance().CurrJumpIndex);
        this.OnLevelIndexChange(SingletonInstance<JumpPlayModel>.GetInstance().CurrLevelIndex);

        // The menu always starts closed, the drag indicator hidden, and old point popups cleared
        // from tranEffect.
        showMenu = false;
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranMenu"), showMenu);
        SetBtnMenuImg();
        this.HideDrag();
        ComponentAssertion.ClearChild(GetRectTransform("tranEffect"));
    }

    /// <summary>
    /// Writes points only when target1 is 0. The text is label:value/target2, so point 30 with
    /// target2 100 shows 30/100 after the label.
    /// </summary>
    void OnPointChange(int point)
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1 != 0)
        {
            return;
        }
        ComponentAssertion.SetText(GetText("txtGoal_2"), string.Format("{0}:{1}/{2}", "积分", point, SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2));
    }

    /// <summary>
    /// A target1 of 1 selects the hit marble count as the goal shown.
    /// </summary>
    void OnHitMarbleCountChange(int count)
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1 != 1)
        {
            return;
        }
        ComponentAssertion.SetText(GetText("txtGoal_2"), string.Format("{0}:{1}/{2}", "弹出弹珠", count, SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2));
    }

    /// <summary>
    /// A target1 of 2 selects the jump index as the goal shown.
    /// </summary>
    void OnJumpIndexChange(int index)
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1 != 2)
        {
            return;
        }
        ComponentAssertion.SetText(GetText("txtGoal_2"), string.Format("{0}:{1}/{2}", "跳跃次数", index, SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target2));
    }

    /// <summary>
    /// During level play the label is the name of the CFG_RegionLevels row keyed by index.
    /// Otherwise it shows the index number inside a format string.
    /// </summary>
    void OnLevelIndexChange(int index)
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsCurrLevelPlay)
        {
            ComponentAssertion.SetText(GetText("txtLevelIndex"), SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(index).name);
        }
        else
        {
            ComponentAssertion.SetText(GetText("txtLevelIndex"), string.Format("第{0}关", index));
        }
    }


    /// <summary>
    /// Popups appear only when points are the goal (target1 is 0). Each one is instantiated under
    /// tranEffect at a random local position and shows the source and amount in green. It then
    /// rises 200 units over one second and destroys itself when the tween completes.
    /// </summary>
    void OnGetPoint(string from, int point)
    {
        if (SingletonInstance<GamePlayCenter>.GetInstance().JumpRegionLevel.target1 != 0)
        {
            return;
        }
        UIItemGetPoint item = GameObject.Instantiate<UIItemGetPoint>(ResourceManager.Load<UIItemGetPoint>("GetPointItem"));
        ComponentAssertion.ResetTransform(item.transform, GetGameObject("tranEffect").transform);
        // Integer Random.Range excludes its upper bound, so x falls in -400..399 and y in
        // -200..199.
        var x = Random.Range(-400, 400);
        var y = Random.Range(-200, 200);

        item.transform.localPosition = new Vector3(x, y, 0);
        item.SetInfo("<color=#00FA9A>" + from + "+" + point + "</color>");
        item.transform.DOLocalMoveY(y + 200, 1f).onComplete = delegate ()
        {
            GameObject.Destroy(item.gameObject);
        };
    }

    /// <summary>
    /// A curr of 1 shows tranSelfFirst and any other value shows tranSelfTurn, so exactly one of
    /// the two is active.
    /// </summary>
    void OnRoundChange(int curr)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranSelfFirst"), curr == 1);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranSelfTurn"), curr != 1);
        // StartCoroutine cannot run on an inactive or disabled MonoBehaviour, so the round flash
        // is skipped while the window is not active.
        if (isActiveAndEnabled)
        {
            StartCoroutine(RoundEffect(curr));
        }
    }


    /// <summary>
    /// Shows tranRound for 0.8 seconds of scaled time, then hides it. Each call runs its own timer.
    /// </summary>
    IEnumerator RoundEffect(int roundIndex)
    {
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranRound"), true);
        yield return new WaitForSeconds(0.8f);
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranRound"), false);
    }

    void SetBtnMenuImg()
    {
        string img = "D_BTN_Options_00";
        if (showMenu)
        {
            img = "D_BTN_Options_01";
        }
        ComponentAssertion.SetImg(GetButton("btnShowMenu").image, img);
    }

    /// <summary>
    /// Flips the menu state, tells JumpPlayCtrl the new state, then updates the sprite and the
    /// panel.
    /// </summary>
    void ShowOrHideMenu()
    {
        showMenu = !showMenu;
        SingletonInstance<JumpPlayCtrl>.GetInstance().SetIsCtrlMenu(showMenu);
        SetBtnMenuImg();
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranMenu"), showMenu);
    }

    /// <summary>
    /// Nothing happens until the warning page invokes the delegate. When it runs, it flips the menu
    /// state first and then asks JumpPlayCtrl to quit.
    /// </summary>
    void QuitGame()
    {
        UIData_WarnPage pageData = new UIData_WarnPage("确定", "是否退出战斗？", null, delegate ()
        {
            ShowOrHideMenu();
            SingletonInstance<JumpPlayCtrl>.GetInstance().QuitGame();

        }, "取消", "退出");
        SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(pageData);
    }



    /// <summary>
    /// Records the press position in both screen and UI space and anchors imgDragOrigin there.
    /// Calling UpdateDragCurr with the same point gives zero length, so the stretched image starts
    /// collapsed.
    /// </summary>
    void ShowDrag(Vector2 pos)
    {
        drag_originScreenPos = pos;
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranDrag"), true);
        drag_originUIPos = UITools.GetUIPosByScreen(pos, GetRectTransform("tranDrag"));
        GetRectTransform("imgDragOrigin").anchoredPosition = drag_originUIPos;
        UpdateDragCurr(pos);
    }

    void HideDrag()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranDrag"), false);
    }

    void UpdateDragCurr(Vector2 pos)
    {
        drag_currSreenPos = pos;
        drag_currUIPos = UITools.GetUIPosByScreen(pos, GetRectTransform("tranDrag"));
        // This UI length, measured ignoring z, is what gets drawn. The screen distance below is
        // only used to work out how much to shorten it.
        drag_uiDis = MathTool.GetDistanceIgnoreZ(drag_originUIPos, drag_currUIPos);
        drag_screenDis = Vector2.Distance(drag_originScreenPos, drag_currSreenPos);
        float limitParam = 0;
        // Beyond maxDragDis screen units, the UI length is scaled by maxDragDis/screenDis.
        // Example: maxDragDis 200 and a screen drag of 300 give limitParam 100/300, so a UI length
        // of 300 becomes 200 and drag_scale is 200/151 ≈ 1.32. Below the limit, limitParam stays 0
        // and the length is unchanged.
        float limitDis = drag_screenDis - SingletonInstance<AppCenter>.GetInstance().config.maxDragDis;
        if (limitDis > 0)
        {
            limitParam = limitDis / drag_screenDis;
        }
        drag_uiDis = drag_uiDis * (1 - limitParam);
        drag_scale = drag_uiDis / this.drag_imgLength;
        GetGameObject("imgDragCurr").transform.localScale = new Vector3(1, drag_scale, 1);
        GetGameObject("imgDragCurr").transform.localEulerAngles = new Vector3(0, 0, GetMouseAngle(drag_currUIPos - drag_originUIPos));
    }

    /// <summary>
    /// Converts the direction to degrees with Atan2 and adds 90: (0,-1) gives 0, (1,0) gives 90,
    /// (0,1) gives 180 and (-1,0) gives 270.
    /// </summary>
    private float GetMouseAngle(Vector3 dir)
    {
        return 180 / Mathf.PI * Mathf.Atan2(dir.y, dir.x) + 90;
    }

    #endregion
}
