using FakeServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Playing a main-line level: the team, the energy, shots through the 2D physics
/// against the NPC's own AI, the result the server records, the settlement reward, quitting.
/// </summary>
public class PlayLevelTests : GameTest
{
    const int Zone = 101;
    const int FirstLevel = 10100;

    /// <summary>
    /// The program started (on a new save folder, or again on the given one), the world map
    /// opened and the first level's button pressed (under guide 101's highlight on a new save).
    /// </summary>
    static void OpenFirstLevel(string folder = null)
    {
        GameWorld.Fresh(folder);
        GameWorld.StartToMainMenu();
        Commands.Click("btnStart");
        EngineLoop.Run(2);
        if (Commands.Click("tranTar/btnThis") != "")
        {
            Assert.Equal("", Commands.Click("level1/btnThis"));
        }
        GameWorld.RunUntil(() => UIManager.GetUI<PrepareGameWindow>() != null, 2);
        EngineLoop.Run(1);
    }

    /// <summary>
    /// Fills the team with the first bag marble, starts, and waits until the player may shoot.
    /// </summary>
    static void StartLevel()
    {
        Commands.Click("btnMarble_1");
        Commands.Click("btnStartGame");
        GameWorld.RunUntil(() => UIManager.GetUI<PVPGamePlayWindow>() != null && Stage == GamePlayStage.SelfCtrl, 30);
        EngineLoop.Run(PVEPlayCtrl.GetInstance().BeforeCtrlWaitTime + 0.2f);
    }

    static Vector3 ScreenOf(PlayComponent_PlayerInfo player)
    {
        GameUnitInfo marble = PVEPlayModel.GetInstance().componentLevelUnit.GetFromGameUnitInfoDic(player.TotalMarbles[0].uniqueId);
        return Camera.main.WorldToScreenPoint(marble.componentTransform.CurrPos);
    }

    /// <summary>
    /// A tap on the player's marble selects it; a drag pulls it back by pull (screen pixels) and
    /// lets go: the shot goes the other way.
    /// </summary>
    static void Shoot(Vector3 pull)
    {
        Vector3 at = ScreenOf(PVEPlayModel.GetInstance().SelfPlayer);
        Commands.Drag(at, at);
        Commands.Drag(at, at + pull);
    }

    static GamePlayStage Stage
    {
        get { return PVEPlayModel.GetInstance().componentLevelStage.CurrGamePlayStage; }
    }

    [Fact]
    public void KnockingTheNpcMarbleOutWinsAndUnlocksTheNextLevel()
    {
        OpenFirstLevel();
        Assert.False(LevelModel.GetInstance().IsLevelUnlock(Zone, 10101));
        StartLevel();

        // A full pull straight down sends the marble up into the NPC's, which leaves the field.
        Shoot(new Vector3(0, -300));
        GameWorld.RunUntil(() => Stage == GamePlayStage.GameOver, 10);

        Assert.True(SettlementModel.GetInstance().SettlementData.isWin);
        Assert.True(PVEPlayModel.GetInstance().OtherPlayer.IsPlayerOut);
        Assert.Contains("\"passLevel\":[10100]", GameWorld.Saved("Level"));
        Assert.Contains("\"bigRewardPoint\":2", GameWorld.Saved("Level"));
        Assert.True(LevelModel.GetInstance().IsLevelUnlock(Zone, 10101));
        // Energy is charged once, when the level starts.
        Assert.Contains("\"energy\":27", GameWorld.Saved("Currency"));
    }

    [Fact]
    public void SettlementRewardIsGrantedOnce()
    {
        OpenFirstLevel();
        StartLevel();
        Shoot(new Vector3(0, -300));
        GameWorld.RunUntil(() => UIManager.GetUI<StoryWindow>() != null, 10);
        while (UIManager.GetUI<GameOverWindow>() == null)
        {
            Assert.Equal("", Commands.Click("btnThis"));
            EngineLoop.Run(1);
        }
        int coin = CurrencyModel.GetInstance().Currency.coin;
        GameSettle_GetResource reward = SettlementModel.GetInstance().SettleGetResource;

        Assert.Equal("", Commands.Click("btnGetNormal"));
        SettlementCtrl.GetInstance().Send_GetSettleReward(LevelSettleRewardType.Normal);
        EngineLoop.Run(1);

        Assert.Equal(coin + reward.TotalCoin, CurrencyModel.GetInstance().Currency.coin);
        Assert.Contains("\"coin\":" + (coin + reward.TotalCoin), GameWorld.Saved("Currency"));
        Assert.Contains("{\"marbleId\":1002,\"count\":2}", GameWorld.Saved("Bag"));
        Assert.Contains("txtGotton", Commands.Screen());
    }

