/*
 * Checks the player data rules against new data folders from RulesFixture. It covers loadouts and
 * chest slots written through DataManager and GameContext and read back, the online copy that
 * login restores, the online config filled from the title data, and the count of cards ready to
 * upgrade. Login runs the login call and 0.1 s of engine time, then fails unless the callback has
 * run. RulesFixture.Open reopens a saved folder, so reads after it come only from what was stored.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's data: loadouts and chest slots kept in PlayerPrefs, the online copy DataManager
/// pushes and the login reads back, and the online config from the title data.
/// </summary>
public class RulesDataTests
{
    static void Login()
    {
        bool done = false;
        // The callback only sets a flag, and the assert below needs that flag to show the login
        // finished within the run.
        SingletonClass<PlayfabController>.Instance.Login(() => done = true);
        EngineLoop.Run(0.1f);
        Assert.True(done);
    }

    [Fact]
    public void EmptyLoadoutSlotsAreSkippedOnSaveSoTheIdsCloseUp()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        CharacterData loadout = DataManager.GetCharacterData(5);
        // Fills skill slot 1 and passive slot 2, leaving the slots before them empty.
        loadout.skills[1] = GameDB.Instance.skillStatManager.GetSkillByID(3);
        loadout.passives[2] = GameDB.Instance.passiveStatManager.GetPassiveById(2);
        DataManager.SetCharacterData(5, loadout);

        CharacterData back = DataManager.GetCharacterData(5);
        // After the save, skill 3 has moved to slot 0, slot 1 is empty, and passive 2 sits in slot
        // 0.
        Assert.Equal(3, back.skills[0].ID);
        Assert.Null(back.skills[1]);
        Assert.Equal(2, back.passives[0].ID);
    }

    [Fact]
    public void OnlineCopyRestoresDataOnANewDeviceButNotWritesMadeBeforeLogin()
    {
        string data = RulesFixture.Fresh();
        // A gem count written before login is expected not to reach the online copy; the second
        // login reads 0.
        DataManager.SetGem(9);
        Login();
        DataManager.SetGold(300);
        DataManager.IsSoundOn = false;
        DataManager.OnlineConfig.RuneCaptureArea = 2.5f;
        DataManager.PlayerName = "Zed";
        // Runs the engine so the writes made after login are pushed.
        EngineLoop.Run(0.1f);

        // Deleting prefs.json and resetting isInitData leave only the online copy for the second
        // login to read.
        File.Delete(Path.Combine(data, "prefs.json"));
        RulesFixture.Open(data);
        PlayfabController.isInitData = false;
        Login();
        Assert.Equal(300, DataManager.GetGold());
        Assert.False(DataManager.IsSoundOn);
        Assert.Equal(2.5f, DataManager.OnlineConfig.RuneCaptureArea);
        Assert.Equal("Zed", DataManager.PlayerName);
        Assert.Equal(0, DataManager.GetGem());
    }

    [Fact]
    public void LoginWritesTheOnlineConfigFromTheTitleData()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        Login();
        DataManager.OnlineConfig.JSONData modes = DataManager.OnlineConfig.JSONData.Instance;
        Assert.Equal(90, modes.Mode3vs3.GameModeData.GameDuration);
        Assert.Equal(3f, modes.Mode3vs3.GameModeData.RespawnTime);
        Assert.Equal(3f, modes.ModeSolo.GameModeData.RuneCaptureTime);
        // ModeDefault is the same object as Mode3vs3.
        Assert.Same(modes.Mode3vs3, modes.ModeDefault);
        Assert.Equal(new[] { "Careful", "Aggressive" }, Array.ConvertAll(GameDB.Instance.aiStyleManager.aiStyles, s => s.CodeName));
        Assert.Equal(150f, DataManager.gameGlobaleSetting.Matching_TrophieRange);
        string bot = MzU.Randomname();
        // A random bot name comes from either of the two bot name lists.
        Assert.Contains(bot, (DataManager.BotNames + "," + DataManager.BotNames2).Split(','));
    }

    [Fact]
    public void ChestSlotsAreSeededSavedAndReadBack()
    {
        string data = RulesFixture.Fresh();
        RulesFixture.Db();
        // No saved chest: one chest in slot 0, unlocking.
        GameContext.LoadPlayerChestInfo();
        // Assert.Single returns the lone chest, which is used again below.
        PlayerChestInfo first = Assert.Single(GameContext.GetPlayerChestInfo());
        Assert.Equal(0, first.index);
        Assert.True(first.isUnlocking);

        var start = new DateTime(2024, 3, 5, 10, 20, 30);
        // The array holds a null in the middle; after reopening, the two real chests come back
        // with the null dropped.
        GameContext.SaveChestInfo(new[]
        {
            first,
            null,
            new PlayerChestInfo { index = 2, id = 4, isUnlocking = false, timeStartUnlock = start }
        });
        RulesFixture.Open(data);
        GameContext.LoadPlayerChestInfo();
        PlayerChestInfo[] chests = GameContext.GetPlayerChestInfo();
        Assert.Equal(2, chests.Length);
        // The second chest keeps its stored index 2 although it now sits at array position 1, and
        // its unlock start time is kept.
        Assert.Equal(2, chests[1].index);
        Assert.Equal(4, chests[1].id);
        Assert.False(chests[1].isUnlocking);
        Assert.Equal(start, chests[1].timeStartUnlock);
    }

    [Fact]
    public void CardsCountForUpgradeOnlyBelowTheirRarityCapWithEnoughCopies()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        int raised = 0;
        // GetCardUpdate is static, so the counter is cleared at the end to keep it from running in
        // later tests.
        GameContext.GetCardUpdate = () => raised++;
        // Skill 1 (common) level 3 needs 10 copies: has 10, counts. Skill 2 (rare) level 2 needs 4: has 3.
        DataManager.SetSkillLevel(1, 3);
        DataManager.SetSkillCard(1, 10);
        DataManager.SetSkillLevel(2, 2);
        DataManager.SetSkillCard(2, 3);
        // Passive 1 is legendary (cap 5) at level 5: never counts, whatever the rarity of skill 1.
        DataManager.SetPassiveLevel(1, 5);
        DataManager.SetPassiveCard(1, 999);
        // Passive 4 is common at level 4: 20 copies count.
        DataManager.SetPassiveLevel(4, 4);
        DataManager.SetPassiveCard(4, 20);
        // Weapon 6 is epic (cap 8) at level 8: never counts; weapon 5 (common) level 8 with 400 counts.
        DataManager.SetWeaponLevel(6, 8);
        DataManager.SetWeaponCard(6, 999);
        DataManager.SetWeaponLevel(5, 8);
        DataManager.SetWeaponCard(5, 400);

        // Three cards count: skill 1, passive 4 and weapon 5.
        Assert.Equal(3, GameContext.CheckNumberCardUpgrade());
        Assert.Equal(3, DataManager.NumberUpgrade);
        // The callback runs once per check, not once per card.
        Assert.Equal(1, raised);
        GameContext.GetCardUpdate = null;
    }
}
