/*
 * Starts the app in two phases. OnFirstApp sets up input, configuration, the SDKs, the start-time
 * mark and the local server. InitApp then sends the login request, and LoginSuccess creates the
 * gameplay singletons and enters the main menu.
 */
using UnityEngine;
using FakeClient;
using static SuperConfig.ConfigManager;

public class AppInitCtrl : SingletonInstance<AppInitCtrl>
{
    public void OnFirstApp()
    {
        Input.multiTouchEnabled = false;

        LoadByPath("Config/path");

        OneThinkMgr.GetInstance().InitSDK();
        OhayooMgr.GetInstance().InitSDK();
        OhayooMgr.GetInstance().AddToUpdateCheck();
        TalkingDataMgr.GetInstance().InitSDK();

        AppTimeCtrl.GetInstance().UpdateAppTimeMark();

        FakeServer.FakeServerCenter.GetInstance().InitServer();
    }

    public void InitApp()
    {
        SendLogin();
    }

    private void SendLogin()
    {
        C2SLogin login = new C2SLogin();

        ClientMsgHandler.GetInstance().SendMsg_Login(login);
    }

    public void LoginSuccess()
    {
        // These GetInstance calls throw away their results; they exist only to create each
        // singleton before the main menu opens.
        PlayerInputMgr.GetInstance();
        NPCHawkerCtrl.GetInstance();
        RedPointCtrl.GetInstance();
        PeripheralCenter.GetInstance();
        RewardLevelCtrl.GetInstance();
        EnergyRecoveryCtrl.GetInstance();
        RankModel.GetInstance();
        ToMainMenu();
    }
    private void ToMainMenu()
    {
        ApplicationStatusManager.EnterStatus<MainMenuStatus>(true);
        TalkingDataMgr.GetInstance().Login();
        TalkingDataMgr.GetInstance().AddLoginCheck();
    }

}
