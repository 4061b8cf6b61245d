/*
 * Handles the marble and glove collection. Each Send_ method checks the request against BooksModel
 * and only then messages the server, and the matching Get_ method applies the server's answer to
 * BooksModel and fires the related event. Ad upgrades go through AdCtrl.WatchAd with the marble id
 * as a parameter instead of a direct message. The class also builds glove bonus text and the
 * sorted marble lists for the selection and bag screens.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using FakeClient;
using SuperConfig;

public class BooksCtrl : SingletonInstance<BooksCtrl>
{
    /// <summary>
    /// These events fire after the model has been updated, each with the affected id.
    /// </summary>
    public Action<int> onGet_UnlockMarble;
    public Action<int> onGet_UpgradeMarble;
    public Action<int> onUnlockGlove;
    public Action<int> onUseGlove;

    public void Send_UnlockMarble(int id)
    {
        // CanUnlockMarble must return a positive value; a result of 0 or less sends nothing.
        if (BooksModel.GetInstance().CanUnlockMarble(id) > 0)
        {
            C2SUnlockMarble msg = new C2SUnlockMarble();
            msg.marbleId = id;
            ClientMsgHandler.GetInstance().SendMsg_UnlockMarble(msg);
        }
    }
    /// <summary>
    /// Called with the server's confirmation, and the model is updated before listeners run.
    /// </summary>
    public void Get_UnlockMarble(int id)
    {
        BooksModel.GetInstance().UnlockMarble(id);
        if(onGet_UnlockMarble != null)
        {
            onGet_UnlockMarble(id);
        }
    }

    public void Send_UpgradeMarble(int id)
    {
        if (BooksModel.GetInstance().CanUpgradeMarble(id) > 0)
        {
            C2SUpgradeMarble msg = new C2SUpgradeMarble();
            msg.marbleId = id;
            ClientMsgHandler.GetInstance().SendMsg_UpgradeMarble(msg);
        }
    }
    public void Get_UpgradeMarble(int id)
    {
        BooksModel.GetInstance().UpgradeMarble(id, 1);
        if (onGet_UpgradeMarble != null)
        {
            onGet_UpgradeMarble(id);
        }
    }

    public void Send_AdUpgradeMarble(int id)
    {
        var para = new C2SWatchAd.C2SWatchAd_Para();
        para.intParas.Add(id);
        // The id travels in intParas so the server receives it with the ad request.
        AdCtrl.GetInstance().WatchAd(WatchAdType.Marble_AdUpgrade, para);
    }
    public void Get_AdUpgradeMarble(int id)
    {
        // Raises the level by the configured ad upgrade amount rather than by 1, but fires the
        // same event as a normal upgrade.
        BooksModel.GetInstance().UpgradeMarble(id, AppCenter.GetInstance().config.adUpgradeLevel);
        if (onGet_UpgradeMarble != null)
        {
            onGet_UpgradeMarble(id);
        }
    }

    public void Send_FindGlove(int id)
    {
        // A glove is reported as found only once, and never after it has been unlocked.
        if (!BooksModel.GetInstance().IsFindGlove(id) && !BooksModel.GetInstance().IsUnlockGlove(id))
        {
            C2SFindGlove msg = new C2SFindGlove();
            msg.gloveId = id;
            ClientMsgHandler.GetInstance().SendMsg_FindGlove(msg);
        }
    }
    /// <summary>
    /// No event is fired for a found glove.
    /// </summary>
    public void Get_FindGlove(int id)
    {
        BooksModel.GetInstance().FindGlove(id);
    }

    public void Send_UnlockGlove(int id)
    {
        if (BooksModel.GetInstance().CanUnlockGlove(id))
        {
            C2SUnlockGlove msg = new C2SUnlockGlove();
            msg.gloveId = id;
            ClientMsgHandler.GetInstance().SendMsg_UnlockGlove(msg);
        }
    }
    public void Get_UnlockGlove(int id)
    {
        BooksModel.GetInstance().UnlockGlove(id);
        if(onUnlockGlove != null)
        {
            onUnlockGlove(id);
        }
    }

    public void Send_UseGlove(int id)
    {
        // currSetUseGlove may be null. Choosing the glove already in use sends nothing.
        if (BooksModel.GetInstance().IsUnlockGlove(id) && (BooksModel.GetInstance().currSetUseGlove == null || BooksModel.GetInstance().currSetUseGlove.id != id))
        {
            C2SSetUseGlove msg = new C2SSetUseGlove();
            msg.gloveId = id;
            ClientMsgHandler.GetInstance().SendMsg_SetUseGlove(msg);
        }
    }
    public void Get_UseGlove(int id)
    {
        BooksModel.GetInstance().SetUseGlove(id);
        if(onUseGlove != null)
        {
            onUseGlove(id);
        }
    }

    public List<string> GetGloveBuffText(int gloveId)
    {
        List<string> ret = new List<string>();
        var cfg = ConfigDataBase<CFG_Hand>.Get(gloveId);
        // Zero bonuses produce no line. Positive values get an explicit plus, so 5 shows as +5,
        // while -2 keeps its own minus sign.
        if (cfg.fireSpeedAdd != 0)
        {
            string str = "最大发射速度" + (cfg.fireSpeedAdd > 0 ? "+" : "") + cfg.fireSpeedAdd;
            ret.Add(str);
        }
        if (cfg.sightLineAddition != 0)
        {
            string str = "延长线" + (cfg.sightLineAddition > 0 ? "+" : "") + cfg.sightLineAddition;
            ret.Add(str);
        }
        return ret;
    }

    /// <summary>
    /// 选择界面专用 获取排序后的玻璃球列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetSortMarbles_Select()
    {
        // Returns the unlocked marbles ordered by descending sort_basis.
        List<int> ret = BooksModel.GetInstance().GetUnlockMarble();
        SortBySortIndex(ret, 0, ret.Count - 1);
        return ret;
    }

    /// <summary>
    /// 背包界面专用 获取排序后的玻璃球列表
    /// </summary>
    /// <returns></returns>
    public List<int> GetSortMarbles_Bag()
    {
        // Splits every configured marble by unlock state. The result lists unlocked marbles by
        // descending sort_basis, followed by locked ones by ascending sort_basis.
        List<int> unlock = new List<int>();
        List<int> lock_ = new List<int>();
        for (int i = 0; i < ConfigDataBase<CFG_Marble>.All.Count; i++)
        {
            if (BooksModel.GetInstance().IsUnlockMarble(ConfigDataBase<CFG_Marble>.All[i].id))
            {
                unlock.Add(ConfigDataBase<CFG_Marble>.All[i].id);
            }
            else
            {
                lock_.Add(ConfigDataBase<CFG_Marble>.All[i].id);
            }
        }

        SortBySortIndex(unlock, 0, unlock.Count - 1);
        SortBySortIndex_Reverse(lock_, 0, lock_.Count - 1);

        unlock.AddRange(lock_);
        return unlock;
    }

    /// <summary>
    /// Sorts list[originStart..originEnd] in place by descending sort_basis. The value at start
    /// acts as the pivot. While dirFlag is true, end steps down; when a larger value is found at
    /// the other index, the pair is swapped, the pivot moves there and the scanning side flips.
    /// When start meets end the pivot is in its final place and both sides recurse. Example:
    /// sort_basis [1, 3] swaps at once, giving [3, 1].
    /// </summary>
    private void SortBySortIndex(List<int> list, int originStart, int originEnd)
    {
        if (originStart < originEnd)
        {
            int start = originStart, end = originEnd;
            int midValue;
            int marbleIndex_1 = 0, marbleIndex_2 = 0;
            bool dirFlag = true;
            while (start < end)
            {
                // An exception while reading the config is logged and the scan still steps
                // forward, so the loop still ends.
                try
                {
                    marbleIndex_1 = ConfigDataBase<CFG_Marble>.Get(list[start]).sort_basis;
                    marbleIndex_2 = ConfigDataBase<CFG_Marble>.Get(list[end]).sort_basis;
                    if (marbleIndex_1 < marbleIndex_2)
                    {
                        midValue = list[start];
                        list[start] = list[end];
                        list[end] = midValue;
                        dirFlag = !dirFlag;
                    }
                }
                catch (Exception e)
                {
                    CustomDebug.LogError(e.Message);
                }
                if (dirFlag)
                {
                    end--;
                }
                else
                {
                    start++;
                }
            }
            // start equals end here, which is where the pivot came to rest, so both halves leave
            // it out.
            SortBySortIndex(list, originStart, end - 1);
            SortBySortIndex(list, start + 1, originEnd);
        }
    }

    /// <summary>
    /// Uses the same scheme with the comparison reversed, giving ascending sort_basis, so [3, 1]
    /// becomes [1, 3].
    /// </summary>
    private void SortBySortIndex_Reverse(List<int> list, int originStart, int originEnd)
    {
        if (originStart < originEnd)
        {
            int start = originStart, end = originEnd;
            int midValue;
            int marbleIndex_1 = 0, marbleIndex_2 = 0;
            bool dirFlag = true;
            while (start < end)
            {
                try
                {
                    marbleIndex_1 = ConfigDataBase<CFG_Marble>.Get(list[start]).sort_basis;
                    marbleIndex_2 = ConfigDataBase<CFG_Marble>.Get(list[end]).sort_basis;
                    if (marbleIndex_1 > marbleIndex_2)
                    {
                        midValue = list[start];
                        list[start] = list[end];
                        list[end] = midValue;
                        dirFlag = !dirFlag;
                    }
                }
                catch (Exception e)
                {
                    CustomDebug.LogError(e.Message);
                }
                if (dirFlag)
                {
                    end--;
                }
                else
                {
                    start++;
                }
            }
            SortBySortIndex_Reverse(list, originStart, end - 1);
            SortBySortIndex_Reverse(list, start + 1, originEnd);
        }
    }
}
