using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutTests : System.IDisposable
{
    /// <summary>The next test starts from the sign-in again, not in the scene these tests left for.</summary>
    public void Dispose()
    {
        PlayfabController.isInitData = false;
        LoadingSceneManager.LoadScene("LobbyGame");
        Time.timeScale = 1;
        GameContext.isDisableEscape = false;
    }

    /// <summary>A first start on a new data folder (the sign-in and the next scene are static).</summary>
    static void Start()
    {
        PlayfabController.isInitData = false;
        LoadingSceneManager.LoadScene("LobbyGame");
        Time.timeScale = 1;
        Game.Start(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        EngineLoop.Run(1f);
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    /// <summary>The first run: the name panel refuses a name under three characters, then saves one and loads the
    /// tutorial match.</summary>
    [Fact]
    public void FirstRunAsksForANameThenLoadsTheTutorialMatch()
    {
        Start();
        Assert.Contains("Welcome, hero! What is your name?", Commands.Screen());
        Run("type inputPlayerName Al", "tap buttonPlayerName", "wait 2");
        Assert.Contains("Not Valid Name", Commands.Screen());
        Assert.False(DataManager.IsSetPlayerName());
        Run("tap yesButton", "type inputPlayerName Alex", "tap buttonPlayerName", "wait 3");
        Assert.Equal("PvP_Map1", SceneManager.GetActiveScene().name);
        Assert.Equal("Alex", DataManager.PlayerName);
        Assert.True(DataManager.IsSetPlayerName());
        Assert.Equal(PvPManager.PvPGameMode.TUT, PvPManager.Instance.MyPvPGameMode);
    }

    /// <summary>The tutorial match: walk to the marker, shoot the dummies, then the bot; it records tutorial 1 and
    /// returns to the lobby, where the menu spotlight begins.</summary>
    [Fact]
    public void TutorialMatchEndsInTheLobbyWithTutorialOneDone()
    {
        Start();
        Run("type inputPlayerName Alex", "tap buttonPlayerName", "wait 6");
        Assert.Contains("Walk to the marker", Commands.Screen());
        Run("move 1 0", "wait 0.4", "move 0 0");
        Assert.Contains("Shoot the two dummies", Commands.Screen());
        Run("fire 2 0.1", "wait 1.5", "fire 2 0.1", "wait 1.5");
        Assert.DoesNotContain("Dummy1/textHealth", Commands.Screen());
        Assert.Contains("Shoot the two dummies", Commands.Screen());
        Run("fire 2 -1.1", "wait 1.5", "fire 2 -1.1", "wait 1.5", "fire 2 -1.1", "wait 1.5");
        Assert.Contains("This one moves", Commands.Screen());
        for (int i = 0; i < 60 && SceneManager.GetActiveScene().name == "PvP_Map1"; i++)
        {
            Run("fire 2.7 -0.5", "wait 0.6");
        }
        Assert.Equal("LobbyGame", SceneManager.GetActiveScene().name);
        Assert.True(DataManager.IsCompleleTut(1));
        Assert.Contains("Open your hero here.", Commands.Screen());
    }

    /// <summary>The menu spotlight walks the hero screen: weapon tab, the Blaster, its upgrade, back to the lobby.</summary>
    [Fact]
    public void MenuTutorialUpgradesTheBlasterAndIsRecorded()
    {
        Start();
        DataManager.CompleteTut(1);
        SceneManager.LoadScene("LobbyGame");
        Run("wait 1");
        for (int i = 0; i < 12 && GameObject.Find("TUT_CanvasMenu") != null; i++)
        {
            Run("tap buttonTut", "wait 0.5");
        }
        Assert.True(DataManager.IsCompleleTut(3));
        Assert.Equal(1, DataManager.GetWeaponLevel(5));
        Assert.DoesNotContain("pack1/buttonPack", Commands.Screen());
        Assert.DoesNotContain("objPanelText/textTut", Commands.Screen());
    }

    /// <summary>Test_Tut replays the tutorial match (its Dash not owned: saved level 0); once tutorial 1 is done the
    /// in-match tutorial starts with the offline start (StartGame) and pauses the game on its first step.</summary>
    [Fact]
    public void InMatchTutorialStartsOfflineAfterTutorialOne()
    {
        Start();
        DataManager.CompleteTut(1);
        SceneManager.LoadScene("LobbyGame");
        Run("wait 1", "tap Test_Tut", "wait 6");
        Assert.Equal(PvPManager.PvPGameMode.TUT, PvPManager.Instance.MyPvPGameMode);
        Assert.Equal(PvPManager.MyPlayer.MoveController, GUIManager.Instance.miniMap.playerMove);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Your team and the enemies are up here.", Commands.Screen());
        for (int i = 0; i < 4; i++)
        {
            Run("tap buttonClose");
        }
        Assert.True(DataManager.IsCompleleTut(2));
        Assert.Equal(1f, Time.timeScale);

        // The rune steps: the camera goes to a rune that appears, then the player takes it.
        ItemRune rune = new GameObject("Rune").AddComponent<ItemRune>();
        GameEvent.PvPEvent.RuneAppear.Instance.Rune = rune;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.RuneAppear.Instance);
        Run("wait 1.5");
        Assert.Contains("A rune has appeared!", Commands.Screen());
        Run("tap buttonClose");
        GameEvent.PvPEvent.ItemRuneUpdateTaker.Instance.itemRune = rune;
        GameEvent.PvPEvent.ItemRuneUpdateTaker.Instance.character = PvPManager.MyPlayer;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.ItemRuneUpdateTaker.Instance);
        Assert.Contains("You have the rune. Stay alive!", Commands.Screen());
    }

    /// <summary>In the tutorial match the player respawns once (its avatar counts it down) and an enemy stays down.</summary>
    [Fact]
    public void TutorialDeathsRespawnThePlayerOnceAndNoEnemy()
    {
        Start();
        Run("type inputPlayerName Alex", "tap buttonPlayerName", "wait 6");
        CharacterMainController me = PvPManager.MyPlayer;
        CharacterMainController bot = PvPManager.Instance.SpawnOfflineBot(6, 0, PvPGameConfig.PlayerProperties_Me.infor);
        int mySpawns = 0, botSpawns = 0;
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterSpawn>(e =>
        {
            mySpawns += e.character == me ? 1 : 0;
            botSpawns += e.character == bot ? 1 : 0;
        });
        bot.Die(me);
        me.HealthController.Die();
        Run("wait 0.1");
        Assert.Contains("Ally0/panelRespawn/textTimeRespawn = 2", Commands.Screen());
        Run("wait 8");
        Assert.DoesNotContain("textTimeRespawn", Commands.Screen());
        Assert.Equal(1, mySpawns);
        Assert.Equal(0, botSpawns);
        Assert.False(bot.gameObject.activeSelf);
    }
}
