/// <summary>
/// Decides whether one-time notices for zone unlocks, new gloves and new marble quality still need
/// showing, and sends the matching request through the client message handler. Each check reads the
/// notice record held by OneNoticeModel. Ids already in its lists, or a quality at or below the
/// stored value, count as shown. Server replies reach GetUpdateData, which replaces that record, so
/// the checks only change once the reply has arrived.
/// </summary>
public class OneNoticeCtrl : SingletonInstance<OneNoticeCtrl> {
    public bool GetNeedNoticeZoneUnlock(int zoneId) {
        return SingletonInstance<LevelModel>.GetInstance().IsZoneUnlock(zoneId) && !SingletonInstance<OneNoticeModel>.GetInstance().OneNotice.unlockZoneNoticeId.Contains(zoneId);
    }

    public void SendShowNotice_ZoneUnlock(int zoneId) {
        C2SOneNoticeZoneUnlock msg = new C2SOneNoticeZoneUnlock();
        msg.zoneId = zoneId;
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_OneNoticeZoneUnlock(msg);
    }

    public bool GetNeedNoticeNewGlove(int gloveId) {
        return !SingletonInstance<OneNoticeModel>.GetInstance().OneNotice.newGloveNoticeId.Contains(gloveId);
    }

    public void SendShowNotice_Glove(int gloveId) {
        // Skips ids missing from CFG_Hand and ids already noticed, so no second request goes out
        // while the record is current.
        if (!SuperConfig.ConfigDataBase<CFG_Hand>.Contains(gloveId) || SingletonInstance<OneNoticeModel>.GetInstance().OneNotice.newGloveNoticeId.Contains(gloveId))
            return;

        C2SOneNoticeNewGlove msg = new C2SOneNoticeNewGlove();
        msg.gloveId = gloveId;
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_OneNoticeNewGlove(msg);
    }

    //---------------------------
    public bool NeedNoticeNewMarbleQuality(int quality) {
        // Quality works as a high-water mark: with a stored 2, qualities 3 and up need notice,
        // while 1 and 2 do not.
        return SingletonInstance<OneNoticeModel>.GetInstance().OneNotice.newMarbleQualityNotice < quality;
    }

    public void Send_NoticeNewMarbleQuality(int quality) {
        if (!NeedNoticeNewMarbleQuality(quality))
            return;

        C2SOneNoticeNewMarbleQuality msg = new C2SOneNoticeNewMarbleQuality();
        msg.quality = quality;
        SingletonInstance<FakeClient.ClientMsgHandler>.GetInstance().SendMsg_OneNoticeNewMarbleQuality(msg);
    }

    public void GetUpdateData(S2CUpdateOneNotice msg) {
        SingletonInstance<OneNoticeModel>.GetInstance().UpdateData(msg.data);
    }
}
