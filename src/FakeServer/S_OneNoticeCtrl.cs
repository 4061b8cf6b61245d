/*
 * Records one-time notices (zone unlocks, new gloves, new marble quality) in S_OneNoticeModel, and
 * after each change pushes the full notice data to the client.
 */
namespace FakeServer
{
    public class S_OneNoticeCtrl : SingletonInstance<S_OneNoticeCtrl>
    {
        public void NoticeZoneUnlcok(int zoneId)
        {
            S_OneNoticeModel.GetInstance().AddToZoneUnlock(zoneId);
            UpdateData();
        }
        public void NoticeNewGlove(int gloveId)
        {
            S_OneNoticeModel.GetInstance().AddToNewGloveNotice(gloveId);
            UpdateData();
        }
        public void NoticeNewMarbleQuality(int quality)
        {
            S_OneNoticeModel.GetInstance().SetNewMarbleQualityNotice(quality);
            UpdateData();
        }

        /// <summary>
        /// Sends the whole current snapshot, not just the item that was added.
        /// </summary>
        public void UpdateData()
        {
            var msg = new S2CUpdateOneNotice();
            msg.data = S_OneNoticeModel.GetInstance().GetData();
            ServerMsgHandler.GetInstance().SendMsg_UpdateOneNotice(msg);
        }
    }
}
