using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>A new data folder of a player who has been through the name and hero-screen tutorials.</summary>
    static string NewData()
    {
        // A random temp name gives each test its own folder, so no test reads another's saved
        // progress.
        string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Game.Start(data);
        DataManager.CompleteTut(1);
        DataManager.CompleteTut(3);
        // Writes the tutorial flags to disk; Open later starts on this folder and must find them
        // there.
        PlayerPrefs.Save();
        return data;
    }

    /// <summary>Starts the program on the data folder, as a new process (no listeners left on the game's static events),
    /// and runs until the lobby is open.</summary>
    static void Open(string data)
    {
        // GetFields() with no binding flags returns public fields only, and the Where keeps the
        // static ones of a delegate type. Other public statics keep their values across Open,
        // which is why isDisableEscape is reset by hand below.
        foreach (var f in typeof(GameDelegate).GetFields().Concat(typeof(GameContext).GetFields()).Where(f => f.IsStatic && typeof(System.Delegate).IsAssignableFrom(f.FieldType)))
        {
            // Null on a static field drops every subscriber at once, so handlers added by objects
            // from the previous run are not called again.
            f.SetValue(null, null);
        }
        GameContext.isDisableEscape = false;
        // Queued before Game.Start; the first test checks that the active scene afterwards is
        // LobbyGame.
        LoadingSceneManager.LoadScene("LobbyGame");
        Game.Start(data);
        EngineLoop.Run(1f);
    }

    static string Shown(string name)
    {
        // The match is on the path's suffix as a string, not by whole segments, and First takes
        // the earliest active match in SceneObjects order. It throws when no active object with a
        // Text matches.
        return EngineLoop.SceneObjects.Where(o => o.activeInHierarchy && UiCommands.Path(o.transform).EndsWith(name))
            .Select(o => o.GetComponent<Text>()).First(t => t != null).text;
    }

    static void Tap(string name)
    {
        // Commands.Run returns a bool, as the last test shows, but it is discarded here, so a tap
        // that reaches nothing does not fail on this line.
        Commands.Run("tap " + name);
    }

    [Fact]
    public void StartLogsInAndOpensTheLobbyWithThePlayersData()
    {
        string data = NewData();
        Open(data);
        Assert.Equal("LobbyGame", SceneManager.GetActiveScene().name);
        Assert.True(PlayfabController.isInitData);
        // A new player's lobby shows Remi, which is hero 5 in the later tests.
        Assert.Equal("Remi", Shown("PanelLobby/textName"));
        DataManager.SetGold(1234);
        DataManager.SetHeroLevel(5, 2);
        PlayerPrefs.Save();

        // The second Open on the same folder shows the saved gold, hero level and experience
        // values that were set after the first Open.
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
        // Only hero 1 (Bruno) was made owned, so tapping Lumi leaves the selection at 5 and
        // tapping Bruno then moves it to 1.
        Tap("btHero_Lumi/toggleSelect");
        Assert.Equal(5, DataManager.GetHeroSelected());
        Tap("btHero_Bruno/toggleSelect");
        Assert.Equal(1, DataManager.GetHeroSelected());
        Assert.Equal("Bruno", Shown("PanelCharacterData/textNameHero"));
        Assert.True(Find("BtnSkill_Shield/buttonEquip").GetComponent<Button>().interactable);
        Tap("tabStat");
        // The stats tab is expected to show these two row titles for Bruno, compared together as
        // one tuple.
        Assert.Equal(("DAMAGE", "RANGE"), (Shown("PanelHeroStats/detail1/textTitle"), Shown("PanelHeroStats/detail2/textTitle")));
        Tap("buttonLobby");
        Assert.Equal("Bruno", Shown("PanelLobby/textName"));

        // After the restart the lobby still names Bruno, so the selection was saved.
        Open(data);
        Assert.Equal("Bruno", Shown("PanelLobby/textName"));
    }

    [Fact]
    public void OneTapOnAHeroSelectsItAndOnlyTheSelectedTabsListShows()
    {
        Open(NewData());
        DataManager.SetHeroOwned(1);
        DataManager.SetHeroOwned(5);
        Tap("buttonEquip");
        // Of the five list panels only the skill list is active when the hero screen opens; Find
        // matches inactive objects too, so activeSelf is meaningful here.
        Assert.Equal(new[] { "PanelListSkill" }, new[] { "PanelListSkill", "PanelListWeapon", "PanelListPassive", "PanelListSkin", "PanelHeroStats" }
            .Where(n => Find(n).activeSelf));
        Tap("btHero_Bruno/toggleSelect");
        Tap("btHero_Remi/toggleSelect");
        Assert.Equal((5, "Remi"), (DataManager.GetHeroSelected(), Shown("PanelCharacterData/textNameHero")));
        // After Bruno then Remi, hero 5 is selected and Bruno's toggle is no longer on, so one tap
        // selects and the previous toggle is cleared.
        Assert.False(Find("btHero_Bruno/toggleSelect").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void SkillsArePutInTheTwoSlotsAndTakenOffPerHero()
    {
        string data = NewData();
        Open(data);
        DataManager.SetSkillLevel(1, 1);
        DataManager.SetSkillLevel(2, 1);
        DataManager.SetSkillLevel(3, 1);
        // Reopening after setting skill levels makes the hero screen build from the saved values.
        Open(data);
        Tap("buttonEquip");
        Tap("BtnSkill_Dash/buttonEquip");
        Tap("BtnSkill_Burn Grenade/buttonEquip");
        // Skills 1 (Dash) and 3 (Burn Grenade) fill both slots of hero 5, so Heal Bomb's equip
        // button is no longer interactable.
        Assert.Equal(new[] { 1, 3 }, DataManager.GetCharacterData(5).skills.Select(s => s.ID));
        Assert.False(Find("BtnSkill_Heal Bomb/buttonEquip").GetComponent<Button>().interactable);
        Tap("BtnSkill_Dash/buttonUnequip");
        // Unequipping Dash leaves a null slot rather than shifting the list, hence the null
        // filter.
        Assert.Equal(new[] { 3 }, DataManager.GetCharacterData(5).skills.Where(s => s != null).Select(s => s.ID));

        Open(data);
        Assert.Equal(new[] { 3 }, DataManager.GetCharacterData(5).skills.Where(s => s != null).Select(s => s.ID));
        // Slots are kept per hero: hero 1 has nothing equipped.
        Assert.All(DataManager.GetCharacterData(1).skills, s => Assert.Null(s));
    }

    [Fact]
    public void PassivesFillTheSlotsTheGradeOpensAndTheWeaponFollowsTheClass()
    {
        string data = NewData();
        Open(data);
        for (int id = 1; id <= 3; id++)
        {
            DataManager.SetPassiveLevel(id, 1);
            DataManager.SetWeaponLevel(id, 1);
        }
        Tap("buttonEquip");
        Tap("tabPassive");
        Tap("Health Up/buttonEquip");
        Tap("Armor Up/buttonEquip");
        Tap("Move Speed Up/buttonEquip");
        Tap("PassiveSlot3/buttonPassive");
        Tap("PassiveSlot1/buttonPassive");
        // With three passives tapped in and then slots 3 and 1 tapped, the test expects ids 3 and
        // 2 in the filled slots.
        Assert.Equal(new[] { 3, 2 }, DataManager.GetCharacterData(5).passives.Where(p => p != null).Select(p => p.ID));
        Tap("tabWeapon");
        Tap("Hammer/buttonWeapon");
        // Hammer can be viewed but offers no equip button for this hero, while Twin Pistol, id 3,
        // can be equipped.
        Assert.False(Find("Hammer/buttonEquip").activeSelf);
        Tap("Twin Pistol/buttonWeapon");
        Tap("Twin Pistol/buttonEquip");
        Assert.Equal(3, DataManager.GetCharacterData(5).weapon.ID);

        // Grade 4 is set before reopening; after the restart Health Up goes into the newly opened
        // third slot, giving 3, 2, 1.
        DataManager.SetHeroGrade(5, 4);
        Open(data);
        Tap("buttonEquip");
        Tap("tabPassive");
        Tap("Health Up/buttonEquip");
        Assert.Equal(new[] { 3, 2, 1 }, DataManager.GetCharacterData(5).passives.Take(3).Select(p => p.ID));
        // The weapon button is expected to show level 1, the level given to the equipped Twin
        // Pistol.
        Assert.Equal("1", Shown("PanelCharacterData/buttonSelectWeapon/textLevelWeapon"));
    }

    [Fact]
    public void CardUpgradeSpendsGoldAndCardsAndAwardsUserExp()
    {
        string data = NewData();
        Open(data);
        DataManager.SetSkillLevel(1, 1);
        DataManager.SetSkillCard(1, 3);
        DataManager.SetGold(100);
        Open(data);
        Tap("buttonEquip");
        Assert.Equal("1", Shown("PanelEquip/notiUpgradeSkill/textUpgradeSkill"));
        Assert.Equal("1", Shown("PanelMenu/notiUpgrade/textNotiUpgrade"));
        Tap("tabPassive");
        Tap("tabSkill");
        Tap("BtnSkill_Dash/buttonInfo");
        Assert.Equal("UPGRADE", Shown("BtnSkill_Dash/buttonInfo/Text"));
        Tap("PanelSkillInfo/buttonUpgrade");
        EngineLoop.Run(3f);
        // One upgrade of Dash from 3 cards and 100 gold: gold 100 to 95, level 1 to 2, cards 3 to
        // 1, and 5 user experience points.
        Assert.Equal((95, 2, 1, 5), (DataManager.GetGold(), DataManager.GetSkillLevel(1), DataManager.GetSkillCard(1), DataManager.GetUserPoint()));
        Assert.False(Find("PanelEquip/notiUpgradeSkill").activeSelf);
        Assert.False(Find("PanelMenu/notiUpgrade").activeSelf);
        // 5 of the 80 points the next user level needs are shown, and the same text survives a
        // restart.
        Assert.Equal("5/80", Shown("PanelUserPoint/textProcess"));

        Open(data);
        Assert.Equal("95", Shown("PanelCoin/textCoin"));
        Assert.Equal("5/80", Shown("PanelUserPoint/textProcess"));
    }

    [Fact]
    public void UserExpIsSavedAfterTheCounterWasHiddenAndAMaxedCommonCardShowsMaxAndComesFromAChest()
    {
        Open(NewData());
        DataManager.SetSkillLevel(1, 13);
        DataManager.SetSkillLevel(2, 1);
        DataManager.SetSkillCard(2, 2);
        DataManager.SetGold(100);
        GameObject counter = Find("PanelMenu/PanelUserPoint");
        // Turning the user-point counter off and on before the upgrade exercises its disable and
        // enable path; the 5 points must still be saved.
        counter.SetActive(false);
        counter.SetActive(true);
        Tap("buttonEquip");
        // Level 13 is the top level for a common card here, so Dash shows MAX instead of a card
        // count.
        Assert.Equal("MAX", Shown("BtnSkill_Dash/panelCard/textNumberCard"));
        Tap("BtnSkill_Heal Bomb/buttonInfo");
        Tap("PanelSkillInfo/buttonUpgrade");
        EngineLoop.Run(3f);
        Assert.Equal(5, DataManager.GetUserPoint());

        // With the listed commons' weapons, skills and passives set to level 13, the first card
        // revealed from a Silver Chest must still be one of these names.
        string[] commons = { "Blaster", "Hammer", "Wand", "Dash", "Heal Bomb", "Health Up", "Armor Up" };
        foreach (int id in new[] { 1, 2, 5 })
        {
            DataManager.SetWeaponLevel(id, 13);
        }
        for (int id = 1; id <= 2; id++)
        {
            DataManager.SetSkillLevel(id, 13);
            DataManager.SetPassiveLevel(id, 13);
            DataManager.SetPassiveCard(id, 9);
        }
        DataManager.SetGem(100);
        Tap("buttonShop");
        Tap("Silver Chest/buttonPackage");
        Tap("buttonUnlock");
        EngineLoop.Run(3f);
        // A tap with no target name, used to move through the chest reveal.
        Commands.Run("tap");
        EngineLoop.Run(1f);
        Assert.Contains(Shown("panelCardInfo/textCardName"), commons);
    }

    [Fact]
    public void HeroGradeUpgradeSpendsGoldAndOpensAPassiveSlot()
    {
        string data = NewData();
        Open(data);
        DataManager.SetHeroLevel(5, 7);
        DataManager.SetHeroEXP(5, 500);
        DataManager.SetGold(3000);
        // A hero screen from before a match is gone when the upgrade is made after it.
        Tap("buttonEquip");
        Tap("buttonLobby");
        // A match is entered and quit before the upgrade, to cover a hero screen built before the
        // match.
        Tap("Test_SoloTest");
        EngineLoop.Run(3f);
        Tap("ButtonQuitGame");
        Tap("yesButton");
        EngineLoop.Run(3f);
        Tap("buttonEquip");
        Assert.False(Find("PassiveSlot3/buttonPassive").GetComponent<Button>().interactable);
        Tap("buttonUpgradeHero");
        Assert.Equal("1000", Shown("panelHeroUpgrade/textPrice"));
        Tap("panelHeroUpgrade/buttonUpgrade");
        EngineLoop.Run(3f);
        // The grade-up costs 1000 of the 3000 gold, raises grade to 4, puts level back to 1 and
        // awards 50 user points.
        Assert.Equal((4, 1, 2000, 50), (DataManager.GetHeroGrade(5), DataManager.GetHeroLevel(5), DataManager.GetGold(), DataManager.GetUserPoint()));
        Assert.True(Find("PassiveSlot3/buttonPassive").GetComponent<Button>().interactable);

        Open(data);
        // After the restart the lobby shows four active star objects out of five, one per grade.
        Assert.Equal(4, Enumerable.Range(1, 5).Count(i => Find("PanelLobby/star" + i).activeSelf));
    }

    [Fact]
    public void SkinsArePreviewedBoughtWithGoldOrGemsAndApplied()
    {
        string data = NewData();
        Open(data);
        DataManager.SetGold(3000);
        Tap("buttonEquip");
        Tap("tabSkin");
        Tap("Remi Gold/buttonSkin");
        // Previewing a skin puts that skin's spine name on the hero model's SkeletonAnimator.
        Assert.Equal(Skin(1).spineSkinName, Object.FindObjectOfType<HE_HeroModel>().GetComponent<Spine.Unity.SkeletonAnimator>().initialSkinName);
        Tap("Remi Gold/buttonBuy");
        Tap("yesButton");
        Assert.Equal(1000, DataManager.GetGold());
        // Once Remi Gold is owned, no line of the screen dump for it mentions textPrice: 3000 less
        // 2000 leaves 1000 gold.
        Assert.DoesNotContain(Commands.Screen().Split('\n'), l => l.Contains("Remi Gold/") && l.Contains("textPrice"));
        Tap("Remi Gold/buttonApply");
        Tap("Remi Neon/buttonBuy");
        Tap("yesButton");
        // No gems were given, so buying the second skin fails with the gem message and the skin
        // stays unowned.
        Assert.Equal("You're out of gems. Go to shop to get some more!", Shown("messageLabel"));
        Assert.False(DataManager.IsOwnSkin(5, 2));

        Open(data);
        Assert.Equal(1, DataManager.GetCharacterData(5).heroSkin);
        Assert.True(DataManager.IsOwnSkin(5, 1));
    }

    static HeroSkin Skin(int id)
    {
        // Looks up hero 5 in the game database; First throws if hero 5 or the skin id is missing.
        return GameDB.Instance.heroStatManager.heroes.First(h => h.ID == 5).heroSkinCollection.GetSkinByID(id);
    }

    [Fact]
    public void ChestsUnlockCountDownOpenEarlyWithGemsOrWhenReadyAndRevealTheirCards()
    {
        string data = NewData();
        Open(data);
        // Two chests are handed out before reopening so the lobby's chest slots hold them.
        GameDB.Instance.chestCycleRegularManager.GetNextChest(out _);
        GameDB.Instance.chestCycleRegularManager.GetNextChest(out _);
        DataManager.SetGem(100);
        Open(data);
        Assert.Equal("TAP TO UNLOCK", Shown("ChestSlot2/panelBoxData/textTapToOpen"));
        Tap("ChestSlot1/buttonOpenBox");
        Tap("buttonUnlock");
        Assert.True(GameContext.GetPlayerChestInfo()[1].isUnlocking);
        // A running unlock shows hours and minutes; 60 seconds of frames take it from 2h 59m to 2h
        // 58m.
        Assert.Equal("2h 59m", Shown("ChestSlot1/panelBoxData/panelTimeRemaining/textRemaining"));
        EngineLoop.Run(60f);
        Assert.Equal("2h 58m", Shown("ChestSlot1/panelBoxData/panelTimeRemaining/textRemaining"));
        Tap("ChestSlot1/buttonOpenBox");
        Assert.Equal("18", Shown("PanelBoxInfo(Clone)/textPrice"));
        Tap("buttonUnlock");
        // Opening early costs the 18 gems shown: 100 less 18 is 82.
        Assert.Equal(82, DataManager.GetGem());
        EngineLoop.Run(3f);
        Assert.Equal("GOLD", Shown("panelCardInfo/textCardName"));
        // Six targetless taps with a second between them step through the reveal until the close
        // button shows.
        for (int i = 0; i < 6; i++)
        {
            Commands.Run("tap");
            EngineLoop.Run(1f);
        }
        Assert.True(Find("PanelOpenBox(Clone)/buttonClose").activeInHierarchy);
        Assert.Equal(DataManager.NumberNew.ToString(), Shown("PanelMenu/notiNew/textNotiNew"));
        Assert.True(DataManager.NumberNew > 0);
        // Card counts are summed over ids 1 to 15 for all three card kinds; the chest is expected
        // to have given exactly 5.
        int cards = Enumerable.Range(1, 15).Sum(id => DataManager.GetSkillCard(id) + DataManager.GetPassiveCard(id) + DataManager.GetWeaponCard(id));
        Assert.Equal(5, cards);
        Assert.InRange(DataManager.GetGold(), 45, 55);
        Tap("PanelOpenBox(Clone)/buttonClose");
        EngineLoop.Run(0.1f);
        Commands.Run("key Escape");
        Assert.StartsWith("Are you sure you want to exit", Shown("messageLabel"));
        Tap("noButton");

        GameContext.LoadPlayerChestInfo();
        PlayerChestInfo[] chests = GameContext.GetPlayerChestInfo();
        // Both unlock starts are moved 5 hours back, past the three hours shown at the start, so
        // the chest in slot 2 is ready after the restart.
        chests[0].timeStartUnlock = chests[1].timeStartUnlock = System.DateTime.Now.AddHours(-5);
        chests[1].isUnlocking = true;
        GameContext.SaveChestInfo(chests);
        Open(data);
        Assert.Equal("TAP TO OPEN", Shown("ChestSlot2/panelBoxData/textTapToOpen"));
        int gold = DataManager.GetGold();
        Tap("ChestSlot2/buttonOpenBox");
        Assert.True(DataManager.GetGold() > gold);
        gold = DataManager.GetGold();
        Assert.Equal("OPEN NOW", Shown("FreeChest/textFreeBox"));
        Tap("FreeChest/buttonBox");
        Assert.Equal("UNLOCK IN", Shown("FreeChest/textFreeBox"));
        Assert.True(DataManager.GetGold() > gold);

        Open(data);
        // After both openings only the chest entry with index 0 is left.
        Assert.Equal(new[] { 0 }, GameContext.GetPlayerChestInfo().Select(c => c.index));
        Assert.Equal("UNLOCK IN", Shown("FreeChest/textFreeBox"));
    }

    [Fact]
    public void AChestThatBecomesReadyWhileTheLobbyIsOpenOpensOnATap()
    {
        string data = NewData();
        Open(data);
        GameDB.Instance.chestCycleRegularManager.GetNextChest(out _);
        PlayerChestInfo[] chests = GameContext.GetPlayerChestInfo();
        chests[1].isUnlocking = true;
        // The start is 180 minutes ago plus 2 seconds, so the chest becomes ready about 2 seconds
        // after the lobby opens; Run(3f) passes that point.
        chests[1].timeStartUnlock = System.DateTime.Now.AddMinutes(-180).AddSeconds(2);
        GameContext.SaveChestInfo(chests);
        Open(data);
        EngineLoop.Run(3f);
        Assert.Equal("TAP TO OPEN", Shown("ChestSlot1/panelBoxData/textTapToOpen"));
        Tap("ChestSlot1/buttonOpenBox");
        Assert.True(DataManager.GetGold() > 0);
        Assert.Single(GameContext.GetPlayerChestInfo().Where(c => c != null));
    }

    [Fact]
    public void ShopChestIsPaidWithGemsAndGrantsGoldAndCards()
    {
        string data = NewData();
        Open(data);
        DataManager.SetGem(100);
        Tap("buttonShop");
        Tap("Silver Chest/buttonPackage");
        Tap("buttonUnlock");
        // A Silver Chest costs 30 gems (100 to 70); with only 10 gems a Gold Chest is not bought
        // and the gems stay at 10.
        Assert.Equal(70, DataManager.GetGem());
        Assert.True(DataManager.GetGold() >= 50);
        Assert.True(DataManager.NumberNew > 0);
        DataManager.SetGem(10);
        Tap("Gold Chest/buttonPackage");
        Tap("buttonUnlock");
        Assert.Equal(10, DataManager.GetGem());
    }

    [Fact]
    public void ShopSellsGoldForGemsAndAGemPackIsNotPaidByTheBillingStandIn()
    {
        string data = NewData();
        Open(data);
        DataManager.SetGem(100);
        Tap("buttonShop");
        Tap("Pile of Gold/buttonPackage");
        Tap("buttonBuy");
        EngineLoop.Run(3f);
        // Pile of Gold turns 20 gems into gold: gold 150 and gems 100 to 80.
        Assert.Equal((150, 80), (DataManager.GetGold(), DataManager.GetGem()));
        Assert.Equal("$0.99", Shown("Pile of Gems/textPrice"));
        Tap("Pile of Gems/buttonPack");
        EngineLoop.Run(3f);
        Assert.Equal(80, DataManager.GetGem());
        // Only after this flag is set does the gem pack pay out: 80 gems more, 80 to 160, also
        // shown in the counter.
        UnityEngine.Purchasing.UnityPurchasing.TestApproveNextPurchase = true;
        Tap("Pile of Gems/buttonPack");
        EngineLoop.Run(3f);
        Assert.Equal(160, DataManager.GetGem());
        Assert.Equal("160", Shown("PanelGem/textGem"));
    }

    [Fact]
    public void AfterTheFirstMatchOneStarterPackIsTakenOnce()
    {
        string data = NewData();
        Open(data);
        DataManager.CompleteTut(2);
        Open(data);
        Tap("pack2/buttonPack");
        EngineLoop.Run(2f);
        Assert.Equal("Lumi", Shown("panelInfo/textHeroName"));
        Assert.Equal("2800", Shown("panelInfo/textHealth"));
        Tap("panelInfo/buttonSelect");
        EngineLoop.Run(3f);
        // Taking the pack gives hero 2 and marks the starter pack as taken; the weapon and passive
        // levels and the card are then checked.
        Assert.True(DataManager.GetHeroOwned(2) && DataManager.IsGetStarterPack);
        Assert.Equal((1, 1, 1), (DataManager.GetWeaponLevel(2), DataManager.GetPassiveLevel(4), DataManager.GetPassiveCard(4)));
        Assert.Equal("LobbyGame", SceneManager.GetActiveScene().name);
        // The test ends back in the lobby scene with no first-match panel present.
        Assert.Null(Object.FindObjectOfType<PanelFirstMatchCompleted>());
    }

    [Fact]
    public void UserLevelUpShowsTheCardsTheLevelUnlocksAndTheLevelListHoldsThem()
    {
        string data = NewData();
        Open(data);
        DataManager.SetSkillLevel(1, 1);
        DataManager.SetSkillCard(1, 2);
        DataManager.SetGold(100);
        // 78 points plus the 5 from the upgrade make 83; the 80 needed for level 2 is used up,
        // leaving 3 of the next 180.
        DataManager.SetUserPoint(78);
        Tap("buttonEquip");
        Tap("BtnSkill_Dash/buttonInfo");
        Tap("PanelSkillInfo/buttonUpgrade");
        EngineLoop.Run(5f);
        Assert.Equal("2", Shown("PanelUserLevelUp(Clone)/textLevel"));
        string[] unlocked = { "Shotgun", "Shield", "Snare Bomb", "Move Speed Up" };
        // Both name lists are sorted, so the order in which the unlock panels are found does not
        // matter.
        Assert.Equal(unlocked.OrderBy(n => n), Object.FindObjectsOfType<PanelCardUnlock>().Select(c => c.GetComponentInChildren<Text>(true).text).OrderBy(n => n));
        Tap("Shotgun");
        Assert.Equal("Shotgun", Shown("PanelUserLevelUp(Clone)/PanelSkillInfo/textName"));
        Tap("PanelUserLevelUp(Clone)/buttonClose");
        EngineLoop.Run(2f);
        Assert.Equal((2, 3), (DataManager.GetUserLevel(), DataManager.GetUserPoint()));
        Assert.Equal("3/180", Shown("PanelUserPoint/textProcess"));

        Open(data);
        Assert.Equal("2", Shown("PanelUserPoint/textLevel"));
        Tap("panelLevel");
        EngineLoop.Run(1f);
        // The level list shows four card details under Level 2, one per unlocked card.
        Assert.Equal(4, EngineLoop.SceneObjects.Count(o => o.activeInHierarchy && UiCommands.Path(o.transform).EndsWith("Level 2/gridLayout/PanelCardDetail(Clone)")));
    }

    [Fact]
    public void AtTheTopUserLevelExpFillsTheBarWithoutALevelUp()
    {
        string data = NewData();
        Open(data);
        DataManager.SetSkillLevel(1, 1);
        DataManager.SetSkillCard(1, 2);
        DataManager.SetGold(100);
        DataManager.SetUserLevel(13);
        DataManager.SetUserPoint(3378);
        Open(data);
        Tap("buttonEquip");
        Tap("BtnSkill_Dash/buttonInfo");
        Tap("PanelSkillInfo/buttonUpgrade");
        EngineLoop.Run(5f);
        // At level 13 the 5 points are added (3378 to 3383) but the level stays and no level-up
        // panel appears.
        Assert.Equal((13, 3383), (DataManager.GetUserLevel(), DataManager.GetUserPoint()));
        Assert.Null(Object.FindObjectOfType<PanelUserLevelUp>());
    }

    [Fact]
    public void SettingsAreSavedRenameChecksTheNameAndThePopupsAnswer()
    {
        string data = NewData();
        Open(data);
        Tap("ButtonSetting");
        Tap("buttonSound");
        Tap("buttonMusic");
        Assert.Equal("SOUND : <color=grey>OFF</color>", Shown("PanelSettingMenu(Clone)/textSound"));
        Tap("PanelSettingMenu(Clone)/buttonClose");
        Assert.Equal((false, false), (DataManager.IsSoundOn, DataManager.IsMusicOn));

        Tap("buttonRename");
        Commands.Run("type inputFieldName Al");
        Tap("buttonName");
        // "Al" is rejected as a name; "Alice" is then accepted, and a second rename is refused.
        Assert.Equal("Not Valid Name", Shown("messageLabel"));
        Tap("yesButton");
        Commands.Run("type inputFieldName Alice");
        Tap("buttonName");
        Tap("buttonRename");
        Assert.Equal("You've already changed your name", Shown("messageLabel"));
        Tap("yesButton");
        Tap("buttonQuest");
        Assert.Equal("Coming soon!", Shown("messageLabel"));
        Tap("yesButton");
        Commands.Run("key Escape");
        Assert.StartsWith("Are you sure you want to exit", Shown("messageLabel"));
        Tap("noButton");

        DataManager.SetSkillLevel(1, 1);
        DataManager.SetSkillCard(1, 2);
        Tap("buttonEquip");
        Tap("BtnSkill_Dash/buttonInfo");
        Tap("PanelSkillInfo/buttonUpgrade");
        // With the skill upgradable but no gold, the upgrade is refused, the shop opens after the
        // popup and the skill stays at level 1.
        Assert.Equal("You're out of gold. Go to shop to get some more!", Shown("messageLabel"));
        Tap("yesButton");
        Assert.True(Find("PanelMenu/PanelShop").activeInHierarchy);
        Assert.Equal(1, DataManager.GetSkillLevel(1));

        Tap("buttonLobby");
        Tap("buttonPlay_solo_noPlayer");
        // Eight seconds of frames let the match start before its settings menu is used.
        EngineLoop.Run(8f);
        Tap("HUD_All/ButtonSetting");
        Tap("buttonRadar");
        Tap("buttonControl");
        Tap("buttonControl");
        Assert.False(GUIManager.Instance.miniMap.gameObject.activeSelf);
        Assert.False(GUIManager.Instance.shootingJoystick.activeSelf);
        // After these taps the minimap and shooting joystick are hidden and the mouse is in use;
        // both settings are checked as saved after the restart.
        Assert.True(InputController.Instance.isUsingMouse);

        Open(data);
        Assert.Equal("Alice", Shown("PanelPlayerName/textPlayerName"));
        Tap("ButtonSetting");
        Assert.Equal("MUSIC : <color=grey>OFF</color>", Shown("PanelSettingMenu(Clone)/textMusic"));
        Assert.Equal((false, false), (DataManager.IsRadarOn, DataManager.IsJoystickOn));
        Tap("PanelSettingMenu(Clone)/buttonClose");
        Commands.Run("key Escape");
        Tap("yesButton");
        // After the exit is confirmed, a one-second wait is expected to report false.
        Assert.False(Commands.Run("wait 1"));
    }

    static GameObject Find(string name)
    {
        // The parent must exist and be active, so the object itself may be inactive (tests read
        // its activeSelf) but root objects never match.
        return EngineLoop.SceneObjects.First(o => o.transform.parent != null && o.transform.parent.gameObject.activeInHierarchy
            && UiCommands.Path(o.transform).EndsWith(name));
    }
}
