using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FakeServer;
using GlobalDefine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The mini games: the LittleGame tab's free and ad tries, the jump, circle and wall
/// games played with drags through their own controllers, the results the server records, the
/// continue, back-round and next-level ads, a mini-game level of the world map and the rank boards.
/// </summary>
public class MiniGameTests : GameTest
{
    // Rows of the LittleGame tab (the list shows the wall, circle and jump games in this order).
    const int WallRow = 0;
    const int CircleRow = 1;
    const int JumpRow = 2;

    /// <summary>
    /// A fresh program on a player past the first chapter (the tab is open), with the module and
    /// mini-game guides and the stories done; more save files (name, JSON) may be given. The gift
    /// girl and the hawker were checked a moment ago, so the start draws no gift and no fruit pool
    /// from the seeded Random: the layouts and rolls that follow are the same at every hour.
    /// </summary>
    static void SeedPlayer(params string[] files)
    {
        GameWorld.Fresh();
        string now = Today();
        GameWorld.Seed("NPCGiftGirl", "{\"currId\":1,\"markTime\":\"" + now + "\"}");
        GameWorld.Seed("NPCHawker", "{\"lastCheckTime\":\"" + now + "\",\"fruitGame\":{\"refreshMarkTime\":\"" + now + "\"},\"gift\":{\"beginRefreshTime\":\"" + now + "\",\"giftCount\":3}}");
        GameWorld.Seed("Level", "{\"bigRewardPoint\":0,\"levelZones\":[{\"zoneId\":101,\"passLevel\":[10100,10101,10102,10103,10104]},{\"zoneId\":102,\"passLevel\":[]}]}");
        GameWorld.Seed("Guide", "{\"oneTimeGuide\":[101,102,103,201,202,203,301,302,303,401,501,502,601,602,20001,20002,20003,40001,40002,40003,40004,60001,60002,60003,60004]}");
        GameWorld.Seed("Story", "{\"readStory\":[1001,1002,1003,1101,1102,1201,1202,1203],\"doneEventStory\":[1003,1203]}");
        for (int i = 0; i < files.Length; i += 2)
        {
            GameWorld.Seed(files[i], files[i + 1]);
        }
    }

    static void OpenTab()
    {
        GameWorld.StartToMainMenu();
        Commands.Click("btnStart");
        EngineLoop.Run(2);
        Assert.Equal("", Commands.Click("tranBtnLittleGame/btnThis"));
        EngineLoop.Run(1);
    }

    /// <summary>
    /// Opens the game of the row, fills its team with the first bag marble, starts it and closes
    /// the level's tips.
    /// </summary>
    static void Play(int row)
    {
        Assert.Equal("", Commands.Click("UIItemLittleGame_" + row + "/btnStart"));
        EngineLoop.Run(1);
        StartPrepared();
    }

    static void StartPrepared()
    {
        while (Commands.Screen().Contains("请选择弹珠"))
        {
            Assert.Equal("", Commands.Click("btnMarble_1"));
        }
        Assert.Equal("", Commands.Click("btnStartGame"));
        CloseTips();
    }

    static void CloseTips()
    {
        GameWorld.RunUntil(() => UIManager.GetUI<LevelNoticeWindow>() != null, 20);
        EngineLoop.Run(1);
        Assert.Equal("", Commands.Click("btnClose"));
    }

    /// <summary>
    /// A drag that pulls back from the middle of the screen, away from the world point: the marble
    /// rolls about that far (reach = world units rolled at full force on friction 1; none: full force).
    /// </summary>
    static void Shoot(Vector3 marble, Vector3 target, float reach = 0)
    {
        Vector3 way = target - marble;
        float pull = 300 * (reach > 0 ? Mathf.Sqrt(Mathf.Min(1f, way.magnitude / reach)) : 1f);
        Vector3 from = new Vector3(540, 1000);
        Commands.Drag(from, from - way.normalized * pull);
    }

