using System;
using System.Globalization;
using System.Linq;
using FakeServer;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The hawker's fruit game and gift box, the gift girl, stories, guides and the 06:00 refresh, from
/// the navigation window as a player reaches them. The app clock is moved the way a device's is: the
/// program spends time in the background and comes back to the front (host command "away").
/// </summary>
public class NpcStoryTests : GameTest
{
    const string Skipped = "101,201,301,401,501,601";

    /// <summary>
    /// A fresh program on a save that has passed these levels of the first zone and finished the
    /// given guides, started to the navigation window.
    /// </summary>
    static string Start(string passed, int coin = 200, string guides = Skipped, string hawker = null, string moreZones = "")
    {
        string folder = GameWorld.Fresh();
        GameWorld.Seed("Currency", "{\"coin\":" + coin + ",\"energy\":30}");
        GameWorld.Seed("Level", "{\"bigRewardPoint\":0,\"levelZones\":[{\"zoneId\":101,\"passLevel\":[" + passed + "]}" + moreZones + "]}");
        GameWorld.Seed("Guide", "{\"oneTimeGuide\":[" + guides + "]}");
        // Passing 10101 opens the branch level 10109, which the server keeps a CD record of.
        GameWorld.Seed("RewardLevel", "{\"markTime\":\"01/01/2020 00:00:00\",\"details\":[{\"levelId\":10109,\"isForceTimeCD\":false,\"currCDSec\":0,\"highestCDSec\":0}]}");
        if (hawker != null)
        {
            GameWorld.Seed("NPCHawker", hawker);
        }
        GameWorld.ToNavigation();
        return folder;
    }

    static int Coin => CurrencyModel.GetInstance().Currency.coin;

    [Fact]
    public void FruitGameRoundChargesItsPriceAndPaysASlotNotWonBefore()
    {
        Start("10100,10101", 30);
        // From the start, not yet away, the stall counts down to its next meal time (none after dinner).
        Assert.Equal(AppTimeModel.GetInstance().CurrTime.TimeOfDay.TotalMinutes < NPCHawkerModel.GetInstance().CFGFruitGame.dinnerTime, NPCHawkerCtrl.GetInstance().FruitGameAutoRefresh_LeftSec > 0);
        Commands.Run("away 08:00");
        Commands.Click("btnFruitGame");
        PlayerData_NPCHawker_FruitGame game = S_NPCHawkerModel.GetInstance().LocalData.fruitGame;
        CFG_Trader_fruit row = S_NPCHawkerModel.GetInstance().CFGFruitGame;

        Commands.Click("btnPlay");
        int first = game.getIndex.Single();
        Assert.DoesNotContain(game.marbleLib[first], row.marbles_Lib3);
        Assert.Equal(30 - row.price[0] + CFG_Reward.Get(game.marbleLib[first]).coin, Coin);
        GameWorld.RunUntil(() => Commands.Screen().Contains("txtGet"), 10);

        // Short of the second price: the round is paid by an ad, and the wheel skips the slot won.
        int coin = Coin;
        Assert.True(coin < row.price[1]);
        GameWorld.WaitForAd();
        Commands.Click("btnPlay");
        GameWorld.RunUntil(() => game.getIndex.Count == 2, 1);
        Assert.NotEqual(first, game.getIndex[1]);
        Assert.Equal(coin + CFG_Reward.Get(game.marbleLib[game.getIndex[1]]).coin, Coin);

        // The pool is refreshed once a meal: not again at 08:10, but at lunch.
        Commands.Run("away 600");
        Assert.Equal(2, NPCHawkerModel.GetInstance().npcHawker.fruitGame.getIndex.Count);
        Commands.Run("away 12:00");
        Assert.Empty(NPCHawkerModel.GetInstance().npcHawker.fruitGame.getIndex);
    }

