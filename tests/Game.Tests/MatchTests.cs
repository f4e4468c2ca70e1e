using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests
{
    /// <summary>Starts the game and opens the match in this mode as the lobby's solo-without-players button does.</summary>
    static void StartMatch(PvPManager.PvPGameMode mode, bool allowPlayer)
    {
        Game.Start(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        EngineLoop.Run(1f);
        GameContext.isLoadLoobyGame = true;
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(mode, out _));
        PvPGameConfig.PvP_current_gameMode.AllowPlayer = allowPlayer;
        new GameObject("Lobby").AddComponent<PhotonLobbyEzController>().SetupData();
        SceneManager.LoadScene("PvP_Map1");
        EngineLoop.Frame();
    }

    [Fact]
    public void SoloMatchAgainstBotsRunsToItsEnd()
    {
        StartMatch(PvPManager.PvPGameMode.PLAY_SOLO, false);
        EngineLoop.Run(10f);
        Assert.Equal("PvP_Map1", SceneManager.GetActiveScene().name);
        Assert.NotNull(PvPManager.MyPlayer);
        Assert.NotEmpty(PvPManager.OtherPlayer);
    }
}
