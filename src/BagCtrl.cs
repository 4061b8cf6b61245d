/*
 * Changes marble counts in the bag, then asks the red-point controller to recheck its marble
 * notices.
 */
using System.Collections.Generic;
using UnityEngine;

public class BagCtrl : SingletonInstance<BagCtrl>
{
    /// <summary>
    /// 获取玻璃球
    /// </summary>
    /// <param name="marbles"></param>
    public  void GetMarbles(List<int> marbles)
    {
        BagModel.GetInstance().AddMarbles(marbles);
        RedPointCtrl.GetInstance().CheckNoticeMarble(marbles);
    }
    /// <summary>
    /// 使用玻璃球
    /// </summary>
    /// <param name="marbleId"></param>
    /// <param name="count"></param>
    public void UseMarbles(int marbleId, int count)
    {
        BagModel.GetInstance().RemoveMarbles(marbleId, count);
        // Unlike after gaining marbles, no marble list is passed after spending them.
        RedPointCtrl.GetInstance().CheckNoticeMarble(null);
    }
}
