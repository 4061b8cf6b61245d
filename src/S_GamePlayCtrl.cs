/*
 * Handles the end of a regular level, including extra levels, and the ad-driven continue and
 * replay pushes. WantGameOverPVE updates level progress, sends the game-over reply and then
 * reports task counters from the current play session. PVECheatGameOver builds the same request
 * itself and goes through the same path.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class S_GamePlayCtrl : SingletonInstance<S_GamePlayCtrl>
{
    public void StartPVELevelError(C2SPVELevelError msg)
    {
        // Marks the level as passed, using the zone and level given in the message.
        SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().PassLevel(msg.zoneId, msg.levelId);
    }

    public void WantGameOverPVE(C2SGameOverPVE msg)
    {
        S2CAnsGameOverPVE ansMsg = new S2CAnsGameOverPVE();
        ansMsg.isWin = msg.isWin;
        ansMsg.overType = msg.overType;
        ansMsg.isExtra = msg.isExtra;
        // Either kind of win adds 2 big-reward points. A lost extra level changes nothing; only a
        // lost normal level is recorded.
        if (msg.isExtra)
        {
            if (ansMsg.isWin)
            {
                SingletonInstance<FakeServer.S_ExtraLevelCtrl>.GetInstance().PassLevel();
                SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().ChangeBigRewardPoint(2);
            }
        } else
        {
            if (ansMsg.isWin)
            {
                // The zone and level come from S_GamePlayModel, not from the request, so that
                // model must still hold the level that was just played.
                SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().PassLevel(SingletonInstance<S_GamePlayModel>.GetInstance().ZoneId, SingletonInstance<S_GamePlayModel>.GetInstance().LevelId);
                SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().ChangeBigRewardPoint(2);
            }
            else
            {
                SingletonInstance<FakeServer.S_PlayerMonitorModel>.GetInstance().AddLevelLose(SingletonInstance<S_GamePlayModel>.GetInstance().LevelId);
            }
        }

        

        // The reply goes out before the task counters are updated in CheckTaskData.
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_AnsGameOverPVE(ansMsg);
        CheckTaskData(msg.isWin);
    }

    void CheckTaskData(bool isWin)
    {
        // Reward levels add nothing to the task counters, whether they are won or lost.
        if(!SingletonInstance<GamePlayCenter>.GetInstance().IsRewardLevel)
        {
            SingletonInstance<FakeServer.S_TaskCtrl>.GetInstance().OutMarble(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.SelfOutMarble);
            SingletonInstance<FakeServer.S_TaskCtrl>.GetInstance().KillMarble(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.SelfKillMarble);
            SingletonInstance<FakeServer.S_TaskCtrl>.GetInstance().GetHoleRewardUnit(SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.GetHoleRewardUnit.Count);
            if(isWin)
            {
                SingletonInstance<FakeServer.S_TaskCtrl>.GetInstance().WinLevel();
            }
        }
    }

    public void PVECheatGameOver(bool isWin)
    {
        C2SGameOverPVE msg = new C2SGameOverPVE();
        msg.isWin = isWin;
        msg.overType = GameOverType.Normal;
        // The extra flag is read from GamePlayCenter, so the forced result applies to whatever
        // level is currently being played.
        msg.isExtra = SingletonInstance<GamePlayCenter>.GetInstance().IsExtra;
        WantGameOverPVE(msg);
    }

    public void PVELevelContinue()
    {
        S2CPushContinueLevel msg = new S2CPushContinueLevel();
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushContinueLevel(msg);
    }
    
    public void ReplayRewardLevel()
    {
            S2CPushReplayRewardLevel msg = new S2CPushReplayRewardLevel();
            SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_PushReplayRewardLevel(msg);
    }

    /// <summary>
    /// The caller's list is sent as it is; it is not copied into the message.
    /// </summary>
    public void ReliveLevel(List<int> marbles)
    {
        S2CAnsReliveLevel msg = new S2CAnsReliveLevel();
        msg.marbles = marbles;
        SingletonInstance<FakeServer.ServerMsgHandler>.GetInstance().SendMsg_AnsReliveLevel(msg);
    }

}