    [Fact]
    public void HawkerGiftPaysNormalPlusOneGoodAndComesBackEachFlashTimeUpToMax()
    {
        Start("10100,10101,10102");
        CFG_Hawker_Gift row = S_NPCHawkerModel.GetInstance().CFGHawkerGift;
        Commands.Click("btnHawkerGift");
        GameWorld.WaitForAd();
        Commands.Click("btnOpenGift");
        GameWorld.RunUntil(() => S_NPCHawkerModel.GetInstance().LocalData.gift.giftCount == row.MaxNum - 1, 1);
        int normal = CFG_Reward.Get(row.marblesNormal[0]).marbles[0];
        Assert.Equal(1, BagModel.GetInstance().GetMarbleCount(normal));
        Assert.Equal(1, row.marblesGood.Sum(id => BagModel.GetInstance().GetMarbleCount(CFG_Reward.Get(id).marbles[0])));
        GameWorld.WaitForAd();
        Commands.Click("btnOpenGift");
        GameWorld.RunUntil(() => S_NPCHawkerModel.GetInstance().LocalData.gift.giftCount == row.MaxNum - 2, 1);

        Commands.Run("away " + (row.flashTime * 60 + 5));
        Assert.Equal(row.MaxNum - 1, NPCHawkerModel.GetInstance().npcHawker.gift.giftCount);
        Commands.Run("away " + (row.flashTime * 60 * 5));
        Assert.Equal(row.MaxNum, NPCHawkerModel.GetInstance().npcHawker.gift.giftCount);

        // Kept open two gifts short, each gift comes back after flashTime and the countdown starts
        // again (two idle hours, run in whole-second frames).
        GameWorld.WaitForAd();
        Commands.Click("btnOpenGift");
        GameWorld.WaitForAd();
        Commands.Click("btnOpenGift");
        EngineLoop.FrameTime = Time.fixedDeltaTime = 1;
        Commands.Run("wait " + (row.flashTime * 60 + 5));
        Assert.True(NPCHawkerCtrl.GetInstance().GiftLeftTime > 0);
        Commands.Run("wait " + row.flashTime * 60);
        Assert.Equal(row.MaxNum, NPCHawkerModel.GetInstance().npcHawker.gift.giftCount);

        // Closed after the reward, the window gives back the model view it held: no model spins on.
        Commands.Click("btnSure2");
        Commands.Click("btnClose");
        EngineLoop.Run(1);
        Assert.DoesNotContain(ApplicationManager.s_OnApplicationUpdate.GetInvocationList(), d => d.Target is RenderImageItem);
    }

    [Fact]
    public void GiftGirlGiftIsRefusedOutsideHerHoursAndPaidOnceInside()
    {
        Start("10100,10101,10102,10103");
        Commands.Run("away 10:00");
        GameWorld.WaitForAd();
        Assert.DoesNotContain("btnGiftGirl", Commands.Screen());
        // Even a watched ad pays nothing while she is off work.
        int coin = Coin;
        AdCtrl.GetInstance().WatchAd(WatchAdType.GetGiftGirlReward);
        GameWorld.RunUntil(() => !OhayooMgr.GetInstance().IsRewardAdLoaded, 1);
        EngineLoop.Frame();
        Assert.Equal(coin, Coin);

        Commands.Run("away 12:00");
        GameWorld.WaitForAd();
        Commands.Click("btnGiftGirl");
        int paid = NPCGiftGirlModel.GetInstance().GiftGirl.gift.Sum(id => CFG_Reward.Get(id).coin);
        Commands.Click("btnGet");
        GameWorld.RunUntil(() => Coin > coin, 1);
        Assert.Equal(coin + paid, Coin);
        Assert.DoesNotContain("btnGiftGirl", Commands.Screen());
        GameWorld.WaitForAd();
        AdCtrl.GetInstance().WatchAd(WatchAdType.GetGiftGirlReward);
        GameWorld.RunUntil(() => !OhayooMgr.GetInstance().IsRewardAdLoaded, 1);
        EngineLoop.Frame();
        Assert.Equal(coin + paid, Coin);

        // A shift that starts while the program stays in front also ends on time.
        Commands.Run("away 11:29");
        EngineLoop.FrameTime = Time.fixedDeltaTime = 1;
        Commands.Run("wait 70");
        Assert.True(NPCGiftGirlModel.GetInstance().GiftGirl.isWork);
        Commands.Run("wait 7200");
        Assert.False(NPCGiftGirlModel.GetInstance().GiftGirl.isWork);
    }

