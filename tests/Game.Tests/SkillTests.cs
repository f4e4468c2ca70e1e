using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SkillTests
{
    /// <summary>
    /// Equips the hero in the player's data as the hero screen saves it (skills and passives at level 1), opens a solo
    /// match against a bot as the lobby does, and runs until the bot is in.
    /// </summary>
    static CharacterMainController StartMatch(int hero, int[] skills, int[] passives = null)
    {
        Game.Start(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        EngineLoop.Run(1f);
        DataManager.SetHeroOwned(hero);
        DataManager.SetHeroSelected(hero);
        CharacterData data = DataManager.GetCharacterData(hero);
        for (int i = 0; i < skills.Length; i++)
        {
            DataManager.SetSkillLevel(skills[i], 1);
            data.skills[i] = GameDB.Instance.skillStatManager.GetSkillByID(skills[i]);
        }
        for (int i = 0; i < (passives ?? new int[0]).Length; i++)
        {
            DataManager.SetPassiveLevel(passives[i], 1);
            data.passives[i] = GameDB.Instance.passiveStatManager.GetPassiveById(passives[i]);
        }
        DataManager.SetCharacterData(hero, data);
        GameContext.isLoadLoobyGame = true;
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.PLAY_SOLO, out _));
        PvPGameConfig.PvP_current_gameMode.AllowPlayer = false;
        new GameObject("Lobby").AddComponent<PhotonLobbyEzController>().SetupData();
        SceneManager.LoadScene("PvP_Map1");
        EngineLoop.Frame();
        EngineLoop.Run(12f);
        return PvPManager.MyPlayer;
    }

    /// <summary>An enemy bot with the player's loadout, spawned as the training mode does, standing at (x, y) from the
    /// player; without its AI it stands still.</summary>
    static CharacterMainController Enemy(CharacterMainController me, float x, float y, bool ai = false)
    {
        var bot = PvPManager.Instance.SpawnOfflineBot(5, 0, PvPGameConfig.PlayerProperties_Me.infor);
        bot.GetComponent<OnlineBotAIMainController>().enabled = ai;
        bot.transform.position = me.transform.position + new Vector3(x, y, 0);
        EngineLoop.Frame();
        return bot;
    }

    static CharacterMainController[] Bots()
    {
        return Object.FindObjectsOfType<CharacterMainController>().Where(c => c.gameObject.layer == 11).ToArray();
    }

    [Fact]
    public void Explore()
    {
        var me = StartMatch(5, new[] { 7, 3 });
        foreach (var c in Object.FindObjectsOfType<CharacterMainController>()) System.Console.Error.WriteLine("char " + c.name + " layer " + c.gameObject.layer + " " + c.transform.position);
        System.Console.Error.WriteLine("others " + PvPManager.OtherPlayer.Count + " scene " + SceneManager.GetActiveScene().name);
        var bot = Enemy(me, 2, 0);
        foreach (var c in Object.FindObjectsOfType<CharacterMainController>()) System.Console.Error.WriteLine("char " + c.name + " layer " + c.gameObject.layer + " " + c.transform.position);
        System.Console.WriteLine("me " + me.transform.position + " bot " + bot.transform.position + " bot hp " + bot.HealthController.currentHealth);
    }
}
