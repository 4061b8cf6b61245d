/*
 * Applies extra-level updates and raises the new-chapter red point when an update adds zones.
 */
using UnityEngine;

public class ExtraLevelCtrl : SingletonInstance<ExtraLevelCtrl>
{
    #region Public func

    public void UpdateData(S2CUpdateExtraLevel msg)
    {
        // 有可能会存在跨区域解锁的情况，
        // 需要在更新数据前检查
        if(msg.data.zoneData.Count > SingletonInstance<ExtraLevelModel>.GetInstance().ExtraLevel.zoneData.Count
            && SingletonInstance<ExtraLevelModel>.GetInstance().ExtraLevel.zoneData.Count > 0)
        {
            // 解锁新的关卡章节
            SingletonInstance<RedPointCtrl>.GetInstance().UnolockNewExtraChapter(msg.data.zoneData[msg.data.zoneData.Count - 1].zoneId);
        }

        SingletonInstance<ExtraLevelModel>.GetInstance().SetData(msg.data);
    }

    #endregion
}
