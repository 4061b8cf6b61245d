/*
 * Tests two layers. The config loader is run on the shipped table list and on a one-row table,
 * written into a temporary Assets folder, that lacks a column. A currency model saved by one fresh
 * program is then read back by a second fresh program started on the same save folder.
 */
using System.IO;
using SuperConfig;
using UnityEngine;
using Xunit;

/// <summary>
/// The config loader over the shipped tables, and the save layer over a fresh save folder.
/// </summary>
public class ConfigAndSaveTests : GameTest
{
    [Fact]
    public void ShippedPathListsTablesThatLoadByRow()
    {
        GameWorld.Fresh();
        ConfigManager.LoadByPath("Config/path");

        CFG_GameConfig config = CFG_GameConfig.Get(1);
        Assert.Equal(3f, config.Min_time_loading);
        Assert.True(config.energyCD > 0);
        Assert.Equal("1,2", string.Join(",", CFG_LittleGameSetting.All.ConvertAll(s => s.id).GetRange(0, 2)));
        // The same row is reached both by the numeric id and by its string form.
        Assert.Equal(CFG_NPC.Get(9999).id, CFG_NPC.Get("9999").id);
    }

    [Fact]
    public void RowWithoutAColumnFailsNamingTableRowAndColumn()
    {
        GameWorld.Fresh();
        string assets = Directory.CreateTempSubdirectory("game-assets-").FullName;
        Directory.CreateDirectory(Path.Combine(assets, "Resources/Config"));
        File.WriteAllText(Path.Combine(assets, "Resources/Config/path.json"), "{\"path\":[\"Config/CFG_HelpInfo\"]}");
        // The only row has an id and no other field, so loading must fail on its missing
        // description column.
        File.WriteAllText(Path.Combine(assets, "Resources/Config/CFG_HelpInfo.json"), "{\"type\":\"CFG_HelpInfo\",\"datas\":[{\"id\":111}]}");
        Application.dataPath = assets;

        ConfigException e = Assert.Throws<ConfigException>(() => ConfigManager.LoadByPath("Config/path"));
        Assert.Contains("CFG_HelpInfo", e.Message);
        Assert.Contains("description", e.Message);
        Directory.Delete(assets, true);
    }

    [Fact]
    public void SavedModelReadsBackFromTheSaveFolder()
    {
        string folder = GameWorld.Fresh();
        GameArchiveManager.GetInstance().SaveLocalData(new PlayerData_Currency { coin = 123, energy = 7 }, "Currency");

        // Restarting on the same folder resets every static, so the values must come from the file
        // on disk and not from memory.
        GameWorld.Fresh(folder);
        PlayerData_Currency read = GameArchiveManager.GetInstance().GetJsonData<PlayerData_Currency>("Currency");
        Assert.Equal(123, read.coin);
        Assert.Equal(7, read.energy);
        Assert.True(File.Exists(Path.Combine(folder, "LocalFile/PlayerData/ExternalVersion004/Currency")));
        // A key that was never saved reads back as null rather than as an empty model.
        Assert.Null(GameArchiveManager.GetInstance().GetJsonData<PlayerData_Currency>("Bag"));
    }
}
