using System;
using System.Collections.Generic;
using System.Linq;
using FakeClient;
using FakeServer;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The client and the in-process server through the messages the game sends (issue 5): login,
/// the server's rules, the ad path and the first window after login.
/// </summary>
public class MessageTests
{
    [Fact]
    public void LoginBringsTheServersDataToTheClientModels()
    {
        GameWorld.Fresh();
        GameWorld.StartToMainMenu();

        PlayerData_Currency server = JsonMapper.ToObject<PlayerData_Currency>(GameWorld.Saved("Currency"));
        CFG_GameConfig config = AppCenter.GetInstance().config;
        Assert.Equal((config.coinDefault, config.energyDefault), (server.coin, server.energy));
        Assert.Equal((server.coin, server.energy), (Currency().coin, Currency().energy));
        Assert.Equal(new[] { CFG_RegionMap.All[0].id }, JsonMapper.ToObject<PlayerData_Level>(GameWorld.Saved("Level")).levelZones.Select(z => z.zoneId));
        Assert.Equal(new[] { CFG_RegionMap.All[0].id }, LevelModel.GetInstance().Level.levelZones.Select(z => z.zoneId));
    }

    [Fact]
    public void UnlockingAMarbleNeedsItsCoinsAndSpendsThem()
    {
        GameWorld.Fresh();
        GameWorld.StartToMainMenu();
        S_BagCtrl.GetInstance().GetMarbles(new List<int> { 1002, 1002, 2001, 2001, 2001 }, GetGameResourceWay.Cheat);

        // 2001 asks 300 coins and 3 copies: the copies are there, the 200 coins of a new save are not.
        Unlock(2001);
        Assert.False(BooksModel.GetInstance().IsUnlockMarble(2001));
        Assert.Equal((3, 200), (BagModel.GetInstance().GetMarbleCount(2001), Currency().coin));

        // 1002 asks 100 coins and 2 copies.
        Unlock(1002);
        Assert.True(BooksModel.GetInstance().IsUnlockMarble(1002));
        Assert.Equal((0, 100), (BagModel.GetInstance().GetMarbleCount(1002), Currency().coin));
        Assert.Equal(100, JsonMapper.ToObject<PlayerData_Currency>(GameWorld.Saved("Currency")).coin);
    }

    [Fact]
    public void FinishedTaskRewardIsGrantedOnce()
    {
        // A save whose main line has come to its win task (2003, then 2004: two hole rewards).
        GameWorld.Fresh();
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Task
        {
            constTask = new PlayerData_TaskDetail { taskId = 1000, need = 2 },
            mainTask = new PlayerData_TaskDetail { taskId = 2003, need = 1 }
        }, "Task");
        GameWorld.StartToMainMenu();
        TaskModel tasks = TaskModel.GetInstance();

        // Nothing done yet: both claims are refused.
        ClaimTwice();
        Assert.Equal((1000, 2003, 200, 30), (tasks.Task.constTask.taskId, tasks.Task.mainTask.taskId, Currency().coin, Currency().energy));