    static PlayerData_LittleGameDetail Server(GamePlayType type)
    {
        return S_LittleGameModel.GetInstance().GetPlayTypeDetail(type);
    }

    // ---- jump

    static JumpPlayModel JumpModel
    {
        get { return JumpPlayModel.GetInstance(); }
    }

    static bool JumpOver
    {
        get { return JumpModel.CurrGameState == JumpPlayModel.JumpPlayGameState.GameOver; }
    }

    /// <summary>
    /// Jumps pad to pad up to the exit: aims at the next pad (or the exit once it is in reach), at a
    /// point of it whose way is clear of the obstacles and rival marbles.
    /// </summary>
    static void JumpToTheExit()
    {
        for (int shot = 0; shot < 12 && !JumpOver; shot++)
        {
            GameWorld.RunUntil(() => JumpModel.IsPlayerCtrlStage || JumpOver, 10);
            if (JumpOver)
            {
                break;
            }
            EngineLoop.Run(0.6f);
            Vector3 marble = JumpModel.PlayerMarble.transform.position;
            MapPartCtrl target = JumpModel.componentLevelUnit.TotalGameUnitCtrl.Values.OfType<MapPartCtrl>()
                .FirstOrDefault(c => c.unitInfo.staticId == 1103 && (c.transform.position - marble).magnitude < 8.5f)
                ?? JumpPlayCtrl.GetInstance().GetSafeAreaByIndex(JumpModel.CurrJumpIndex + 1);
            Vector3 centre = target.transform.position;
            Vector3 side = Vector3.Cross(centre - marble, Vector3.forward).normalized * target.spriteThis.sprite.rect.width * 0.005f * target.transform.localScale.x;
            Vector3 aim = new[] { 0f, 0.3f, -0.3f, 0.5f, -0.5f, 0.7f, -0.7f, 0.85f, -0.85f }.Select(f => centre + side * f)
                .FirstOrDefault(p => JumpModel.componentLevelUnit.TotalGameUnitCtrl.Values.All(c => !InTheWay(c, marble, p)), centre);
            Shoot(marble, aim, 6.56f);
            EngineLoop.Run(0.5f);
        }
        GameWorld.RunUntil(() => JumpOver, 10);
    }

    static bool InTheWay(GameUnitCtrl unit, Vector3 from, Vector3 to)
    {
        float clearance = unit is PlayerMarbleCtrl && unit != JumpModel.PlayerMarble ? 0.6f
            : unit is ObstacleCtrl && unit.unitInfo.staticId != (int)ObstacleId.Obstacle_351020 ? 0.9f : -1f;
        Vector3 way = to - from;
        float along = Mathf.Clamp01(Vector3.Dot(unit.transform.position - from, way) / way.sqrMagnitude);
        return (unit.transform.position - (from + way * along)).magnitude < clearance;
    }

    /// <summary>
    /// A short shot sideways off the first pad: the marble stops between the pads.
    /// </summary>
    static void LoseJump()
    {
        GameWorld.RunUntil(() => JumpModel.IsPlayerCtrlStage, 10);
        EngineLoop.Run(0.6f);
        Commands.Drag(new Vector3(540, 1000), new Vector3(740, 1000));
        GameWorld.RunUntil(() => UIManager.GetUI<JumpGameOverWindow>() != null && UIManager.GetUI<JumpGameOverWindow>().gameObject.activeSelf, 15);
        EngineLoop.Run(1);
    }

