/*
 * Exposes the player's task data, taken from player data when the instance is created and replaced
 * as a whole by UpdateTaskData. Each Done property is false when its task is null and true once
 * curr reaches need. TaskCtrl checks these before sending reward requests.
 */
using UnityEngine;

/// <summary>
/// 任务数据
/// </summary>
public class TaskModel : SingletonInstance<TaskModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        Task = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.task;
    }
    public PlayerData_Task Task { get; private set; }
    public bool IsConstTaskDone
    {
        get
        {
            if (Task.constTask == null)
            {
                return false;
            }
            return Task.constTask.curr >= Task.constTask.need;
        }
    }
    public bool IsMainTaskDone
    {
        get
        {
            if (Task.mainTask == null)
            {
                return false;
            }
            return Task.mainTask.curr >= Task.mainTask.need;
        }
    }

    /// <summary>
    /// Swaps in the new object rather than merging fields, so the previous data is no longer read.
    /// </summary>
    public void UpdateTaskData(PlayerData_Task data)
    {
        Task = data;
    }
}
