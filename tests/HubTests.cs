/*
 * Each test seeds save files with GameWorld.Seed or SaveLocalData, then starts the program on them
 * with GameWorld.Fresh(folder) and ToNavigation or StartToMainMenu, so seeding has to come before
 * a start. The folder returned by the first Fresh() call is kept so that a later restart reads the
 * same saves. Actions go through Click, which fails the test on any error text and then advances
 * the engine. Results are checked both on screen and in the JSON the game saved, which Json reads
 * back.
 */
using System;
using FakeServer;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs reached from the navigation window: bag, tasks, energy, ads, settings. Each test drives
/// the game's windows as the host does and reads the save files the game writes.
/// </summary>
public class HubTests : GameTest
{
    /// <summary>
    /// Written as the Guide save by SeedProgress, these nine ids count as finished guides.
    /// </summary>
    const string Guides = "{\"oneTimeGuide\":[101,102,103,201,202,203,301,302,303]}";

    /// <summary>
    /// Parses the file's current saved text each time, so every call sees the game's latest write.
    /// </summary>
    static JsonData Json(string file)
    {
        return JsonMapper.ToObject(GameWorld.Saved(file));
    }

    /// <summary>
    /// A save where the given levels of the first chapter are won and the module guides were seen.
    /// </summary>
    static void SeedProgress(string passLevels, string bag, int coin, int energy)
    {
        // passLevels is spliced into the JSON array as it is, so "" gives an empty list and
        // "10100,10101" gives two ids; only zone 101 is written.
        GameWorld.Seed("Level", "{\"bigRewardPoint\":0,\"levelZones\":[{\"zoneId\":101,\"passLevel\":[" + passLevels + "]}]}");
        // bag is raw marble objects joined by commas, or "" for an empty bag; props is always
        // empty.
        GameWorld.Seed("Bag", "{\"props\":[],\"marbles\":[" + bag + "]}");
        GameWorld.Seed("Currency", "{\"coin\":" + coin + ",\"energy\":" + energy + "}");
        GameWorld.Seed("Guide", Guides);
    }

    static void Click(string name)
    {
        // Commands.Click returns "" on success and otherwise returns an error text, which this
        // assert reports as the failure.
        Assert.Equal("", Commands.Click(name));
        // Half a second of engine time lets the click's effects run before the next step reads the
        // screen or the saves.
        EngineLoop.Run(0.5f);
    }

    /// <summary>
    /// Toasts queue up, each shown for about 2 s: waits for this one to show.
    /// </summary>
    static void AssertNotice(string text)
    {
        // The 6 s limit leaves room for an earlier toast that is still queued ahead of this one;
        // the text must match exactly.
        GameWorld.RunUntil(() => UIManager.GetUI<NoticeWindow>() != null && UIManager.GetUI<NoticeWindow>().GetText("txtContent").text == text, 6);
    }

    static UIItemBagMarble_Rect BagSlot(int row, int slot)
    {
        // Rows count from 0 and slots from 1, so BagSlot(0, 2) is the second marble in the first
        // row.
        return UIManager.GetUI<BagWindow>().transform.Find("warpMarble/Content/UIItemBagMarbleArray_" + row + "/marble_" + slot).GetComponent<UIItemBagMarble_Rect>();
    }

    /// <summary>
    /// The energy window's countdown "体力将在HH:MM:SS后充满" in seconds.
    /// </summary>
    static double SecondsToFull()
    {
        string text = UIManager.GetUI<EnergyRecoveryWindow>().GetText("txtCountDown").text;
        // Only "HH:MM:SS" is left for TimeSpan.Parse, so "00:33:20" gives 2000 s.
        return TimeSpan.Parse(text.Replace("体力将在", "").Replace("后充满", "")).TotalSeconds;
    }