    /// <summary>
    /// A hawker save: 3 rounds of 6 slots played, the day last checked and the pool last refreshed
    /// at the given times.
    /// </summary>
    static string Hawker(DateTime lastCheck, int adRefreshes, DateTime refreshed)
    {
        string time = "\"" + lastCheck.ToString(CultureInfo.InvariantCulture) + "\"";
        return "{\"lastCheckTime\":" + time + ",\"fruitGame\":{\"marbleLib\":[1,3,1,4,5,6],\"refreshMarkTime\":\"" + refreshed.ToString(CultureInfo.InvariantCulture)
            + "\",\"getIndex\":[0,1,2],\"adToRefreshTimes\":" + adRefreshes + "},\"gift\":{\"beginRefreshTime\":" + time + ",\"giftCount\":3}}";
    }

    [Fact]
    public void DailyRefreshAt0600GivesBackTheAdRefreshesAndBreakfastTheRounds()
    {
        // On start: the ad refreshes used up on an earlier day are given back, and the mini games'
        // free tries used up before the last 06:00.
        string folder = Start("10100,10101", hawker: Hawker(DateTime.Now.AddDays(-1), 2, DateTime.Now.AddDays(-1)));
        Assert.Equal(0, NPCHawkerModel.GetInstance().npcHawker.fruitGame.adToRefreshTimes);
        PlayerData_LittleGame littleGame = JsonMapper.ToObject<PlayerData_LittleGame>(GameWorld.Saved("LittleGame"));
        littleGame.checkTime = TimeTool.GetTimeToDayFresh(DateTime.Now, ConstData.DAILY_REFRESH_MIN).AddDays(-1).AddMinutes(-1);
        littleGame.detail.ForEach(d => d.freeTimes = 3);
        GameArchiveManager.GetInstance().SaveLocalData(littleGame, "LittleGame");
        GameWorld.Fresh(folder);
        GameWorld.ToNavigation();
        Assert.All(LittleGameModel.GetInstance().LittleGame.detail, d => Assert.Equal(0, d.freeTimes));

        // Rounds and ad refreshes used up today, the pool last refreshed in the evening (after
        // dinner time): the stall waits, with no ad refresh offered ...
        DateTime evening = TimeTool.GetTimeToDayFresh(DateTime.Now, 360).Date.AddDays(-1).AddHours(19);
        Start("10100,10101", hawker: Hawker(DateTime.Now, 2, evening));
        Commands.Click("btnFruitGame");
        Assert.DoesNotContain("btnAdRefresh", Commands.Screen());
        Assert.DoesNotContain("btnPlay", Commands.Screen());
        // ... until the program comes back to the front after 06:00, and after 08:00 the rounds too.
        Commands.Run("away 06:00");
        Assert.Equal(0, S_NPCHawkerModel.GetInstance().LocalData.fruitGame.adToRefreshTimes);
        Commands.Click("btnClose");
        EngineLoop.Run(1);
        Commands.Click("btnFruitGame");
        Assert.Contains("btnAdRefresh", Commands.Screen());
        Commands.Run("away 08:00");
        Assert.Empty(NPCHawkerModel.GetInstance().npcHawker.fruitGame.getIndex);
        Commands.Click("btnClose");
        EngineLoop.Run(1);
        Commands.Click("btnFruitGame");
        Assert.Contains("txtPrice: 20", Commands.Screen());
        Assert.Contains("btnPlay", Commands.Screen());
    }

