/*
 * Keeps the original marbles, a parallel array of replacement marbles, and the list of positions
 * that may not change. InitData copies the originals, replaces the fixed list and sets every
 * replacement slot to -1, meaning empty. It must run before the slot queries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReSelectMarbleModel : SingletonInstance<ReSelectMarbleModel> {
    public List<int> fixedPos = new List<int>();

    public int[] OriginMarble {
        get;
        private set;
    }

    public int[] NewMarble {
        get;
        private set;
    }

    //----------------------
    public bool IsFixedPos(int pos) {
        return fixedPos.Contains(pos);
    }

    public bool IsMarbleInPos(int pos) {
        return NewMarble[pos] != -1;
    }

    /// <summary>
    /// Fixed positions never count as empty: with fixed {0} and slots [-1, 7, -1], this returns 2.
    /// </summary>
    public int GetEmptyPos() {
        int pos = -1;

        for (int i = 0; i < NewMarble.Length; i++) {
            if (!IsFixedPos(i) && NewMarble[i] == -1) {
                pos = i;
                break;
            }
        }

        return pos;
    }

    //----
    public void InitData(List<int> originMarble, List<int> fixedPos) {
        OriginMarble = new int[originMarble.Count];
        for (int i = 0; i < originMarble.Count; i++) {
            OriginMarble[i] = originMarble[i];
        }
        this.fixedPos.Clear();
        this.fixedPos.AddRange(fixedPos);
        NewMarble = new int[OriginMarble.Length];

        for (int i = 0; i < originMarble.Count; i++) {
            NewMarble[i] = -1;
        }
    }

    public void SetNewMarble(int pos, int marbleId) {
        NewMarble[pos] = marbleId;
    }
}
