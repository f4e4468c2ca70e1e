using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    /// <summary>Starts the program on a new player and presses "play solo" with no players; the match is on after its intro.</summary>
    static void PlaySolo(int seconds)
    {
        Game.Start(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        EngineLoop.Run(1f);
        DataManager.OnlineConfig.JSONData.Instance.ModeSolo.GameModeData.GameDuration = seconds;
        Commands.Run("tap buttonPlay_solo_noPlayer");
        EngineLoop.Run(8f);
    }

    static string Shown(string name)
    {
        return EngineLoop.SceneObjects.Where(o => o.activeInHierarchy && UiCommands.Path(o.transform).EndsWith(name))
            .Select(o => o.GetComponent<Text>()).First(t => t != null).text;
    }

    static void Run(string format, params object[] args)
    {
        Commands.Run(string.Format(CultureInfo.InvariantCulture, format, args));
    }

    [Fact]
    public void SoloMatchWonAtTheRuneGrantsGoldExpAndAChestBackInTheLobby()
    {
        PlaySolo(30);
        Assert.Equal("PvP_Map1", SceneManager.GetActiveScene().name);
        CharacterMainController me = PvPManager.MyPlayer;
        CharacterMainController bot = PvPManager.OtherPlayer.Single();
        Assert.NotEqual(me.OnlineController.playerData.PlayerInfor.TeamCode, bot.OnlineController.playerData.PlayerInfor.TeamCode);
        Vector3 botStart = bot.transform.position;

        // Walk to the rune in the middle and shoot the bot when it comes near, until the end box shows.
        for (int i = 0; i < 250 && !Commands.Screen().Contains("Button_Confirm"); i++)
        {
            Vector3 toBot = bot.transform.position - me.transform.position;
            if (bot.gameObject.activeInHierarchy && toBot.magnitude < 5)
            {
                Run("fire {0} {1}", toBot.x, toBot.y);
            }
            Run("move {0} {1}", -me.transform.position.x, -me.transform.position.y);
            EngineLoop.Run(0.2f);
        }
        Assert.NotEqual(botStart, bot.transform.position);
        Assert.True(PvPManager.Instance.GetMyTeamScore() > PvPManager.Instance.GetOtherTeamScore());
        Assert.Equal(PvPManager.Instance.GetMyTeamScore().ToString("00"), Shown("HUD_All/Text_scoreL"));
        Assert.Equal("00:00", Shown("Clock/Text_time"));

        Commands.Run("tap Button_Confirm");
        EngineLoop.Run(3f);
        Assert.Equal("5 GOLD", Shown("UI_text_coin"));
        Assert.Equal("SILVER", Shown("UI_text_chest"));
        Commands.Run("tap buttonOk");
        EngineLoop.Run(5f);

        Assert.Equal("LobbyGame", SceneManager.GetActiveScene().name);
        Assert.Equal(5, DataManager.GetGold());
        Assert.Equal("30/100", Shown("PanelLobby/textEXPProcess"));
        Assert.Equal(30, DataManager.GetHeroEXP(DataManager.GetHeroSelected()));
    }
}