    [Fact]
    public void BagUnlocksAMarbleForItsPriceOnceItsLevelIsWon()
    {
        string folder = GameWorld.Fresh();
        GameWorld.ToNavigation();
        Click("tranBtnBag/btnThis");
        // With no level won, the bag button opens no window and only shows a toast.
        Assert.Null(UIManager.GetUI<BagWindow>());
        AssertNotice("通关“热身赛”后开启弹珠背包");

        // 10100 is now won, with 2 copies of 1002, 3 of 2001 and 230 coins.
        SeedProgress("10100", "{\"marbleId\":1002,\"count\":2},{\"marbleId\":2001,\"count\":3}", 230, 30);
        GameWorld.Fresh(folder);
        NavigationWindow hub = GameWorld.ToNavigation();
        // The hub's bag red point shows because 1002 can be unlocked with the copies and coins
        // held.
        Assert.True(hub.GetGameObject("redPoint_marble").activeSelf);
        Click("tranBtnBag/btnThis");

        // Bag order: owned 1001, then locked 1002, 2001, 2002. 2001 has its copies but too few coins.
        Assert.True(BagSlot(0, 2).redPointItem.gameObject.activeSelf);
        // Slot 3 of row 0 is 2001, which has enough copies but not enough coins.
        Click("UIItemBagMarbleArray_0/marble_3/btnThis");
        Click("btnUnlock");
        AssertNotice("硬币不足，无法解锁。");
        Click("btnCloseMarbleDetail");
        // Row 1 slot 1 is 2002, which has no copies.
        Click("UIItemBagMarbleArray_1/marble_1/btnThis");
        Click("btnUnlock");
        AssertNotice("弹珠数量不足，无法解锁。");
        Click("btnCloseMarbleDetail");
        // The owned 1001 cannot be upgraded before the level named in the toast is won.
        Click("UIItemBagMarbleArray_0/marble_1/btnThis");
        Click("btnUpgrade");
        AssertNotice("通关“第一课”后可以升级弹珠");
        Click("btnCloseMarbleDetail");
        // None of the three refusals spent coins.
        Assert.Equal(230, (int)Json("Currency")["coin"]);

        Click("UIItemBagMarbleArray_0/marble_2/btnThis");
        Click("btnUnlock");
        Click("btnCloseMarbleResult");
        Click("btnCloseMarbleDetail");

        // 230 - 130 means unlocking 1002 cost 100 coins.
        Assert.Equal(130, (int)Json("Currency")["coin"]);
        // 1002 follows the owned 1001 at index 0 of marbleDetails.
        Assert.Equal(1002, (int)Json("Books")["marbleDetails"][1]["marbleId"]);
        // Both copies of 1002 were used up, but its Bag entry stays with count 0.
        Assert.Equal(0, (int)Json("Bag")["marbles"][0]["count"]);
        Assert.Equal("LV. 1", BagSlot(0, 2).txtLevel.text);
        Assert.Equal("未解锁", BagSlot(0, 3).txtLevel.text);
    }

