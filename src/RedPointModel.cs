/*
 * Stores the red-dot state that RedPointCtrl computes: chapter values, flagged modules, marble id
 * lists and a task count. OnInstance creates the three lists, so they exist before any controller
 * call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RedPointModel : SingletonInstance<RedPointModel> {
    public override void OnInstance() {
        base.OnInstance();
        NoticeModule = new List<Module>();
        NeedNoticeMarble = new List<int>();
        AlreadyNoticeMarble = new List<int>();
    }
    //-------
    public int NewChapter {
        get;
        private set;
    }

    public void SetNewChapter(int value) {
        NewChapter = value;
    }

    public int NewExtraChapter {
        get;
        private set;
    }

    public void SetNewExtraChapter(int value) {
        NewExtraChapter = value;
    }

    //-----
    public List<Module> NoticeModule {
        get;
        private set;
    }

    /// <summary>
    /// Adding and removing both check first, so each module appears at most once.
    /// </summary>
    public void AddNoticeModule(Module m) {
        if (!NoticeModule.Contains(m))
            NoticeModule.Add(m);
    }

    public void RemoveNoticeModule(Module m) {
        if (NoticeModule.Contains(m))
            NoticeModule.Remove(m);
    }

    //---------
    public enum Module {
        FruitGame,
        GiftGirl,
        Task,
    }

    //---------
    public List<int> NeedNoticeMarble {
        get;
        private set;
    }

    public List<int> AlreadyNoticeMarble {
        get;
        private set;
    }

    //---
    public int NoticeTaskCount {
        get;
        private set;
    }

    /// <summary>
    /// With isSet, the value replaces the count; otherwise it is added. For example, setting 1 and
    /// then adding -3 gives -2, which is raised to 0.
    /// </summary>
    public void ChangeNoticeTaskCount(int value, bool isSet) {
        if (isSet)
            NoticeTaskCount = value;
        else
            NoticeTaskCount += value;

        if (NoticeTaskCount < 0)
            NoticeTaskCount = 0;
    }

}
