using System.Collections.Generic;
using FakeClient;
using FakeServer;
using Xunit;

/// <summary>
/// The client and the in-process server through the messages the game sends: the task rewards.
/// </summary>
public class MessageTests : GameTest
{
    [Fact]
    public void FinishedTaskRewardIsGrantedOnce()
    {
        // A save whose main line has come to its win task (2003, then 2004: two hole rewards).
        GameWorld.Fresh();
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Task
        {
            constTask = new PlayerData_TaskDetail { taskId = 1000, need = 2 },
            mainTask = new PlayerData_TaskDetail { taskId = 2003, need = 1 }
        }, "Task");
        GameWorld.StartToMainMenu();
        TaskModel tasks = TaskModel.GetInstance();

        // Nothing done yet: both claims are refused.
        ClaimTwice();
        Assert.Equal((1000, 2003, 200, 30), (tasks.Task.constTask.taskId, tasks.Task.mainTask.taskId, Currency().coin, Currency().energy));

        // A won level with 2 knock-outs, reported as the server's game over does: 1000 pays 30 coins
        // and 2003 5 energy, once each; the daily line counts on (2 of 5 for 1001).
        S_TaskCtrl.GetInstance().OutMarble(new List<int> { 1001, 1002 });
        S_TaskCtrl.GetInstance().WinLevel();
        ClaimTwice();
        Assert.Equal((1001, 2, 2004), (tasks.Task.constTask.taskId, tasks.Task.constTask.curr, tasks.Task.mainTask.taskId));
        Assert.Equal((230, 35), (Currency().coin, Currency().energy));
        // Two hole rewards finish 2004 (one 1002), the last main task.
        S_TaskCtrl.GetInstance().GetHoleRewardUnit(2);
        ClaimTwice();
        Assert.Null(tasks.Task.mainTask);
        Assert.Equal((230, 35, 1), (Currency().coin, Currency().energy, BagModel.GetInstance().GetMarbleCount(1002)));
    }

    static PlayerData_Currency Currency()
    {
        return CurrencyModel.GetInstance().Currency;
    }

    static void ClaimTwice()
    {
        for (int i = 0; i < 2; i++)
        {
            ClientMsgHandler.GetInstance().SendMsg_GetConstTaskReward(new C2SGetConstTaskReward());
            ClientMsgHandler.GetInstance().SendMsg_GetMainTaskReward(new C2SGetMainTaskReward());
        }
    }
}
