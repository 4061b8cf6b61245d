using System;
using System.IO;
using System.Linq;
using FakeServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The hawker's fruit game and gift box, the gift girl, stories, guides and the 06:00 refresh, from
/// the navigation window as a player reaches them. The app clock is moved the way a device's is: the
/// program spends time in the background and comes back to the front (host command "away").
/// </summary>
public class NpcStoryTests
{
    const string Skipped = "101,201,301,401,501,601";

    /// <summary>
    /// A fresh program on a save that has passed these levels of the first zone and finished the
    /// given guides, started to the navigation window at 09:00 of the app clock (the stall is open,
    /// the gift girl is off work).
    /// </summary>
    static string Start(string passed, int coin = 200, string guides = Skipped, string hawker = null)
    {
        string folder = GameWorld.Fresh();
        Seed(folder, "Currency", "{\"coin\":" + coin + ",\"energy\":30}");
        Seed(folder, "Level", "{\"bigRewardPoint\":0,\"levelZones\":[{\"zoneId\":101,\"passLevel\":[" + passed + "]}]}");
        Seed(folder, "Guide", "{\"oneTimeGuide\":[" + guides + "]}");
        if (hawker != null)
        {
            Seed(folder, "NPCHawker", hawker);
        }
        GameWorld.StartToMainMenu();
        Commands.Click("btnStart");
        GameWorld.RunUntil(() => UIManager.GetUI<NavigationWindow>() != null, 5);
        return folder;
    }

    static void Seed(string folder, string file, string json)
    {
        string path = Path.Combine(folder, "LocalFile/PlayerData/ExternalVersion004", file);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, json);
    }

    static void AdReady()
    {
        GameWorld.RunUntil(() => OhayooMgr.GetInstance().IsRewardAdLoaded, 15);
    }

    static int Coin => CurrencyModel.GetInstance().Currency.coin;

    [Fact]
    public void FruitGameRoundChargesItsPriceAndPaysASlotNotWonBefore()
    {
        Start("10100,10101", 30);
        Commands.Run("away 09:00");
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
        AdReady();
        Commands.Click("btnPlay");
        GameWorld.RunUntil(() => game.getIndex.Count == 2, 1);
        Assert.NotEqual(first, game.getIndex[1]);
        Assert.Equal(coin + CFG_Reward.Get(game.marbleLib[game.getIndex[1]]).coin, Coin);
    }
}
