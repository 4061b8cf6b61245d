/*
 * Shows the player's constant task and main task, each in its own detail item, and lets the player
 * claim their rewards. OnOpen registers TaskCtrl events, then draws both items from TaskModel. A
 * claim button sends a request through TaskCtrl, and the answer comes back through an event that
 * opens RewardWindow. onUpdateTask redraws the view whenever task data changes while the window is
 * open. OnHide undoes the registrations, releases the items' model use and returns the render use
 * count taken in OnOpen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskWindow : UIWindowBase {
    private UIItemTaskDetail constTaskItem;
    private UIItemTaskDetail mainTaskItem;
    //--------------------UIEvent--------------------
    public override void OnOpen() {
        // Matched by the -1 in OnHide, so each open paired with a hide leaves the shared count
        // where it started.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);

        RegisteredEvent();
        InitData();
        InitView();

        // Plays the pop-in on the window's own transform after the content is built.
        UITools.PopUIVIew_Open(transform);
    }
    public override void OnInit() {
        base.OnInit();
        InitUIField();
    }
    public override void OnHide() {
        base.OnHide();
        UnregisteredEvent();

        // Uses the items cached in InitUIField, so those fields must already be set.
        ClearAllModelUse();
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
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
    private void ClearAllModelUse() {
        constTaskItem.ClearModelUse();
        mainTaskItem.ClearModelUse();
    }
    private void InitUIField() {
        constTaskItem = GetRectTransform("constTaskItem").GetComponent<UIItemTaskDetail>();
        mainTaskItem = GetRectTransform("mainTaskItem").GetComponent<UIItemTaskDetail>();

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnClose"), Close);
    }
    private void InitData() {

    }
    private void RegisteredEvent() {
        SingletonInstance<TaskCtrl>.GetInstance().onGetConstTaskReward += OnGetConstTaskReward;
        SingletonInstance<TaskCtrl>.GetInstance().onGetMainTaskReward += OnGetMainTaskReward;

        // InitView itself is the handler, so each update redraws both items and repeats the module
        // report at its end.
        SingletonInstance<TaskCtrl>.GetInstance().onUpdateTask += InitView;
    }
    private void UnregisteredEvent() {
        SingletonInstance<TaskCtrl>.GetInstance().onGetConstTaskReward -= OnGetConstTaskReward;
        SingletonInstance<TaskCtrl>.GetInstance().onGetMainTaskReward -= OnGetMainTaskReward;

        // Removes exactly the delegates added in RegisteredEvent, so a hidden window stops
        // redrawing and opening reward windows.
        SingletonInstance<TaskCtrl>.GetInstance().onUpdateTask -= InitView;
    }
    private void InitView() {
        InitTaskDetail(constTaskItem, SingletonInstance<TaskModel>.GetInstance().Task.constTask, TaskType.Const);
        InitTaskDetail(mainTaskItem, SingletonInstance<TaskModel>.GetInstance().Task.mainTask, TaskType.Main);

        // Reports entry into the task view module; this runs on every InitView call, not just on
        // open.
        SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EnterModule(GameModule.View_Task);
    }
    
    private void InitTaskDetail(UIItemTaskDetail item, PlayerData_TaskDetail data, TaskType taskType) {
        // A null detail hides the item and skips the rest of its setup.
        ComponentAssertion.SetGameObjectActive(item, data != null);
        if (data != null) {
            CFG_Task taskData = SuperConfig.ConfigDataBase<CFG_Task>.Get(data.taskId);
            item.SetTaskDesc(SingletonInstance<TaskCtrl>.GetInstance().GetTaskDesc(data.taskId));
            item.SetProgress(data.curr, data.need);
            item.ShowTaskReward(taskData.reward);
            // The button is rebound on every redraw; its lambda captures taskType and always asks
            // for the single reward (isMulti false).
            ComponentAssertion.ResetBtnEventAndSound(item.btnGetNormal, () => GetTaskReward(taskType, false));
        }
    }
    /// <summary>
    /// Only sends the request; nothing is shown until the matching answer event arrives.
    /// </summary>
    private void GetTaskReward(TaskType type, bool isMulti) {
        switch (type) {
            case TaskType.Const:
                SingletonInstance<TaskCtrl>.GetInstance().Send_GetConstTaskReward(isMulti);
            break;
            case TaskType.Main:
                SingletonInstance<TaskCtrl>.GetInstance().Send_GetMainTaskReward(isMulti);
                break;
        }
    }
    private void OnGetConstTaskReward(S2CAnsGetConstTaskReward msg) {
        // The reward window gets the config for msg.rewardId and the multi value from the answer.
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(SuperConfig.ConfigDataBase<CFG_Reward>.Get(msg.rewardId), msg.multi));
    }
    private void OnGetMainTaskReward(S2CAnsGetMainTaskReward msg) {
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(SuperConfig.ConfigDataBase<CFG_Reward>.Get(msg.rewardId), msg.multi));
    }
    private void Close() {
        UITools.PopUIVIew_Close(transform, () => {
            // The window is hidden only once the pop-out animation calls back.
            UIManager.HideUI(this);
        });
    }
}