    [Fact]
    public void UpgradePriceGrowsShortCoinsOfferTheAdAndMaxLevelIsRefused()
    {
        GameWorld.Fresh();
        // Two won levels allow upgrading; there are 200 coins and 10 copies of 1001.
        SeedProgress("10100,10101", "{\"marbleId\":1001,\"count\":10}", 200, 30);
        GameWorld.Seed("Books", "{\"marbleDetails\":[{\"marbleId\":1001,\"level\":3}],\"gloveDetails\":{\"findGloves\":[],\"unlockGloves\":[1]},\"useGlove\":1}");
        GameWorld.ToNavigation();
        Click("tranBtnBag/btnThis");
        Click("UIItemBagMarbleArray_0/marble_1/btnThis");

        // Level 3 to 4: 50 + 2 x 25 coins and 1 + 2 x 1 copies; level 4 to 5 would take 125 coins.
        // The result shows the weight it became, 100 + 3 x 5.
        Click("btnUpgrade");
        // The first property row of the result panel shows the new value, colored green.
        Assert.Equal("<color=#61E37C>115</color>", UIManager.GetUI<BagWindow>().GetRectTransform("tranMarbleResult").GetComponent<UIItemMarbleResult>().marbleProptyItems[0].txtValue.text);
        Click("btnCloseMarbleResult");
        Assert.Equal(4, (int)Json("Books")["marbleDetails"][0]["level"]);
        Assert.Equal(100, (int)Json("Currency")["coin"]);
        // 10 - 3 copies leaves 7.
        Assert.Equal(7, (int)Json("Bag")["marbles"][0]["count"]);
        Click("btnUpgrade");
        BagWindow bag = UIManager.GetUI<BagWindow>();
        // 100 coins are below the 125 needed, so the ad upgrade panel opens instead of an upgrade.
        Assert.Equal("硬币不足，无法升级", bag.GetText("txtAdUpgradeInfo").text);
        Assert.Equal(4, (int)Json("Books")["marbleDetails"][0]["level"]);

        // The ad raises it by adUpgradeLevel 2, free, but not past maxMarbleLevel 5.
        GameWorld.WaitForAd();
        Click("btnAdUpgrade");
        Click("btnCloseMarbleResult");
        Assert.Equal(5, (int)Json("Books")["marbleDetails"][0]["level"]);
        // The ad upgrade is free, so the coins stay at 100.
        Assert.Equal(100, (int)Json("Currency")["coin"]);

        Click("btnUpgrade");
        AssertNotice("弹珠已经升到最高等级了。");
        Assert.Equal(5, (int)Json("Books")["marbleDetails"][0]["level"]);
        // A refused upgrade at max level takes no copies either.
        Assert.Equal(7, (int)Json("Bag")["marbles"][0]["count"]);
        Click("btnCloseMarbleDetail");
        Assert.Equal("MAX", BagSlot(0, 1).txtUpgradeNeed.text);
    }

    [Fact]
    public void FinishedTaskPaysOnceInTaskWindowAndTheNextFollows()
    {
        GameWorld.Fresh();
        SeedProgress("10100", "{\"marbleId\":1002,\"count\":2}", 230, 30);
        NavigationWindow hub = GameWorld.ToNavigation();

        // Unlocking 1002 through the controller finishes the main task, shown as 1/1 on the hub.
        BooksCtrl.GetInstance().Send_UnlockMarble(1002);
        Assert.Equal("1/1", hub.GetGameObject("mainTaskPop").GetComponent<UIItemTaskPop>().txtProgress.text);
        Click("btnTask");
        // The button is held so it can be pressed again after it is hidden.
        Button claim = UIManager.GetUI<TaskWindow>().transform.Find("mainTaskItem/tranGet/btnGetNormal").GetComponent<Button>();
        Click("mainTaskItem/tranGet/btnGetNormal");

        Assert.NotNull(UIManager.GetUI<RewardWindow>());
        Assert.Equal(230, (int)Json("Currency")["coin"]);
        // Claiming moves the main task on to 2001.
        Assert.Equal(2001, (int)Json("Task")["mainTask"]["taskId"]);
        Assert.Equal("将新手弹珠升到2级", UIManager.GetUI<TaskWindow>().transform.Find("mainTaskItem").GetComponent<UIItemTaskDetail>().txtTaskDesc.text);
        Assert.False(claim.isActiveAndEnabled);
        // Invoking onClick directly skips the inactive check and shows a second claim pays
        // nothing.
        claim.onClick.Invoke();
        EngineLoop.Run(0.5f);
        Assert.Equal(230, (int)Json("Currency")["coin"]);
    }