    [Fact]
    public void AJumpWonAtTheExitPassesTheLevelPaysItsRewardAndRanks()
    {
        SeedPlayer();
        OpenTab();
        Play(JumpRow);
        // The free open and the start: one free try used, energy charged once.
        Assert.Equal(1, Server(GamePlayType.Jump).freeTimes);
        Assert.Equal(27, CurrencyModel.GetInstance().Currency.energy);

        JumpToTheExit();

        Assert.True(JumpModel.IsWin);
        Assert.True(JumpModel.IsEnterEixt);
        Assert.True(JumpModel.CurrJumpIndex >= 3);
        PlayerData_LittleGameDetail jump = Server(GamePlayType.Jump);
        Assert.Equal(1, jump.passLevelIndex);
        Assert.Equal(1, jump.maxPassLevelIndex);
        Assert.True(jump.open);
        Assert.Contains("\"coin\":220", GameWorld.Saved("Currency"));
        // The first pass ranks the player among the rivals (rank of 1 level passed: 601..1500).
        PlayerData_Rank_Detail rank = RankModel.GetInstance().GetRankDetail(GamePlayType.Jump);
        Assert.Equal(1, rank.myPoint);
        Assert.InRange(rank.myRank, 601, 1499);
        Assert.Equal(200, rank.otherPlayer.Count);
        EngineLoop.Run(3);
        Assert.Contains("selfRankItem/tranContent/txtRank: NO." + rank.myRank, Commands.Screen());

        // The rank board closes onto the reward; the next level follows without an ad.
        Assert.Equal("", Commands.Click("btnClose"));
        EngineLoop.Run(3);
        Assert.Equal("", Commands.Click("btnSure2"));
        EngineLoop.Run(1);
        Assert.Equal("", Commands.Click("btnNext"));
        GameWorld.RunUntil(() => SceneManager.GetActiveScene().name == "LittleGame" && JumpModel.CurrLevelIndex == 2 && JumpModel.IsPlayerCtrlStage, 20);
    }

    [Fact]
    public void ACircleIsWonWhenTheNpcMarblesAreOutAndARoundIsTakenBackAfterAnAd()
    {
        SeedPlayer();
        OpenTab();
        Play(CircleRow);
        CirclePlayModel circle = CirclePlayModel.GetInstance();
        GameWorld.RunUntil(() => circle.IsPlayerCtrlStage, 10);
        GameWorld.WaitForAd();

        // A shot too short for the circle costs a try; the ad takes the round back.
        Commands.Drag(new Vector3(540, 1000), new Vector3(540, 1090));
        GameWorld.RunUntil(() => circle.IsPlayerCtrlStage, 10);
        Assert.Equal(2, circle.CurrCtrlHP);
        Assert.Equal("", Commands.Click("btnBackRound"));
        EngineLoop.Run(1);
        Assert.Equal("", Commands.Click("btn02"));
        EngineLoop.Run(1);
        Assert.Equal(3, circle.CurrCtrlHP);
        Assert.Equal(new Vector3(0, -2.5f), circle.GetCurrPlayerMarble().transform.position);

        // The first marble rolls gently into the circle, clear of the NPC marbles, and is used up;
        // the second knocks both NPC marbles out and stays in the circle too: a finish that used
        // every marble is a loss.
        Shoot(new Vector3(0, -2.5f), new Vector3(1, 1.5f), 6.56f);
        EngineLoop.Run(0.5f);
        PlayCircle(circle, 0);
        Assert.True(circle.OtherPlayer.IsPlayerOut);
        Assert.False(circle.IsWin);

        // A new run: a shot beside the nearest NPC marble rolls out of the circle, so the first
        // marble wins and the second is left; btnNext plays level 2.
        Assert.Equal("", Commands.Click("btnBack"));
        GameWorld.RunUntil(() => UIManager.GetUI<LittleGameListWindow>() != null && SceneManager.GetActiveScene().name == "MainMenu", 20);
        EngineLoop.Run(1);
        Play(CircleRow);
        PlayCircle(circle, 0.2f);
        Assert.True(circle.IsWin);
        Assert.Equal(1, Server(GamePlayType.Circle).passLevelIndex);
        Assert.Contains("\"coin\":220", GameWorld.Saved("Currency"));
        Assert.Equal(1, RankModel.GetInstance().GetRankDetail(GamePlayType.Circle).myPoint);
        EngineLoop.Run(3);
        Assert.Equal("", Commands.Click("btnClose"));
        EngineLoop.Run(3);
        Assert.Equal("", Commands.Click("btnSure2"));
        EngineLoop.Run(1);
        Assert.Equal("", Commands.Click("btnNext"));
        // Level 2 shows its new obstacle first.
        GameWorld.RunUntil(() => circle.CurrLevelIndex == 2 && UIManager.GetUI<LevelUnitFoundWindow>() != null, 20);
        EngineLoop.Run(1);
        Assert.Equal("", Commands.Click("btnClose"));
        GameWorld.RunUntil(() => circle.IsPlayerCtrlStage, 10);
    }

