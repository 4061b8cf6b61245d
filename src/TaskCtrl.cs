/*
 * Connects task data, network messages and UI. Get_UpdateTask stores a server task update in
 * TaskModel, rechecks the task red point and raises onUpdateTask. The constant-task and main-task
 * reward senders do nothing unless TaskModel reports that task done. They then either send the
 * request directly or, for the multiplied reward, start an ad of the matching type. The Get_
 * handlers pass server answers on to their events, and GetTaskDesc builds display text from a
 * task's type and para1.
 */
using System;
using UnityEngine;

/// <summary>
/// 任务控制器
/// </summary>
public class TaskCtrl : SingletonInstance<TaskCtrl>
{
    public Action onUpdateTask;
    /// <summary>
    /// The model is updated first so that the red-point check and the listeners both see the new
    /// data.
    /// </summary>
    public void Get_UpdateTask(S2CUpdateTask msg)
    {
        SingletonInstance<TaskModel>.GetInstance().UpdateTaskData(msg.data);
        SingletonInstance<RedPointCtrl>.GetInstance().CheckNoticeTask();
        onUpdateTask?.Invoke();
    }

    public Action<S2CAnsGetConstTaskReward> onGetConstTaskReward;
    public void Send_GetConstTaskReward(bool isMulti)
    {
        if (!SingletonInstance<TaskModel>.GetInstance().IsConstTaskDone)
        {
            return;
        }
        if (!isMulti)
        {
            C2SGetConstTaskReward msg = new C2SGetConstTaskReward();
            SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_GetConstTaskReward(msg);
        }
        else
        {
            SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.MultiConstTaskReward, null);
        }
    }
    public void Get_GetConstTaskReward(S2CAnsGetConstTaskReward msg)
    {
        onGetConstTaskReward?.Invoke(msg);
    }

    public Action<S2CAnsGetMainTaskReward> onGetMainTaskReward;
    public void Send_GetMainTaskReward(bool isMulti)
    {
        if (!SingletonInstance<TaskModel>.GetInstance().IsMainTaskDone)
        {
            return;
        }
        if (!isMulti)
        {
            C2SGetMainTaskReward msg = new C2SGetMainTaskReward();
            SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_GetMainTaskReward(msg);
        }
        else
        {
            SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.MultiMainTaskReward, null);
        }
    }
    public void Get_GetMainTaskReward(S2CAnsGetMainTaskReward msg)
    {
        onGetMainTaskReward?.Invoke(msg);
    }

    /// <summary>
    /// Returns an empty string for task types not listed below. For most types para1[0] is the
    /// target count.
    /// </summary>
    public string GetTaskDesc(int id)
    {
        string desc = "";
        CFG_Task task = SuperConfig.ConfigDataBase<CFG_Task>.Get(id);
        switch ((TaskDataType)task.taskType)
        {
            case TaskDataType.OutMarble:
                desc = string.Format("淘汰{0}个弹珠", task.para1[0]);
                break;
            case TaskDataType.KillMarble:
                desc = string.Format("击杀{0}个弹珠", task.para1[0]);
                break;
            case TaskDataType.RewardUnit:
                desc = string.Format("获得{0}个坑洞奖励", task.para1[0]);
                break;
            case TaskDataType.Win:
                desc = string.Format("完成关卡目标{0}次", task.para1[0]);
                break;
            case TaskDataType.KillMarbleByQuality:
                // The format arguments are swapped so that para1[0] stays the count and para1[1]
                // is the quality bound. For example, para1 [5, 3] means killing 5 marbles of
                // quality above 3.
                desc = string.Format("击杀{1}个品质大于{0}的弹珠", task.para1[1], task.para1[0]);
                break;
            case TaskDataType.UnlockMarble:
                desc = string.Format("解锁:{0}", SuperConfig.ConfigDataBase<CFG_Marble>.Get(task.para1[0]).name);
                break;
            case TaskDataType.UpgradeMarble:
                // The shown level is para1[1] + 1, so para1[1] = 4 displays level 5.
                desc = string.Format("将{0}升到{1}级", SuperConfig.ConfigDataBase<CFG_Marble>.Get(task.para1[0]).name, task.para1[1] + 1);
                break;
            default:
                break;
        }
        return desc;
    }
}
