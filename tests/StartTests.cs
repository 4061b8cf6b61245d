using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: from the first scene to the main menu through the host's scene table.
/// </summary>
public class StartTests
{
    [Fact]
    public void FirstSceneReachesMainMenuLoggedIn()
    {
        string folder = GameWorld.Fresh();
        GameWorld.StartToMainMenu();

        Assert.Contains("txtInfo: v" + Application.version, Commands.Screen());
        Assert.True(File.Exists(Path.Combine(folder, "LocalFile/PlayerData/ExternalVersion004/Currency")));
    }
}
