using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string NewData()
    {
        return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    }

    /// <summary>Starts the program on the data folder and runs until the lobby is open.</summary>
    static void Open(string data)
    {
        Game.Start(data);
        EngineLoop.Run(1f);
    }

    static string Shown(string name)
    {
        return EngineLoop.SceneObjects.Where(o => o.activeInHierarchy && UiCommands.Path(o.transform).EndsWith(name))
            .Select(o => o.GetComponent<Text>()).First(t => t != null).text;
    }

    static void Tap(string name)
    {
        Commands.Run("tap " + name);
    }

    [Fact]
    public void StartLogsInAndOpensTheLobbyWithThePlayersData()
    {
        string data = NewData();
        Open(data);
        Assert.Equal("LobbyGame", SceneManager.GetActiveScene().name);
        Assert.True(PlayfabController.isInitData);
        Assert.Equal("Remi", Shown("PanelLobby/textName"));
        DataManager.SetGold(1234);
        DataManager.SetHeroLevel(5, 2);
        PlayerPrefs.Save();

        Open(data);
        Assert.Equal("1234", Shown("PanelCoin/textCoin"));
        Assert.Equal("2", Shown("PanelLobby/textLevel"));
        Assert.Equal("0/150", Shown("PanelLobby/textEXPProcess"));
    }
}
