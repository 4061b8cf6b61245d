using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FakeServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The developer tools: the cheat window of a program started in debug mode, and
/// the level editor it leads to. Each test runs on a temporary copy of Assets (Application.dataPath),
/// so the levels the editor saves never land in the repository, whatever the test's outcome.
/// </summary>
public class DevToolTests : GameTest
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

    public override void Dispose()
    {
        Scenes.debugMod = false;
        Application.dataPath = repoAssets;
        Directory.Delete(tempProject, true);
        base.Dispose();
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

    /// <summary>
    /// From the main menu, through the cheat window, into the level editor.
    /// </summary>
    void OpenEditor()
    {
        Start(true);
        Click("btnActive");
        Cheat("#SGHDGOTOLEVELEDIT");
        GameWorld.RunUntil(() => UIManager.GetUI<LevelEditorWindow>() != null, 5);
    }

    void Add(string field, string button, int id)
    {
        Type(field, id);
        Click(button);
    }

    [Fact]
    public void ALevelSavedByTheEditorLoadsBackWithTheSameUnits()
    {
        OpenEditor();
        string folder = Path.GetDirectoryName(LevelFile("Normal", TestLevel));
        int shipped = Directory.GetFiles(folder).Length;

        // Refused: no id yet, then an id but no marbles on the field.
        Click("btnLogLevel");
        Type("iptTextLevelId", TestLevel);
        Click("btnLogLevel");
        Assert.Equal(shipped, Directory.GetFiles(folder).Length);

        Type("iptTextLoadLevel", 1);
        Click("btnLoadLevel");
        Add("iptTextMap", "btnAddMap", 1003);
        Add("iptTextObstacle", "btnAddObstacle", 320101);
        Add("iptTextProp", "btnAddProp", 2002);
        Add("iptTextDecorate", "btnAddDecorate", 3001);
        Add("iptTextAIArea", "btnAddAIArea", 4001);
        Add("iptTextLevelRewardUnit", "btnAddLevelRewardUnit", 10101);
        Add("iptTextPlayerMarble01", "btnAddPlayerMarble01", 1001);
        Add("iptTextPlayerMarble02", "btnAddPlayerMarble02", 1002);
        List<string> built = EditorUnits();
        Click("btnLogLevel");
        Click("btnSaveCircle");
        Click("btnSaveWall");

        // Each layout comes back as saved; a Circle layout has no AI areas, a Wall layout neither
        // those nor the second side's marbles.
        foreach (var (load, kept) in new (string, Func<string, bool>)[] { ("btnLoadLevel", u => true),
            ("btnCircleLevel", u => !u.StartsWith("AIArea")), ("btnWallLevel", u => !u.StartsWith("AIArea") && !u.StartsWith("PlayerMarble side 1")) })
        {
            Click("btnClearLevel");
            EngineLoop.Frame();
            Assert.Empty(EditorUnits());
            Type("iptTextLoadLevel", TestLevel);
            Click(load);
            EngineLoop.Frame();
            Assert.Equal(built.Where(kept), EditorUnits());
        }

        // Saving over an existing level asks first.
        Click("btnClearLevel");
        Click("btnLoadLevel");
        Add("iptTextObstacle", "btnAddObstacle", 330101);
        Click("btnLogLevel");
        Assert.Contains("当前已存在该id的关卡文件，是否覆盖文件？", Commands.Screen());
        Assert.DoesNotContain("330101", File.ReadAllText(LevelFile("Normal", TestLevel)));
        Click("btn02");
        Assert.Contains("330101", File.ReadAllText(LevelFile("Normal", TestLevel)));
    }

    /// <summary>
    /// On a fresh start (no level played yet) the editor's layout plays as a test against the AI,
    /// comes back whole when the test is quit, and the editor goes back to the main menu.
    /// </summary>
    [Fact]
    public void TheEditorTestPlaysTheLayoutAndKeepsIt()
    {
        OpenEditor();
        Type("iptTextLoadLevel", 3);
        Click("btnLoadLevel");
        Add("iptTextLevelRewardUnit", "btnAddLevelRewardUnit", 10101);
        List<string> built = EditorUnits();

        Click("btnPlay");
        GameWorld.RunUntil(() => LevelEditorModel.GetInstance().componentLevelStage.CurrGamePlayStage == GamePlayStage.OtherCtrl, 60);
        Assert.Contains("txtTitleRound: 回合: ", Commands.Screen());
        Click("btnShowMenu");
        Click("btnQuit");
        Click("btn02");
        GameWorld.RunUntil(() => UIManager.GetUI<LevelEditorWindow>() != null, 5);
        EngineLoop.Frame();
        Assert.Null(UIManager.GetUI<PVPGamePlayWindow>());
        Assert.Equal(built, EditorUnits());

        Click("btnBack");
        GameWorld.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu" && UIManager.GetUI<NavigationWindow>() != null, 10);
        Assert.Null(UIManager.GetUI<LevelEditorWindow>());
    }
}
