/*
 * Creates the server-side singletons and answers a login request locally. InitServer forces each
 * listed singleton into existence so its OnInstance hook runs, which for the models loads their
 * archives. WantLogin pushes the player data and then replies with a login answer, with no check
 * in between.
 */
namespace FakeServer
{
    public class FakeServerCenter : SingletonInstance<FakeServerCenter>
    {
        //初始化服务端
        public void InitServer()
        {
            // The returned instances are discarded; each call matters only because the first
            // GetInstance creates the singleton, and the listed order is the creation order.
            SingletonInstance<S_CurrencyModel>.GetInstance();
            SingletonInstance<S_LevelModel>.GetInstance();
            SingletonInstance<S_WorldIdModel>.GetInstance();
            SingletonInstance<S_NPCHawkerModel>.GetInstance();
            SingletonInstance<S_BooksModel>.GetInstance();
            SingletonInstance<S_GuideModel>.GetInstance();
            SingletonInstance<S_PlayerMonitorModel>.GetInstance();
            SingletonInstance<S_PlayerMonitorCtrl>.GetInstance();
            SingletonInstance<S_StoryModel>.GetInstance();
            SingletonInstance<S_GamePlayModel>.GetInstance();
            SingletonInstance<S_RewardLevelCtrl>.GetInstance();
            SingletonInstance<S_EnergyRecoveryCtrl>.GetInstance();
            SingletonInstance<S_RankModel>.GetInstance();
            SingletonInstance<S_NPCHawkerCtrl>.GetInstance();
            SingletonInstance<S_NPCGiftGirlCtrl>.GetInstance();
            SingletonInstance<S_ExtraLevelCtrl>.GetInstance();
        }

        //1.1玩家登录
        public void WantLogin()
        {
            // In call order, the player data is sent before the login answer.
            SingletonInstance<S_PlayerDataCtrl>.GetInstance().PushPlayerData();
            LoginSuccess();
        }

        //1.2 //假设登录成功
        public void LoginSuccess()
        {
            S2CAnsLogin msg = new S2CAnsLogin();
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_AnsLogin(msg);
        }
    }
}
