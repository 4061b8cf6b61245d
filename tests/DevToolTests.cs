using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FakeServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The developer tools (jobs J31, J32): the cheat window of a program started in debug mode, and
/// the level editor it leads to. Each test runs on a temporary copy of Assets (Application.dataPath),
/// so the levels the editor saves never land in the repository, whatever the test's outcome.
/// </summary>
public class DevToolTests : IDisposable
{
    const int TestLevel = 901;

    readonly string repoAssets = Application.dataPath;
    readonly string tempProject = Directory.CreateTempSubdirectory("game-assets-").FullName;

    public DevToolTests()
    {
        foreach (string file in Directory.GetFiles(repoAssets, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(tempProject, "Assets", Path.GetRelativePath(repoAssets, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
    }

    public void Dispose()
    {
        Scenes.debugMod = false;
        Application.dataPath = repoAssets;
        Directory.Delete(tempProject, true);
    }

    /// <summary>
    /// A fresh program on the temporary Assets (set after GameWorld.Fresh, which puts every static
    /// of the game back), started to the main menu with the host's --debug flag or without it.
    /// </summary>
    void Start(bool debug)
    {
        GameWorld.Fresh();
        Application.dataPath = Path.Combine(tempProject, "Assets");
        Scenes.debugMod = debug;
        GameWorld.StartToMainMenu();
    }

    static void Cheat(string code)
    {
        Assert.Equal("", Commands.Type("CodeInputField", code));
        Assert.Equal("", Commands.Click("btnSureCheat"));
    }

    static void Type(string field, object value)
    {
        Assert.Equal("", Commands.Type(field, value.ToString()));
    }

    static void Click(string button)
    {
        Assert.Equal("", Commands.Click(button));
    }

    static string LevelFile(string type, int id)
    {
        return Path.Combine(Application.dataPath, "Resources/LocalFile/LevelScene/Level_" + type + "_" + id + ".asset");
    }

    /// <summary>
    /// The units placed in the editor: type, config id (a marble: its side) and position.
    /// </summary>
    static List<string> EditorUnits()
    {
        return LevelEditorModel.GetInstance().componentLevelUnit.TotalGameUnitCtrl.Values
            .Select(c => c.unitInfo.unitType + " " + (c is PlayerMarbleCtrl marble ? "side " + LevelEditorModel.GetInstance().GetPlayerIndex(marble.unitInfo.ownerPlayer.PlayerId) : c.unitInfo.staticId.ToString())
                + " " + c.transform.localPosition)
            .OrderBy(s => s, StringComparer.Ordinal).ToList();
    }

    [Fact]
    public void ACheatCodeTypedInTheWindowActsOnlyInDebugMode()
    {
        Start(true);
        Click("btnActive");
        Cheat("#SGHDADDCOIN_100");
        Assert.Equal(300, CurrencyModel.GetInstance().Currency.coin);
        Cheat("#SGHDNOSUCHCODE");
        EngineLoop.Run(0.2f);
        Assert.Contains("未识别神秘代码!", Commands.Screen());

        Start(false);
        Assert.DoesNotContain("[CheatWindow]", Commands.Screen());
        Assert.False(CheatMgr.GetInstance().DoCheat("#SGHDADDCOIN_100"));
        Assert.Equal(200, CurrencyModel.GetInstance().Currency.coin);
    }

    [Fact]
    public void ALevelSavedByTheEditorLoadsBackWithTheSameUnits()
    {
        Start(true);
        Click("btnActive");
        Cheat("#SGHDGOTOLEVELEDIT");
        GameWorld.RunUntil(() => UIManager.GetUI<LevelEditorWindow>() != null, 5);

        Type("iptTextLoadLevel", 1);
        Click("btnLoadLevel");
        foreach (var (field, button, id) in new[] { ("iptTextObstacle", "btnAddObstacle", 320101), ("iptTextDecorate", "btnAddDecorate", 3001),
            ("iptTextLevelRewardUnit", "btnAddLevelRewardUnit", 10101), ("iptTextAIArea", "btnAddAIArea", 4001) })
        {
            Type(field, id);
            Click(button);
        }
        List<string> built = EditorUnits();
        Type("iptTextLevelId", TestLevel);
        Click("btnLogLevel");
        Assert.True(File.Exists(LevelFile("Normal", TestLevel)));

        Click("btnClearLevel");
        EngineLoop.Frame();
        Assert.Empty(EditorUnits());
        Type("iptTextLoadLevel", TestLevel);
        Click("btnLoadLevel");
        EngineLoop.Frame();
        Assert.Equal(built, EditorUnits());
    }
}
