/*
 * Updates the rank of a play type from its highest passed level index, and pushes all rank data to
 * the client only when S_RankModel accepts the new value.
 */
namespace FakeServer
{
    /// <summary>
    /// 排行榜控制器
    /// </summary>
    public class S_RankCtrl : SingletonInstance<S_RankCtrl>
    {
        /// <summary>
        /// 当确定关卡胜利时，检测是否刷新排行榜
        /// </summary>
        public void CheckUpdateRank(GamePlayType playType)
        {
            int newRank = S_LittleGameModel.GetInstance().GetPlayTypeDetail(playType).maxPassLevelIndex;
            if (!S_RankModel.GetInstance().CanUpdateRank(playType, newRank))
            {
                return;
            }
            S_RankModel.GetInstance().UpdateRank(playType, newRank);
            UpdateData();
        }

        private void UpdateData()
        {
            var msg = new S2CUpdateRank();
            msg.data = S_RankModel.GetInstance().GetData();
            ServerMsgHandler.GetInstance().SendMsg_UpdateRank(msg);
        }
    }
}