    [Fact]
    public void ChapterStoryPlaysOnFirstViewAndItsEventPaysOnceHoweverOftenRead()
    {
        string zone2 = ",{\"zoneId\":102,\"passLevel\":[]}";
        string folder = Start("10100,10101,10102,10103,10104", moreZones: zone2);
        int energy = CurrencyModel.GetInstance().Currency.energy;
        GameWorld.RunUntil(() => UIManager.GetUI<StoryWindow>() != null, 2);
        Assert.Contains("txtContent_speak: 你来到了热闹的集市。", Commands.Screen());
        Commands.Click("btnThis");
        Assert.Contains("txtNpcName: 阿花", Commands.Screen());
        Commands.Click("btnThis");
        Assert.Contains("txtContent_chat: 来吧！", Commands.Screen());
        Commands.Click("btnThis");
        Assert.Null(UIManager.GetUI<StoryWindow>());
        int paid = CFG_Reward.Get(CFG_Event.Get(CFG_Story.Get(1203).eventID).para1).energy;
        Assert.Equal(energy + paid, CurrencyModel.GetInstance().Currency.energy);

        // Read: not shown on the next start; read again (as the cheat window plays any story), it pays nothing.
        GameWorld.Fresh(folder);
        GameWorld.ToNavigation();
        EngineLoop.Run(1);
        Assert.Null(UIManager.GetUI<StoryWindow>());
        StoryCtrl.GetInstance().StartStory(1201);
        for (int line = 0; line < 3; line++)
        {
            UIManager.GetUI<StoryWindow>().GetButton("btnThis").onClick.Invoke();
        }
        Assert.Equal(energy + paid, CurrencyModel.GetInstance().Currency.energy);
        // Nor does the server pay a done event when asked again.
        FakeClient.ClientMsgHandler.GetInstance().SendMsg_DoStoryEvent(new C2SDoStoryEvent { storyId = 1203 });
        Assert.Equal(energy + paid, CurrencyModel.GetInstance().Currency.energy);
    }

    [Fact]
    public void FinishedModuleGuideIsNotShownAgain()
    {
        string folder = Start("10100", guides: "101");
        Assert.Equal(201, GuideCtrl.GetInstance().CurrGuideId);
        Assert.NotNull(UIManager.GetUI<GuideWindow>());
        // The player taps the highlighted bag tab.
        Commands.Click("tranTar/btnThis");
        Assert.Contains(201, S_GuideModel.GetInstance().LocalData.oneTimeGuide);

        GameWorld.Fresh(folder);
        GameWorld.ToNavigation();
        Assert.False(GuideCtrl.GetInstance().InGuiding);
        Assert.Null(UIManager.GetUI<GuideWindow>());
    }

    [Fact]
    public void GuideLevelPlaysItsStoryBeforeTheFirstTryAndItsGuideStepsInTurn()
    {
        Start("10100", guides: Skipped + ",102,103");
        EngineLoop.Run(1);
        Commands.Click("level2/btnThis");
        Assert.Contains("txtContent_chat: 接下来我教你更多弹珠技巧。", Commands.Screen());
        Commands.Click("btnThis");
        Commands.Click("btnThis");
        Assert.NotNull(UIManager.GetUI<PrepareGameWindow>());
        Assert.Contains(1101, StoryModel.GetInstance().Story.readStory);

        Commands.Click("btnMarble_1");
        Commands.Click("btnStartGame");
        GameWorld.RunUntil(() => GuideCtrl.GetInstance().InGuiding, 30);
        Assert.Equal(1010101, GuideCtrl.GetInstance().CurrGuideId);
        Assert.Contains("txtNpcName: 弹珠向导", Commands.Screen());
        for (int step = 1010102; step <= 1010103; step++)
        {
            // A tap shows the whole line, the next one goes on to the next step.
            Commands.Click("btnThis");
            Commands.Click("btnThis");
            Assert.Equal(step, GuideCtrl.GetInstance().CurrGuideId);
        }
        Commands.Click("btnThis");
        Commands.Click("btnThis");
        // The highlighted marble slot selects the marble; after the text, a long enough pull
        // anywhere fires the guide's scripted shot, which knocks the NPC's marble into the hole.
        Commands.Click("btnSelect");
        Commands.Click("btnThis");
        Commands.Click("btnThis");
        Assert.Equal(1010106, GuideCtrl.GetInstance().CurrGuideId);
        EngineLoop.Run(2);
        Commands.Drag(new Vector3(540, 960), new Vector3(540, 660));
        GameWorld.RunUntil(() => UIManager.GetUI<GameOverWindow>() != null, 15);
        Assert.True(SettlementModel.GetInstance().SettlementData.isWin);
    }
}