    /// <summary>
    /// Shoots at full force at the nearest NPC marble (aside: world units to its right) until the
    /// result window opens.
    /// </summary>
    static void PlayCircle(CirclePlayModel circle, float aside)
    {
        while (UIManager.GetUI<CircleGameOverWindow>() == null)
        {
            GameWorld.RunUntil(() => circle.IsPlayerCtrlStage || UIManager.GetUI<CircleGameOverWindow>() != null, 10);
            if (UIManager.GetUI<CircleGameOverWindow>() != null)
            {
                break;
            }
            EngineLoop.Run(0.6f);
            Vector3 marble = circle.GetCurrPlayerMarble().transform.position;
            Vector3 target = circle.OtherPlayer.GetAliveMarbles().Select(m => circle.componentLevelUnit.GetFromGameUnitCtrlDic(m.uniqueId).transform.position)
                .OrderBy(p => (p - marble).magnitude).First();
            Shoot(marble, target + new Vector3(aside, 0));
            EngineLoop.Run(0.5f);
        }
    }

    [Fact]
    public void TheWallRanksOnlyPastTheBestLevelAndItsAdLevelOpensAfterTheAd()
    {
        // The best wall level so far is 1, and the board knows it.
        SeedPlayer();
        GameWorld.StartToMainMenu();
        GameWorld.Seed("LittleGame", GameWorld.Saved("LittleGame").Replace("{\"type\":6,\"maxPassLevelIndex\":0", "{\"type\":6,\"maxPassLevelIndex\":1"));
        GameWorld.Seed("Rank", Regex.Replace(GameWorld.Saved("Rank"), "(\"playType\":6,\"otherPlayer\":\\[[^\\]]*\\],\"myRank\":)\\d+,\"myPoint\":0", "${1}1000,\"myPoint\":1"));
        GameWorld.Fresh(Application.persistentDataPath);
        OpenTab();
        Assert.Contains("UIItemLittleGame_0/txtMaxProgress: 纪录：关卡1", Commands.Screen());
        Play(WallRow);
        WallPlayModel wall = WallPlayModel.GetInstance();

        // Level 1 again: won, paid, but no new rank.
        PlayWall(wall);
        Assert.True(wall.IsWin);
        Assert.Equal(1, Server(GamePlayType.Wall).passLevelIndex);
        Assert.Equal(wall.CurrPoint, Server(GamePlayType.Wall).para01);
        Assert.Contains("\"coin\":220", GameWorld.Saved("Currency"));
        Assert.Null(UIManager.GetUI<LittleGameRankWindow>());
        Assert.Contains("{\"playType\":6,", GameWorld.Saved("Rank"));
        Assert.Contains("\"myRank\":1000,\"myPoint\":1}", GameWorld.Saved("Rank"));
        Assert.Equal("", Commands.Click("btnSure2"));
        EngineLoop.Run(1);

        // Level 2 is past the best: the board moves the player up (2 levels: rank 201..600).
        Assert.Equal("", Commands.Click("btnNext"));
        CloseTips();
        Assert.Equal(2, wall.CurrLevelIndex);
        PlayWall(wall);
        Assert.True(wall.IsWin);
        PlayerData_Rank_Detail rank = RankModel.GetInstance().GetRankDetail(GamePlayType.Wall);
        Assert.Equal(2, rank.myPoint);
        Assert.InRange(rank.myRank, 201, 599);
        Assert.NotNull(UIManager.GetUI<LittleGameRankWindow>());
        EngineLoop.Run(1);
        Assert.Equal("", Commands.Click("btnClose"));
        EngineLoop.Run(3);
        Assert.Equal("", Commands.Click("btnSure2"));
        EngineLoop.Run(1);

        // Level 3 needs an ad: the result window says so and the level opens once the ad has played.
        Assert.True(UIManager.GetUI<WallGameOverWindow>().GetGameObject("tranNextNeedAd").activeInHierarchy);
        GameWorld.WaitForAd();
        Assert.Equal("", Commands.Click("btnNext"));
        GameWorld.RunUntil(() => SceneManager.GetActiveScene().name == "LittleGame" && wall.CurrLevelIndex == 3, 20);
    }

