/*
 * Edits the replacement marble slots in ReSelectMarbleModel. After each change it raises onSetPos
 * with the slot's new value and its position. Fixed positions are never touched, and removing a
 * marble writes -1, the model's empty mark.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReSelectMarbleCtrl : SingletonInstance<ReSelectMarbleCtrl> {
    public event Action<int, int> onSetPos;

    public void Init(List<int> originMarble, List<int> fixedPos) {
        SingletonInstance<ReSelectMarbleModel>.GetInstance().InitData(originMarble, fixedPos);
    }

    //--------------------
    public void AddNewMarble(int marbleId) {
        // Takes the first slot that is neither fixed nor filled. When no such slot is left, the
        // marble is dropped and no event fires.
        int pos = SingletonInstance<ReSelectMarbleModel>.GetInstance().GetEmptyPos();
        if (pos != -1)
            SetNewMarble(pos, marbleId);
    }

    private void SetNewMarble(int pos, int marbleId) {
        if (SingletonInstance<ReSelectMarbleModel>.GetInstance().IsFixedPos(pos))
            return;
        SingletonInstance<ReSelectMarbleModel>.GetInstance().SetNewMarble(pos, marbleId);
        // The event reads the value back from the model rather than using the argument.
        if (onSetPos != null)
            onSetPos(SingletonInstance<ReSelectMarbleModel>.GetInstance().NewMarble[pos], pos);
    }

    public void RemoveNewMarble(int pos) {
        if (SingletonInstance<ReSelectMarbleModel>.GetInstance().IsFixedPos(pos))
            return;
        SingletonInstance<ReSelectMarbleModel>.GetInstance().SetNewMarble(pos, -1);
        if (onSetPos != null)
            onSetPos(SingletonInstance<ReSelectMarbleModel>.GetInstance().NewMarble[pos], pos);
    }
}
