/*
 * Handles team selection before a level and the random revive request. Marble placement goes
 * through PrepareGameModel, whose slot array uses 0 for an empty slot. After a marble is added or
 * removed, onMarbleSelected fires with that marble's id. Reviving sends the current team. The
 * reply sets the player's marbles, makes player 0 first and resumes the level before
 * onGetReliveLevel fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrepareGameCtrl : SingletonInstance<PrepareGameCtrl> {
    public Action<int> onMarbleSelected;
    public Action onGetReliveLevel;

    public void SelectZone(int id) {
        if (SingletonInstance<PrepareGameModel>.GetInstance().CurrZoneId != id) {
            SingletonInstance<PrepareGameModel>.GetInstance().SetCurrZoneId(id);
        }
    }

    /// <summary>
    /// Must run before any selection, because it allocates the slot array that the other calls
    /// read.
    /// </summary>
    public void Init(int posCount) {
        SingletonInstance<PrepareGameModel>.GetInstance().InitData(posCount);
    }

    /// <summary>
    /// Fills the lowest empty slot. When every slot is taken, nothing changes and no event fires.
    /// </summary>
    public void SelectMarbleToPos(int marbleId) {
        int index = SingletonInstance<PrepareGameModel>.GetInstance().GetFirstEmptyPos();
        if (index == -1)
            return;
        SingletonInstance<PrepareGameModel>.GetInstance().SetPos(marbleId, index);
        if (onMarbleSelected != null)
            onMarbleSelected(marbleId);
    }

    public void DeselectPos(int pos) {
        int id = SingletonInstance<PrepareGameModel>.GetInstance().GetMarbleIdByPos(pos);
        if (id == 0)
            return;

        SingletonInstance<PrepareGameModel>.GetInstance().SetPos(0, pos);
        if (onMarbleSelected != null)
            onMarbleSelected(id);
    }

    //-------随机复活-------------

    public void SendReliveLevel() {
        // Nothing is sent while the team is empty.
        if (!SingletonInstance<PrepareGameModel>.GetInstance().ReadyToReliveLevel)
            return;
        C2SReliveLevel msg = new C2SReliveLevel();
        msg.marbles.AddRange(SingletonInstance<PrepareGameModel>.GetInstance().GetTeamMarble());
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_ReliveMarble(msg);
    }

    public void GetReliveLevel(S2CAnsReliveLevel msg) {
        SingletonInstance<GamePlayCenter>.GetInstance().SetSelfPlayerMarble(msg.marbles.ToArray());
        SingletonInstance<GamePlayCenter>.GetInstance().SetFirstPlayer(0);
        PVEPlayCtrl.GetInstance().ContinueLevelPlay();

        if (onGetReliveLevel != null)
            onGetReliveLevel();
    }
}