    /// <summary>
    /// Three marbles rolled into the top row (50 points), the last into the row below; each aims
    /// beside the marbles already there.
    /// </summary>
    static void PlayWall(WallPlayModel wall)
    {
        Vector3[] aims = { new Vector3(0, 1), new Vector3(0.8f, 1), new Vector3(-0.8f, -0.4f) };
        for (int shot = 0; shot < 3; shot++)
        {
            GameWorld.RunUntil(() => wall.CurrGameState == WallPlayModel.WallPlayGameState.PlayerCtrl, 10);
            EngineLoop.Run(0.6f);
            Vector3 marble = wall.GetCurrPlayerMarble().transform.position;
            Shoot(marble, marble + aims[shot] - new Vector3(0, marble.y), 7.6f);
            EngineLoop.Run(0.5f);
        }
        GameWorld.RunUntil(() => UIManager.GetUI<WallGameOverWindow>() != null && UIManager.GetUI<WallGameOverWindow>().gameObject.activeSelf, 15);
        EngineLoop.Run(3);
    }

    [Fact]
    public void ALossClosesTheRunAndItContinuesAfterAnAdTwiceOnly()
    {
        SeedPlayer();
        OpenTab();
        Play(JumpRow);

        for (int loss = 1; loss <= 3; loss++)
        {
            LoseJump();
            Assert.False(JumpModel.IsWin);
            Assert.False(Server(GamePlayType.Jump).open);
            Assert.Equal(loss - 1, Server(GamePlayType.Jump).replayTimes);
            if (loss == 3)
            {
                break;
            }
            GameWorld.WaitForAd();
            Assert.Equal("", Commands.Click("btnRelive"));
            EngineLoop.Run(1);
            Assert.True(Server(GamePlayType.Jump).open);
            Assert.Null(UIManager.GetUI<JumpGameOverWindow>());
        }

        // A third loss offers no continue, and the server refuses one.
        Assert.DoesNotContain("btnRelive", Commands.Screen());
        Assert.False(S_LittleGameModel.GetInstance().CanReplay(GamePlayType.Jump));

        // Back on the tab the run is closed: the next try is a new free open.
        Assert.Equal("", Commands.Click("btnBack"));
        GameWorld.RunUntil(() => UIManager.GetUI<LittleGameListWindow>() != null && SceneManager.GetActiveScene().name == "MainMenu", 20);
        EngineLoop.Run(1);
        string screen = Commands.Screen();
        Assert.Contains("UIItemLittleGame_2/txtLeftTimes: 剩余免费次数:2", screen);
        Assert.Contains("UIItemLittleGame_2/btnStart/txtStart: 开始挑战", screen);
    }