    [Fact]
    public void ShootingTheOwnMarbleOffTheFieldLosesTheLevel()
    {
        OpenFirstLevel();
        StartLevel();
        int coin = CurrencyModel.GetInstance().Currency.coin;

        Shoot(new Vector3(0, 300));
        GameWorld.RunUntil(() => UIManager.GetUI<PVPGamePlayWindow>().GetGameObject("tranRelive").activeInHierarchy, 10);
        Assert.False(SettlementModel.GetInstance().SettlementData.isWin);
        Assert.Contains("\"levelLose\":[\"10100_1\"]", GameWorld.Saved("PlayerMonitor"));

        // Giving up the relive shows the result; a lost level pays its halved reward by itself,
        // and only once although the window asks again after each answer.
        Assert.Equal("", Commands.Click("btnGiveUpRelive"));
        EngineLoop.Run(1);
        Assert.Contains("[GameOverWindow]", Commands.Screen());
        Assert.Equal(coin + SettlementModel.GetInstance().SettleGetResource.TotalCoin, CurrencyModel.GetInstance().Currency.coin);
        Assert.Equal(1, SettlementModel.GetInstance().GetSettleRewardTimes);
        Assert.Contains("\"passLevel\":[]", GameWorld.Saved("Level"));
    }

    [Fact]
    public void ALostLevelContinuesOnceAfterAnAd()
    {
        OpenFirstLevel();
        StartLevel();
        Shoot(new Vector3(0, 300));
        GameWorld.RunUntil(() => UIManager.GetUI<PVPGamePlayWindow>().GetGameObject("tranRelive").activeInHierarchy, 10);
        // The player reads the result first (the lost shot's round delay runs out meanwhile).
        EngineLoop.Run(2);

        Assert.Equal("", Commands.Click("btnRelive"));
        GameWorld.RunUntil(() => UIManager.GetUI<ReliveLevelWindow>() != null, 5);
        Assert.Equal("", Commands.Click("btnMarble_1"));
        Assert.Equal("", Commands.Click("btnStartGame"));
        GameWorld.RunUntil(() => UIManager.GetUI<PVPGamePlayWindow>() != null && Stage == GamePlayStage.SelfCtrl, 10);
        EngineLoop.Run(PVEPlayCtrl.GetInstance().BeforeCtrlWaitTime + 0.2f);
        Assert.Single(PVEPlayModel.GetInstance().SelfPlayer.GetAliveMarbles());
        // The loss took the bonus marbles' and the NPC's chat handlers off; the continue puts them back.
        Assert.NotNull(PVEPlayCtrl.GetInstance().onChatBehavior);

        // A second loss in the same play offers no continue: the result shows at once.
        Shoot(new Vector3(0, 300));
        GameWorld.RunUntil(() => UIManager.GetUI<GameOverWindow>() != null, 10);
        Assert.False(UIManager.GetUI<PVPGamePlayWindow>().GetGameObject("tranRelive").activeInHierarchy);
        Assert.Contains("\"levelLose\":[\"10100_2\"]", GameWorld.Saved("PlayerMonitor"));
    }

    [Fact]
    public void QuittingSendsASelfQuitLoss()
    {
        OpenFirstLevel();
        StartLevel();
        Shoot(new Vector3(100, 0));
        GameWorld.RunUntil(() => Stage == GamePlayStage.OtherCtrl, 10);

        Assert.Equal("", Commands.Click("btnShowMenu"));
        Assert.Equal("", Commands.Click("btnQuit"));
        Assert.Equal("", Commands.Click("btn02"));
        GameWorld.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 10);

        Assert.Equal(GameOverType.SelfQuit, SettlementModel.GetInstance().SettlementData.overType);
        Assert.False(SettlementModel.GetInstance().SettlementData.isWin);
        Assert.Contains("\"levelLose\":[\"10100_1\"]", GameWorld.Saved("PlayerMonitor"));
        Assert.Null(UIManager.GetUI<GameOverWindow>());
    }

    [Fact]
    public void StartingWithoutEnoughEnergyOpensTheEnergyWindow()
    {
        OpenFirstLevel();
        GameWorld.Seed("Currency", GameWorld.Saved("Currency").Replace("\"energy\":30", "\"energy\":2"));
        OpenFirstLevel(Application.persistentDataPath);

        Commands.Click("btnMarble_1");
        Commands.Click("btnStartGame");
        EngineLoop.Run(2);

        Assert.NotNull(UIManager.GetUI<EnergyRecoveryWindow>());
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(2, CurrencyModel.GetInstance().Currency.energy);
    }

    [Fact]
    public void TheTeamMustBeFullToStart()
    {
        OpenFirstLevel();

        Assert.Equal("", Commands.Click("btnStartGame"));

        Assert.Contains(SuperConfig.ConfigDataBase<CFG_PromptInfo>.Get(1211).description, Commands.Screen());
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(30, CurrencyModel.GetInstance().Currency.energy);
    }
}
