/*
 * Decides which red-dot notices show for chapters, modules, marbles and tasks, stores the results
 * in RedPointModel and fires a change event for each kind. At instancing it flags the fruit game
 * when it has never been played and the gift girl when a gift can be taken. It also flags marbles
 * that can be unlocked or upgraded, and counts finished tasks. Marbles the player has looked at
 * move to an already-noticed list. Later checks skip those marbles until a check names them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RedPointCtrl : SingletonInstance<RedPointCtrl> {
    public Action onNoticeModuleChange;
    public Action onNoticeMarbleChange;
    public Action onNoticeTaskChange;

    public override void OnInstance() {
        base.OnInstance();
        InitNoticeModule();
        InitNoticeMarble();
        CheckNoticeTask();
    }

    /// <summary>
    /// The chapter values are stored as given, and NoticeNewChapter and NoticeNewExtraChapter set
    /// them back to 0.
    /// </summary>
    public void UnolockNewChapter(int value) {
        SingletonInstance<RedPointModel>.GetInstance().SetNewChapter(value);
    }

    public void NoticeNewChapter() {
        SingletonInstance<RedPointModel>.GetInstance().SetNewChapter(0);
    }

    public void UnolockNewExtraChapter(int value) {
        SingletonInstance<RedPointModel>.GetInstance().SetNewExtraChapter(value);
    }

    public void NoticeNewExtraChapter() {
        SingletonInstance<RedPointModel>.GetInstance().SetNewExtraChapter(0);
    }

    //------------------------
    private void InitNoticeModule() {
        if (SingletonInstance<NPCHawkerModel>.GetInstance().PlayFruitGameTimes == 0)
            AddNoticeModule(RedPointModel.Module.FruitGame);

        if (SingletonInstance<NPCGiftGirlModel>.GetInstance().CanGetGift)
            AddNoticeModule(RedPointModel.Module.GiftGirl);
    }

    public void AddNoticeModule(RedPointModel.Module m) {
        SingletonInstance<RedPointModel>.GetInstance().AddNoticeModule(m);

        if (onNoticeModuleChange != null)
            onNoticeModuleChange();
    }

    public void NoticeModule(RedPointModel.Module m) {
        SingletonInstance<RedPointModel>.GetInstance().RemoveNoticeModule(m);

        if (onNoticeModuleChange != null)
            onNoticeModuleChange();
    }

    //---------
    private void InitNoticeMarble() {
        // Unlike CheckNoticeMarble, this does not clear NeedNoticeMarble or skip already-noticed
        // ids, and it raises no event.
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Marble>.All.Count; i++) {
            // A marble is flagged when CanUnlockMarble returns 1, or otherwise when
            // CanUpgradeMarble returns 1. Either way it is added only once per pass.
            if (SingletonInstance<BooksModel>.GetInstance().CanUnlockMarble(SuperConfig.ConfigDataBase<CFG_Marble>.All[i].id) == 1)
                SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Add(SuperConfig.ConfigDataBase<CFG_Marble>.All[i].id);
            else if (SingletonInstance<BooksModel>.GetInstance().CanUpgradeMarble(SuperConfig.ConfigDataBase<CFG_Marble>.All[i].id) == 1)
                SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Add(SuperConfig.ConfigDataBase<CFG_Marble>.All[i].id);

        }
    }


    public void CheckNoticeMarble(List<int> newMarbles = null) {
        // Ids passed in are taken off the already-noticed list so they can be flagged again. With
        // no argument, only the rebuild runs.
        if (newMarbles != null) {
            for (int i = 0; i < newMarbles.Count; i++) {
                if (SingletonInstance<RedPointModel>.GetInstance().AlreadyNoticeMarble.Contains(newMarbles[i]))
                    SingletonInstance<RedPointModel>.GetInstance().AlreadyNoticeMarble.Remove(newMarbles[i]);
            }
        }
        
        // The list is rebuilt from scratch, so marbles that no longer qualify drop out.
        SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Clear();
        int marbleId = 0;
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_Marble>.All.Count; i++) {
            marbleId = SuperConfig.ConfigDataBase<CFG_Marble>.All[i].id;
            if (SingletonInstance<RedPointModel>.GetInstance().AlreadyNoticeMarble.Contains(marbleId))
                continue;

            if (SingletonInstance<BooksModel>.GetInstance().CanUnlockMarble(marbleId) == 1)
                SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Add(marbleId);
            else if (SingletonInstance<BooksModel>.GetInstance().CanUpgradeMarble(marbleId) == 1)
                SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Add(marbleId);
        }

        if (onNoticeMarbleChange != null)
            onNoticeMarbleChange();
    }

    /// <summary>
    /// Moves the marble from the needed list to the already-noticed list. Both steps check first,
    /// so neither list gains a duplicate.
    /// </summary>
    public void NoticeMarble(int marbleId) {
        if (SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Contains(marbleId))
            SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Remove(marbleId);

        if (!SingletonInstance<RedPointModel>.GetInstance().AlreadyNoticeMarble.Contains(marbleId))
            SingletonInstance<RedPointModel>.GetInstance().AlreadyNoticeMarble.Add(marbleId);

        if (onNoticeMarbleChange != null)
            onNoticeMarbleChange();
    }

    //--------
    public void CheckNoticeTask() {
        // Counts up to 2, one each for the constant and main task. The total is set outright
        // rather than added, so repeated checks do not pile up.
        int count = 0;
        if (SingletonInstance<TaskModel>.GetInstance().IsConstTaskDone)
            count++;
        if (SingletonInstance<TaskModel>.GetInstance().IsMainTaskDone)
            count++;

        SingletonInstance<RedPointModel>.GetInstance().ChangeNoticeTaskCount(count, true);
        if (onNoticeTaskChange != null)
            onNoticeTaskChange();
    }

}