    [Fact]
    public void WhenTheDaysFreeTriesAreUsedTheNextOpenNeedsAnAd()
    {
        string today = Today();
        SeedPlayer("LittleGame", "{\"checkTime\":\"" + today + "\",\"detail\":[{\"type\":2,\"maxPassLevelIndex\":0,\"open\":false,\"replayTimes\":0,\"freeTimes\":3,\"adTimes\":0,\"passLevelIndex\":0,\"para01\":0},"
            + "{\"type\":4,\"maxPassLevelIndex\":0,\"open\":false,\"replayTimes\":0,\"freeTimes\":0,\"adTimes\":0,\"passLevelIndex\":0,\"para01\":0},"
            + "{\"type\":6,\"maxPassLevelIndex\":0,\"open\":false,\"replayTimes\":0,\"freeTimes\":0,\"adTimes\":0,\"passLevelIndex\":0,\"para01\":0}]}");
        OpenTab();
        Assert.Contains("UIItemLittleGame_2/txtLeftTimes: 剩余广告次数:2", Commands.Screen());
        Assert.True(UIManager.GetUI<LittleGameListWindow>().jumpItem.imgStart.gameObject.activeSelf);

        // Before an ad is ready the game stays shut.
        if (!OhayooMgr.GetInstance().IsRewardAdLoaded)
        {
            Assert.Equal("", Commands.Click("UIItemLittleGame_2/btnStart"));
            EngineLoop.Run(1);
            Assert.Contains("[WarnPageWindow]", Commands.Screen());
            Assert.False(Server(GamePlayType.Jump).open);
            Commands.Click("btn02");
        }

        GameWorld.WaitForAd();
        Assert.Equal("", Commands.Click("UIItemLittleGame_2/btnStart"));
        EngineLoop.Run(1);
        Assert.True(Server(GamePlayType.Jump).open);
        Assert.Equal(1, Server(GamePlayType.Jump).adTimes);
        Assert.Equal(3, Server(GamePlayType.Jump).freeTimes);
        Assert.NotNull(UIManager.GetUI<LittleGamePrepareWindow>());
    }

    static string Today()
    {
        return DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
    }

    [Fact]
    public void TheMapsWallLevelCountsAsALevelPass()
    {
        SeedPlayer("RewardLevel", "{\"details\":[{\"levelId\":10109,\"isForceTimeCD\":false,\"currCDSec\":0,\"highestCDSec\":0},{\"levelId\":10209,\"isForceTimeCD\":false,\"currCDSec\":0,\"highestCDSec\":0}]}");
        GameWorld.Seed("Level", "{\"bigRewardPoint\":0,\"levelZones\":[{\"zoneId\":101,\"passLevel\":[10100,10101,10102,10103,10104]},{\"zoneId\":102,\"passLevel\":[10201,10202,10203]}]}");
        GameWorld.StartToMainMenu();
        Commands.Click("btnStart");
        EngineLoop.Run(2);
        Assert.Contains("level5/txtName: 积分墙", Commands.Screen());
        Assert.Equal("", Commands.Click("level5/btnThis"));
        EngineLoop.Run(1);
        StartPrepared();
        WallPlayModel wall = WallPlayModel.GetInstance();
        Assert.Equal(GamePlayType.WallLevel, GamePlayCenter.GetInstance().CurrGamePlayType);

        PlayWall(wall);

        Assert.True(wall.IsWin);
        Assert.Contains("{\"zoneId\":102,\"passLevel\":[10201,10202,10203,10204]}", GameWorld.Saved("Level"));
        // Reward 324 of the level's wall row (30 coins); the standalone wall's run is untouched.
        Assert.Contains("\"coin\":230", GameWorld.Saved("Currency"));
        Assert.Equal(0, Server(GamePlayType.Wall).passLevelIndex);
        Assert.Equal("", Commands.Click("btnSure2"));
        EngineLoop.Run(1);
        Assert.Equal("", Commands.Click("btnSure"));
        GameWorld.RunUntil(() => UIManager.GetUI<WorldMapWindow>() != null && SceneManager.GetActiveScene().name == "MainMenu", 20);
    }
}
