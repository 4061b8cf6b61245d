using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: from the first scene to the main menu through the host's scene table.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void FirstSceneReachesMainMenuLoggedIn()
    {
        string folder = GameWorld.Fresh();
        GameWorld.StartToMainMenu();

        Assert.Equal("MainMenuStatus", ApplicationStatusManager.s_currentAppStatusName);
        Assert.Contains("txtInfo: v" + Application.version, Commands.Screen());
        Assert.True(File.Exists(Path.Combine(folder, "LocalFile/PlayerData/ExternalVersion004/Currency")));
    }

    /// <summary>
    /// A second start on the same save folder loads the player (coin changed on the server by the
    /// cheat code) instead of making a new one; btnStart shows it, the first chapter's map with its
    /// first level, and guide 101 on that level's button.
    /// </summary>
    [Fact]
    public void SecondStartLoadsSavedPlayerOntoTheMap()
    {
        string folder = GameWorld.Fresh();
        GameWorld.StartToMainMenu();
        int coin = AppCenter.GetInstance().config.coinDefault + 50;
        AppCenter.GetInstance().debugMod = true;
        Assert.True(CheatMgr.GetInstance().DoCheat("#SGHDADDCOIN_50"));

        GameWorld.Fresh(folder);
        GameWorld.StartToMainMenu();
        Commands.Click("btnStart");
        GameWorld.RunUntil(() => UIManager.GetUI<GuideWindow>() != null, 2);

        string screen = Commands.Screen();
        Assert.Contains("txtCoinCount: " + coin, screen);
        Assert.Contains("txtChapterIndex: 第1章", screen);
        Assert.Contains("level1/txtName: 热身赛", screen);
        Assert.Contains("txtContent_speak: 点击这里，开始挑战", screen);
        Assert.Contains("tranTar/btnThis", screen);
    }
}
