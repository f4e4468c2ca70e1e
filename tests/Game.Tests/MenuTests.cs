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

    [Fact]
    public void HeroScreenSelectsAnOwnedHeroAndShowsItInTheLobby()
    {
        string data = NewData();
        Open(data);
        DataManager.SetHeroOwned(1);
        Tap("buttonEquip");
        Tap("btHero_Lumi/toggleSelect");
        Assert.Equal(5, DataManager.GetHeroSelected());
        Tap("btHero_Bruno/toggleSelect");
        Assert.Equal(1, DataManager.GetHeroSelected());
        Assert.Equal("Bruno", Shown("PanelCharacterData/textNameHero"));
        Tap("buttonLobby");
        Assert.Equal("Bruno", Shown("PanelLobby/textName"));

        Open(data);
        Assert.Equal("Bruno", Shown("PanelLobby/textName"));
    }

    [Fact]
    public void SkillsArePutInTheTwoSlotsAndTakenOffPerHero()
    {
        string data = NewData();
        Open(data);
        DataManager.SetSkillLevel(1, 1);
        DataManager.SetSkillLevel(2, 1);
        DataManager.SetSkillLevel(3, 1);
        Open(data);
        Tap("buttonEquip");
        Tap("BtnSkill_Dash/buttonEquip");
        Tap("BtnSkill_Burn Grenade/buttonEquip");
        Assert.Equal(new[] { 1, 3 }, DataManager.GetCharacterData(5).skills.Select(s => s.ID));
        Assert.False(Find("BtnSkill_Heal Bomb/buttonEquip").GetComponent<Button>().interactable);
        Tap("BtnSkill_Dash/buttonUnequip");
        Assert.Equal(new[] { 3 }, DataManager.GetCharacterData(5).skills.Where(s => s != null).Select(s => s.ID));

        Open(data);
        Assert.Equal(new[] { 3 }, DataManager.GetCharacterData(5).skills.Where(s => s != null).Select(s => s.ID));
        Assert.All(DataManager.GetCharacterData(1).skills, s => Assert.Null(s));
    }

    [Fact]
    public void ShopChestIsPaidWithGemsAndGrantsGoldAndCards()
    {
        string data = NewData();
        Open(data);
        DataManager.SetGem(100);
        Tap("buttonShop");
        Tap("ChestPack(Clone)/buttonPackage#1");
        Tap("buttonUnlock");
        Assert.Equal(70, DataManager.GetGem());
        Assert.True(DataManager.GetGold() >= 50);
        Assert.True(DataManager.NumberNew > 0);
        DataManager.SetGem(10);
        Tap("ChestPack(Clone)/buttonPackage#2");
        Tap("buttonUnlock");
        Assert.Equal(10, DataManager.GetGem());
    }

    static GameObject Find(string name)
    {
        return EngineLoop.SceneObjects.First(o => o.activeInHierarchy && UiCommands.Path(o.transform).EndsWith(name));
    }
}