    [Fact]
    public void EnergyRecoversForTheTimeClosedUpToTheMaximum()
    {
        string folder = GameWorld.Fresh();
        // The first start creates the save files that are overwritten before the second start.
        GameWorld.StartToMainMenu();
        GameWorld.Fresh(folder);
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Currency { coin = 200, energy = 20 }, "Currency");
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_EnergyRecovery { markTime = DateTime.Now.AddSeconds(-1000) }, "EnergyRecovery");

        // 1000 s closed at one energy per 300 s: +3, and 100 s towards the next one.
        GameWorld.ToNavigation();
        Assert.Equal(23, (int)Json("Currency")["energy"]);
        Click("btnEnergyRecovery");
        EnergyRecoveryWindow window = UIManager.GetUI<EnergyRecoveryWindow>();
        Assert.Equal("23", window.GetText("txtCurr").text);
        // 30 - 23 = 7 energy to go, with 100 s already counted, gives 2000 s; the 15 s lower slack
        // covers time spent starting.
        Assert.InRange(SecondsToFull(), 7 * 300 - 100 - 15, 7 * 300 - 100);
        // 200 more seconds complete the 300 s for one energy.
        EngineLoop.Run(200);
        Assert.Equal("24", window.GetText("txtCurr").text);

        GameWorld.Fresh(folder);
        // A day away is far more than the 6 missing energy, so the restart fills to the cap of 30.
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_EnergyRecovery { markTime = DateTime.Now.AddDays(-1) }, "EnergyRecovery");
        GameWorld.StartToMainMenu();
        Assert.Equal(30, (int)Json("Currency")["energy"]);
    }

    [Fact]
    public void AdPaysOnlyAfterItPlaysAndAMissingAdPaysNothing()
    {
        GameWorld.Fresh();
        // With no level won and an empty bag, 5 energy leaves 25 missing: 25 x 300 = 7500 s.
        SeedProgress("", "", 200, 5);
        GameWorld.ToNavigation();
        Click("btnEnergyRecovery");
        Assert.InRange(SecondsToFull(), 25 * 300 - 15, 25 * 300);

        // Releasing the loaded ad makes the next show request fail.
        OhayooMgr.GetInstance().ReleaseAdObject();
        Click("btnAdEnd");
        Assert.Equal("广告还没有准备好，请稍后再试。", UIManager.GetUI<WarnPageWindow>().GetText("txtContent").text);
        // btn02 closes the warning; no energy is paid and no watch is counted.
        Click("btn02");
        Assert.Equal(5, (int)Json("Currency")["energy"]);
        Assert.Equal(0, (int)Json("PlayerMonitor")["watchAdCount"]);

        // The SDK loaded an ad meanwhile; shown, it plays to the end.
        Click("btnAdEnd");
        // The ad pays 10 energy, 5 to 15, and closes the energy window.
        Assert.Equal(15, (int)Json("Currency")["energy"]);
        Assert.NotNull(UIManager.GetUI<RewardWindow>());
        Assert.Null(UIManager.GetUI<EnergyRecoveryWindow>());

        // With fakeAd set, the game's own FakeAdWindow is shown instead of the SDK ad.
        AppCenter.GetInstance().fakeAd = true;
        Click("btnEnergyRecovery");
        Assert.InRange(SecondsToFull(), 15 * 300 - 2, 15 * 300);
        Click("btnAdEnd");
        FakeAdWindow fake = UIManager.GetUI<FakeAdWindow>();
        // The fake ad pauses the game, and its close button stays hidden at first.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(fake.GetButton("btnClose").gameObject.activeSelf);
        EngineLoop.Run(3);
        // Nothing is paid while the fake ad is open; closing it pays and restores timeScale.
        Assert.Equal(15, (int)Json("Currency")["energy"]);
        Click("btnClose");
        Assert.Equal(25, (int)Json("Currency")["energy"]);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, (int)Json("PlayerMonitor")["watchAdCount"]);

        // An ad that the SDK reports unfinished pays nothing; the next one fills up to 30, no more.
        AppCenter.GetInstance().fakeAd = false;
        // An unfinished result is fed in directly, and one frame lets it settle.
        AdCtrl.GetInstance().WatchAdResult(false);
        EngineLoop.Frame();
        Assert.Equal(25, (int)Json("Currency")["energy"]);
        GameWorld.WaitForAd();
        AdCtrl.GetInstance().WatchAd(WatchAdType.Energy_AdRecovery);
        GameWorld.RunUntil(() => (int)Json("PlayerMonitor")["watchAdCount"] == 3, 1);
        // 25 + 10 would be 35, so the ad stops at the cap of 30.
        Assert.Equal(30, (int)Json("Currency")["energy"]);
    }

    [Fact]
    public void SettingsAreSavedAppliedAndSurviveARestartAndQuitAsksFirst()
    {
        string folder = GameWorld.Fresh();
        GameWorld.ToNavigation();
        AudioSource bgm = GameObject.Find("BackGroundMusic").GetComponent<AudioSource>();
        Click("btnSetting");
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, UIManager.GetUI<SettingWindow>().GetText("txtUID").text);
        // Commands.Type sets the slider, and the music volume follows at once.
        Assert.Equal("", Commands.Type("sliderBgm", "0.4"));
        Assert.Equal(0.4f, bgm.volume, 3);
        Click("btnBgm");
        Assert.False(bgm.isPlaying);
        Click("btnSound");
        Click("btnVibration_1");
        Click("btnBack");

        // The restart checks that the settings were saved and are applied again on start.
        GameWorld.Fresh(folder);
        GameWorld.ToNavigation();
        JsonData saved = Json("AppSetting");
        Assert.False((bool)saved["enableBgm"]);
        // The volume is saved as a whole percentage: 0.4 becomes 40.
        Assert.Equal(40, (int)saved["bgmVoice"]);
        Assert.False((bool)saved["enableSound"]);
        Assert.False((bool)saved["enableVibration"]);
        Assert.False(GameObject.Find("BackGroundMusic").GetComponent<AudioSource>().isPlaying);
        Click("btnSetting");
        Assert.Equal(0.4f, UIManager.GetUI<SettingWindow>().GetSlider("sliderBgm").value, 3);

        Click("btnQuit");
        // btnQuit only asks; btn01 cancels and btn02 confirms the quit.
        Assert.False(Application.QuitRequested);
        Click("btn01");
        Assert.False(Application.QuitRequested);
        Click("btnQuit");
        Click("btn02");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void HelpShowsItsTextAndAZoneUnlockIsNoticedOnce()
    {
        string folder = GameWorld.Fresh();
        GameWorld.ToNavigation();
        Click("btnHelp");
        Assert.StartsWith("弹珠玩法说明\n1. ", UIManager.GetUI<HelpInfoWindow>().GetText("txtInfo").text);
        Click("btnClose");
        Assert.Null(UIManager.GetUI<HelpInfoWindow>());

        // As the result window does after the last main level of chapter 101 is won.
        GameWorld.Seed("Level", "{\"bigRewardPoint\":0,\"levelZones\":[{\"zoneId\":101,\"passLevel\":[10100,10101,10102,10103,10104]},{\"zoneId\":102,\"passLevel\":[]}]}");
        GameWorld.Fresh(folder);
        GameWorld.StartToMainMenu();
        // After the save shows zone 101 finished, zone 102's unlock notice is pending until it is
        // shown once.
        Assert.True(OneNoticeCtrl.GetInstance().GetNeedNoticeZoneUnlock(102));
        OneNoticeCtrl.GetInstance().SendShowNotice_ZoneUnlock(102);
        Assert.False(OneNoticeCtrl.GetInstance().GetNeedNoticeZoneUnlock(102));
        // Showing the notice saves the zone id, so it is not noticed again.
        Assert.Equal(102, (int)Json("OneNotice")["unlockZoneNoticeId"][0]);
    }
}