        // A won level with 2 knock-outs, reported as the server's game over does: 1000 pays 30 coins
        // and 2003 5 energy, once each; the daily line counts on (2 of 5 for 1001).
        S_TaskCtrl.GetInstance().OutMarble(new List<int> { 1001, 1002 });
        S_TaskCtrl.GetInstance().WinLevel();
        ClaimTwice();
        Assert.Equal((1001, 2, 2004), (tasks.Task.constTask.taskId, tasks.Task.constTask.curr, tasks.Task.mainTask.taskId));
        Assert.Equal((230, 35), (Currency().coin, Currency().energy));
        // Two hole rewards finish 2004 (one 1002), the last main task.
        S_TaskCtrl.GetInstance().GetHoleRewardUnit(2);
        ClaimTwice();
        Assert.Null(tasks.Task.mainTask);
        Assert.Equal((230, 35, 1), (Currency().coin, Currency().energy, BagModel.GetInstance().GetMarbleCount(1002)));
    }

    [Fact]
    public void DailyCountersResetAtSixInTheMorning()
    {
        string folder = GameWorld.Fresh();
        GameWorld.StartToMainMenu();

        // Two ad refreshes of the fruit game a day (CFG_Trader_fruit.flashTimes); a third is refused.
        for (int i = 0; i < 3; i++)
        {
            ClientMsgHandler.GetInstance().SendMsg_WatchAd(new C2SWatchAd { type = WatchAdType.RefreshFruitGamePlay, para = new C2SWatchAd.C2SWatchAd_Para() });
        }
        EngineLoop.SendApplicationFocus(true);
        Assert.Equal(2, NPCHawkerModel.GetInstance().npcHawker.fruitGame.adToRefreshTimes);

        // The app clock passes 06:00 and the program gets the focus again.
        AppTimeModel.GetInstance().SetBeginTime(TimeTool.GetTimeToDayFresh(AppTimeModel.GetInstance().CurrTime, ConstData.DAILY_REFRESH_MIN));
        EngineLoop.SendApplicationFocus(true);
        Assert.Equal(0, NPCHawkerModel.GetInstance().npcHawker.fruitGame.adToRefreshTimes);
        Assert.Equal(0, JsonMapper.ToObject<PlayerData_NPCHawker>(GameWorld.Saved("NPCHawker")).fruitGame.adToRefreshTimes);

        // The mini games' free tries, all used before the last 06:00, are back at the next start.
        DateTime lastRefresh = TimeTool.GetTimeToDayFresh(DateTime.Now, ConstData.DAILY_REFRESH_MIN).AddDays(-1);
        PlayerData_LittleGame littleGame = JsonMapper.ToObject<PlayerData_LittleGame>(GameWorld.Saved("LittleGame"));
        littleGame.checkTime = lastRefresh.AddMinutes(-1);
        littleGame.detail.ForEach(d => d.freeTimes = 3);
        GameArchiveManager.GetInstance().SaveLocalData(littleGame, "LittleGame");
        GameWorld.Fresh(folder);
        GameWorld.StartToMainMenu();
        Assert.All(LittleGameModel.GetInstance().LittleGame.detail, d => Assert.Equal(0, d.freeTimes));
    }

    [Fact]
    public void RewardedAdGrantsEnergyOnlyWhenPlayedToTheEnd()
    {
        GameWorld.Fresh();
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Currency { coin = 200, energy = 15 }, "Currency");
        GameWorld.StartToMainMenu();
        Assert.False(AppCenter.GetInstance().fakeAd);

        // 15 + adGetEnergy 10, then a failed ad, then a second ad capped at maxEnergy 30.
        WatchEnergyAd();
        Assert.Equal((25, 1), (Currency().energy, PlayerMonitorModel.GetInstance().PlayerMonitor.watchAdCount));
        AdCtrl.GetInstance().WatchAdResult(false);
        EngineLoop.Frame();
        Assert.Equal((25, 1), (Currency().energy, PlayerMonitorModel.GetInstance().PlayerMonitor.watchAdCount));
        WatchEnergyAd();
        Assert.Equal((30, 2), (Currency().energy, PlayerMonitorModel.GetInstance().PlayerMonitor.watchAdCount));
        Assert.Equal(30, JsonMapper.ToObject<PlayerData_Currency>(GameWorld.Saved("Currency")).energy);
    }

    [Fact]
    public void StartButtonOpensTheHubWithTheServersCurrency()
    {
        GameWorld.Fresh();
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Currency { coin = 345, energy = 12 }, "Currency");
        GameWorld.StartToMainMenu();
        Assert.Contains("[MainMenuWindow]\n  txtInfo: v" + Application.version + "\n", Commands.Screen().Replace("\r", ""));

        Assert.Equal("", Commands.Click("btnStart"));
        string screen = Commands.Screen();
        Assert.DoesNotContain("[MainMenuWindow]", screen);
        Assert.Contains("[NavigationWindow]", screen);
        Assert.Contains("txtCoinCount: 345", screen);
        Assert.Contains("txtEnergyCount: 12", screen);
    }

    static PlayerData_Currency Currency()
    {
        return CurrencyModel.GetInstance().Currency;
    }

    static void Unlock(int marbleId)
    {
        ClientMsgHandler.GetInstance().SendMsg_UnlockMarble(new C2SUnlockMarble { marbleId = marbleId });
    }

    static void ClaimTwice()
    {
        for (int i = 0; i < 2; i++)
        {
            ClientMsgHandler.GetInstance().SendMsg_GetConstTaskReward(new C2SGetConstTaskReward());
            ClientMsgHandler.GetInstance().SendMsg_GetMainTaskReward(new C2SGetMainTaskReward());
        }
    }

    /// <summary>
    /// Waits for the SDK's reward video (OhayooMgr loads one every 10 s while none is loaded),
    /// asks for the energy ad and runs frames until the SDK has played and closed it.
    /// </summary>
    static void WatchEnergyAd()
    {
        GameWorld.WaitForAd();
        int watched = PlayerMonitorModel.GetInstance().PlayerMonitor.watchAdCount;
        AdCtrl.GetInstance().WatchAd(WatchAdType.Energy_AdRecovery);
        GameWorld.RunUntil(() => PlayerMonitorModel.GetInstance().PlayerMonitor.watchAdCount > watched, 1);
    }
}
