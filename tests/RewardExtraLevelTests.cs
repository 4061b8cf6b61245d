using System;
using System.Collections.Generic;
using System.Linq;
using FakeClient;
using FakeServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Reward (branch) levels on the world map and extra levels in the Match tab: levels
/// are entered through the map and the prepare window as the player does; a level's end is the
/// game-over message the battle sends.
/// </summary>
public class RewardExtraLevelTests : GameTest
{
    const int Zone = 101;
    const int Branch = 10109;

    static CFG_GameConfig Config
    {
        get { return AppCenter.GetInstance().config; }
    }

    /// <summary>
    /// A new program on a save whose first zone has the given levels passed, the module guides
    /// done; more saves as given. Ends on the world map.
    /// </summary>
    static void Start(int[] passed, params (GameArchiveDataBase data, string file)[] saves)
    {
        GameWorld.Fresh();
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Level
        {
            levelZones = new List<PlayerData_LevelZone> { new PlayerData_LevelZone { zoneId = Zone, passLevel = passed.ToList() } }
        }, "Level");
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Guide { oneTimeGuide = new List<int> { 101, 201, 301, 401, 501, 601 } }, "Guide");
        foreach ((GameArchiveDataBase data, string file) in saves)
        {
            GameArchiveManager.GetInstance().SaveLocalData(data, file);
        }
        GameWorld.StartToMainMenu();
        Assert.Equal("", Commands.Click("btnStart"));
        EngineLoop.Run(2);
    }

    /// <summary>
    /// A RewardLevel save holding 10109 with the given cooldown (locked from 3 x 600 s, the
    /// config's rewardLevelCD), last counted at markTime.
    /// </summary>
    static (GameArchiveDataBase, string) BranchSave(int cd, DateTime markTime)
    {
        return (new PlayerData_RewardLevel
        {
            markTime = markTime,
            details = new List<PlayerData_RewardLevel_Detail> { new PlayerData_RewardLevel_Detail { levelId = Branch, currCDSec = cd, highestCDSec = cd, isForceTimeCD = cd >= 3 * 600 } }
        }, "RewardLevel");
    }

    /// <summary>
    /// Clicks a level button, reads through an opening story, fills the team and starts; waits
    /// for the battle (after the entry ad where the level needs one).
    /// </summary>
    static void Play(string level)
    {
        Assert.Equal("", Commands.Click(level));
        GameWorld.RunUntil(() => ClickWhile<StoryWindow>() && (UIManager.GetUI<PrepareGameWindow>() != null || UIManager.GetUI<ExtraLevelPrepareWindow>() != null), 5);
        StartTeam();
    }

    static void StartTeam()
    {
        EngineLoop.Run(1);
        while (Commands.Screen().Contains("txtNotice"))
        {
            Assert.Equal("", Commands.Click("btnMarble_1"));
        }
        GameWorld.WaitForAd();
        Assert.Equal("", Commands.Click("btnStartGame"));
        InBattle();
    }

    static void InBattle()
    {
        GameWorld.RunUntil(() => ClickWhile<LevelUnitFoundWindow>("btnClose") && UIManager.GetUI<PVPGamePlayWindow>() != null
            && PVEPlayModel.GetInstance().componentLevelStage.CurrGamePlayStage is GamePlayStage.SelfCtrl or GamePlayStage.OtherCtrl, 30);
    }

    /// <summary>
    /// Presses the button while the window is open; true once it is closed.
    /// </summary>
    static bool ClickWhile<T>(string button = "btnThis") where T : UIWindowBase
    {
        if (UIManager.GetUI<T>() == null)
        {
            return true;
        }
        Commands.Click(button);
        return false;
    }

    /// <summary>
    /// The battle reports a won level, as PVEPlayCtrl.SendGameOver does; waits for the result.
    /// </summary>
    static void Win()
    {
        ClientMsgHandler.GetInstance().SendMsg_GameOverPVE(new C2SGameOverPVE { isWin = true, overType = GameOverType.Normal, isExtra = GamePlayCenter.GetInstance().IsExtra });
        GameWorld.RunUntil(() => ClickWhile<StoryWindow>() && UIManager.GetUI<GameOverWindow>() != null, 10);
        EngineLoop.Run(1);
    }

    static void BackToMap()
    {
        Assert.Equal("", Commands.Click("btnBack"));
        GameWorld.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && UIManager.GetUI<NavigationWindow>() != null, 15);
        EngineLoop.Run(2);
    }

    static int State
    {
        get { return RewardLevelModel.GetInstance().GetLevelState(Branch); }
    }

    static PlayerData_RewardLevel_Detail Saved
    {
        get { return GameArchiveManager.GetInstance().GetJsonData<PlayerData_RewardLevel>("RewardLevel").details.Single(); }
    }

    [Fact]
    public void PassingAMainLevelOpensItsBranchLevelAndEachPlayAddsItsCooldown()
    {
        Start(new[] { 10100 });
        Assert.DoesNotContain("奖励关", Commands.Screen());
        Assert.Equal(-1, State);

        // 10101 is the first zone's main level 2; the branch group "2_10109" opens with it.
        Play("level2/btnThis");
        Win();
        BackToMap();
        Assert.Contains("level4/txtName: 奖励关", Commands.Screen());
        Assert.Equal((0, 0), (State, Saved.currCDSec));

        // A free start (cooldown 0) charges energy and adds rewardLevelCD.
        Play("level4/btnThis");
        Assert.Equal((Config.rewardLevelCD, Config.energyDefault - 2 * Config.energyCost_mainLine), (Saved.currCDSec, CurrencyModel.GetInstance().Currency.energy));
        Assert.Equal(1, State);

        // The quick replay after a win, by ad, plays the level again and adds the cooldown again.
        Win();
        GameWorld.WaitForAd();
        Assert.Equal("", Commands.Click("btnQuickReplay"));
        InBattle();
        Assert.InRange(Saved.currCDSec, 2 * Config.rewardLevelCD - 60, 2 * Config.rewardLevelCD - 1);

        // On the map the level counts down; while it cools down it is entered by ad.
        Win();
        BackToMap();
        Assert.Contains("level4/tranTime/txtCountDown", Commands.Screen());
        Assert.Equal("", Commands.Click("level4/btnThis"));
        Assert.Null(UIManager.GetUI<PrepareGameWindow>());
        Assert.Contains("txtCDProgress", Commands.Screen());
        GameWorld.WaitForAd();
        Assert.Equal("", Commands.Click("btnAdEnter"));
        EngineLoop.Run(1);
        StartTeam();
        Assert.Equal(1, State);

        // Three times rewardLevelCD locks it: no start, no ad, a warning until it is back to 0.
        Win();
        GameWorld.WaitForAd();
        Assert.Equal("", Commands.Click("btnQuickReplay"));
        InBattle();
        Assert.True(Saved.currCDSec >= 3 * Config.rewardLevelCD);
        Win();
        BackToMap();
        Assert.Equal(2, State);
        Assert.Equal("", Commands.Click("level4/btnThis"));
        EngineLoop.Run(1);
        Assert.Contains("要等时间清零后才可以开始挑战", Commands.Screen());
        Assert.DoesNotContain("btnAdEnter", Commands.Screen());
        Assert.Null(UIManager.GetUI<PrepareGameWindow>());

        // When the cooldown ends in the background, the map's countdown ends with it.
        Commands.Run("away 3600");
        Assert.DoesNotContain("tranTime", Commands.Screen());
    }

    [Fact]
    public void CooldownsFollowTheAppClockAlsoWhileTheProgramIsClosed()
    {
        // Locked at 3 x rewardLevelCD when the program was closed, 1770 s ago: 30 s are left.
        Start(new[] { 10100, 10101 }, BranchSave(3 * 600, DateTime.Now.AddSeconds(-1770)));
        Assert.InRange(Saved.currCDSec, 20, 30);
        Assert.Equal(2, State);

        // The lock holds until the cooldown is back to 0, then the level starts again.
        GameWorld.RunUntil(() => State == 0, 35);
        Assert.Equal(0, Saved.currCDSec);
        Assert.DoesNotContain("tranTime", Commands.Screen());
        Assert.Equal("", Commands.Click("level4/btnThis"));
        Assert.NotNull(UIManager.GetUI<PrepareGameWindow>());
    }

    [Fact]
    public void TheServerPushesEachCooldownEndOnce()
    {
        // Two levels with 20 s and 80 s left (last counted 5 s ago): the first end schedules the
        // countdown to the second.
        (GameArchiveDataBase data, string file) = BranchSave(25, DateTime.Now.AddSeconds(-5));
        ((PlayerData_RewardLevel)data).details.Add(new PlayerData_RewardLevel_Detail { levelId = 10110, currCDSec = 85, highestCDSec = 85 });
        Start(new[] { 10100, 10101 }, (data, file));
        int pushes = 0;
        // Each push restarts the client's countdown, which starts with 0 seconds gone.
        RewardLevelCtrl.GetInstance().onCountDown += gone => pushes += gone == 0 ? 1 : 0;
        EngineLoop.Run(20);

        // Coming back to the front replaces that countdown; the second end is pushed once.
        Commands.Run("away 10");
        pushes = 0;
        EngineLoop.Run(80);
        Assert.Equal(1, pushes);
        Assert.Equal(-1, RewardLevelModel.GetInstance().GetMinCDSec);
    }

    [Fact]
    public void ExtraLevelsComeWithTheZonesLastMainLevelAndGoWhenWon()
    {
        Start(new[] { 10100, 10101, 10102, 10103 }, BranchSave(0, DateTime.Now));
        // The game config's quick row (as the cheat #SGHDSETCFG_2 sets it): a new level each 60 s.
        AppCenter.GetInstance().configId = 2;
        Assert.Empty(ExtraLevelModel.GetInstance().GetTotalLevel(Zone));

        // Winning 10104 completes the zone: its extra map holds one level.
        Play("level6/btnThis");
        Win();
        BackToMap();
        Assert.Single(ExtraLevelModel.GetInstance().GetTotalLevel(Zone));

        // One more each ChallengeLevelRefreshTime: by the timer while the program runs...
        EngineLoop.Run(2 * Config.ChallengeLevelRefreshTime);
        Assert.Equal(3, ExtraLevelModel.GetInstance().GetTotalLevel(Zone).Count);
        // ...and for the time it was away on regaining the focus, up to five.
        AppTimeModel.GetInstance().SetBeginTime(AppTimeModel.GetInstance().CurrTime.AddSeconds(10 * Config.ChallengeLevelRefreshTime));
        EngineLoop.SendApplicationFocus(true);
        List<int> levels = ExtraLevelModel.GetInstance().GetTotalLevel(Zone);
        Assert.Equal(5, levels.Count);

        // The Match tab shows them; each is entered after an ad, without energy, and a win
        // removes it and counts the pass.
        Assert.Equal("", Commands.Click("tranBtnMatch/btnThis"));
        EngineLoop.Run(1);
        ClickWhile<StoryWindow>();
        Assert.Contains("level5/txtName: " + SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(levels[4]).name, Commands.Screen());
        for (int pass = 1; pass <= 4; pass++)
        {
            int energy = CurrencyModel.GetInstance().Currency.energy;
            Play("level1/btnThis");
            Assert.True(GamePlayCenter.GetInstance().IsExtra);
            Assert.True(CurrencyModel.GetInstance().Currency.energy >= energy);
            Win();
            BackToMap();
            PlayerData_ExtraLevel_Zone zone = GameArchiveManager.GetInstance().GetJsonData<PlayerData_ExtraLevel>("ExtraLevel").zoneData.Single();
            Assert.Equal(levels.Skip(pass), zone.extraLevels);
            Assert.Equal(pass, zone.passCount);
            // The fourth pass adds an extra reward level.
            Assert.Equal(pass == 4 ? 1 : 0, zone.extraRewardLevels.Count);
        }
        int reward = ExtraLevelModel.GetInstance().GetZone(Zone).extraRewardLevels.Single();
        Assert.Contains("level2/txtName: " + SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(reward).name, Commands.Screen());
    }
}
