// Builds the "LobbyGame" scene (the menu) as the editor would hold it: the tab bar and its five panels,
// the counters, the chest slots, the hero screen, the shop and the scene singletons.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the lobby hierarchy in code. References go in either by member name through Ui.Set or by
/// direct field assignment.
/// </summary>
public static class LobbyScene
{
    public static void Build()
    {
        // Tagged MainCamera so Camera.main finds it.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        // Unity UI needs an EventSystem in the scene before buttons and toggles receive input.
        new GameObject("EventSystem", typeof(EventSystem));
        Transform canvas = Ui.Node("Canvas", null, typeof(Canvas)).transform;
        // PanelMenu holds both the ToggleGroup shared by the tab toggles and the controller that
        // receives their references.
        Transform menu = Ui.Node("PanelMenu", canvas, typeof(ToggleGroup), typeof(PanelMenuController)).transform;
        PanelMenuController menuController = menu.GetComponent<PanelMenuController>();
        // Each tab gets a toggle "buttonX" that starts off and a label "textX". The controller
        // gets both under those same member names, and the shared group lets only one tab be on.
        foreach (string tab in new[] { "Equip", "Lobby", "Shop", "Clan", "Rank" })
        {
            Toggle toggle = Ui.Toggle(menu, "button" + tab, false);
            toggle.group = menu.GetComponent<ToggleGroup>();
            Ui.Set(menuController, "button" + tab, toggle);
            Ui.Set(menuController, "text" + tab, Ui.Text(menu, "text" + tab));
        }
        Ui.Text(menu, "textEquip").gameObject.SetActive(false);
        // Each pair is a badge and its count text: notiNew holds textNotiNew, and notiUpgrade
        // holds textNotiUpgrade.
        Badges(menu, "notiNew", "textNotiNew", "notiUpgrade", "textNotiUpgrade");
        Ui.Add<PanelCoin>(menu, "PanelCoin");
        Ui.Add<PanelGem>(menu, "PanelGem");
        Ui.Add<PanelTrophy>(menu, "PanelTrophy");
        PanelUserPoint userPoint = Ui.Add<PanelUserPoint>(menu, "PanelUserPoint");
        // Tapping panelLevel calls ShowCardUnlock. The unlock box it opens is a child of the same
        // panel and stays hidden until then.
        Ui.Button(userPoint.transform, "panelLevel", userPoint.ShowCardUnlock);
        PanelUserLevelUnlock unlock = Ui.Add<PanelUserLevelUnlock>(userPoint.transform, "panelUserUnlock");
        unlock.level = 13;
        // Nested prefabs: the PanelLevelDetail prefab's cardPrefab is itself a PanelCardDetail
        // prefab, set up by MenuAssets.Card.
        unlock.panelPrefab = Ui.Prefab<PanelLevelDetail>("PanelLevelDetail", d => Ui.Set(d, "cardPrefab", Ui.Prefab<PanelCardDetail>("PanelCardDetail", MenuAssets.Card)));
        // The unlock box builds its own card info box through SkillInfo; this is separate from the
        // one the hero screen uses.
        Ui.Set(unlock, "panelInfo", SkillInfo(unlock.transform));
        Ui.Button(unlock.transform, "buttonClose", unlock.OnClickCloseButton);
        unlock.gameObject.SetActive(false);
        LB_PanelPlayerName playerName = Ui.Add<LB_PanelPlayerName>(menu, "PanelPlayerName");
        Ui.Button(playerName.transform, "buttonRename", playerName.OnClickRename);
        // This settings button gets isMenu set to true.
        Ui.Set(Ui.Node("ButtonSetting", menu, typeof(Button), typeof(ButtonSetting)).GetComponent<ButtonSetting>(), "isMenu", true);

        // PanelLobby carries the lobby controller, a PhotonView and PhotonLobbyEzController on one
        // object.
        Lobby(Ui.Node("PanelLobby", menu, typeof(LB_PanelLobbyController), typeof(PhotonView), typeof(PhotonLobbyEzController)).transform);
        HeroScreen(Ui.Node("PanelEquip", menu, typeof(ToggleGroup), typeof(HE_PanelHeroEquipment)));
        Shop(Ui.Node("PanelShop", menu, typeof(PanelShopController)));
        // The Clan and Rank panels get only their controllers and start hidden.
        Ui.Node("PanelClan", menu, typeof(PanelClanController)).SetActive(false);
        Ui.Node("PanelRank", menu, typeof(PanelRankController)).SetActive(false);

        // The rename panel sits on the canvas beside PanelMenu, not inside it.
        GameObject rename = Ui.Node("PanelRename", canvas, typeof(PanelRename));
        playerName.panelRename = rename;
        playerName.textPlayerName = Ui.Text(playerName.transform, "textPlayerName");
        // The rename panel and the name panel share one Text, so a rename shows at once in the
        // menu's name label.
        rename.GetComponent<PanelRename>().textPlayerName = playerName.textPlayerName;
        rename.GetComponent<PanelRename>().inputFieldName = Ui.Add<InputField>(rename.transform, "inputFieldName");
        // Closing runs the panel's own OnClickCloseButton. The panel then starts hidden until
        // OnClickRename opens it.
        Ui.Button(rename.transform, "buttonClose", rename.GetComponent<PanelRename>().OnClickCloseButton);
        rename.SetActive(false);

        Ui.Add<SpawnCurrrency>(canvas, "SpawnCurrency");
        Ui.Node("FirebaseManager", null, typeof(FirebaseManager));
        // Runs after every canvas child exists, so Fill sees the whole tree. IAPController is
        // created afterwards outside the canvas and gets its own Fill at the end of its setup.
        Wiring.Fill(canvas.gameObject);
        IAPController iap = Ui.Node("IAPController", null, typeof(IAPController)).GetComponent<IAPController>();
        // One in-app config per gem item, in the order of the shop item manager's gemItems list.
        iap.listInappItem = GameDB.Instance.shopItemManager.gemItems.Select(g => g.inappConfig).ToList();
        // includeInactive is true because Shop() has already hidden PanelShop, and the default
        // search skips inactive objects.
        iap.panelShopController = menu.GetComponentInChildren<PanelShopController>(true);
        Wiring.Fill(iap.gameObject);
        // Only the prefab's GameObject is stored; its content is built by FirstMatchReward.
        menuController.panelCompleteFirstMatch = Ui.Prefab<PanelFirstMatchCompleted>("PanelFirstMatchCompleted", FirstMatchReward).gameObject;
        // Tutorial pieces are added to the canvas last.
        TutAssets.AddToLobby(canvas);
    }

    /// <summary>The reward after the first match: two starter packs (a hero with its weapon), one with a rare skill
    /// card, one with an epic passive; selecting one in the info box takes it.</summary>
    static void FirstMatchReward(PanelFirstMatchCompleted reward)
    {
        GameDB db = GameDB.Instance;
        // The reward panel carries its own Canvas and a PanelStarterPackController added beside
        // it.
        reward.gameObject.AddComponent<Canvas>();
        PanelStarterPackController controller = reward.gameObject.AddComponent<PanelStarterPackController>();
        // The rare skills and epic passives are filtered from the full tables each time the prefab
        // is built.
        reward.skillStatRare = db.skillStatManager.skillStats.Where(s => s.Rarity == RARITY.RARE).ToArray();
        reward.passiveEpic = db.passiveStatManager.passives.Where(p => p.Rarity == RARITY.EPIC).ToArray();
        // Uses the heroes at indexes 1 and 2, so the hero table needs at least three entries.
        reward.pack1 = StarterPack(reward.transform, "pack1", db.heroStatManager.heroes[1]);
        reward.pack2 = StarterPack(reward.transform, "pack2", db.heroStatManager.heroes[2]);
        // The controller's starterPacks holds the same two pack objects as pack1 and pack2.
        Ui.Set(controller, "starterPacks", new[] { reward.pack1, reward.pack2 });
        Ui.Node("panelText", reward.transform).SetActive(false);
        // The root's own buttonSelect has no handler and stays hidden. Taking a pack goes through
        // the info box's buttonSelect, which calls SelectPack.
        Ui.Button(reward.transform, "buttonSelect", null).gameObject.SetActive(false);
        PanelStarterPackInfo info = Ui.Add<PanelStarterPackInfo>(reward.transform, "panelInfo");
        Ui.Button(info.transform, "buttonSelect", reward.SelectPack);
        info.gameObject.SetActive(false);
    }

    static PanelStarterPack StarterPack(Transform parent, string name, Hero hero)
    {
        PanelStarterPack pack = Ui.Add<PanelStarterPack>(parent, name);
        Ui.Set(pack, "hero", hero);
        // First throws when no weapon matches, so each pack hero's class needs at least one weapon
        // in the table.
        Ui.Set(pack, "weapon", GameDB.Instance.weaponStatManager.weaponStats.First(w => w.HeroClass == hero.Class));
        Ui.Set(pack, "numberWeaponCard", 1);
        // The packs start hidden.
        pack.gameObject.SetActive(false);
        return pack;
    }

    static void Lobby(Transform lobby)
    {
        LB_PanelLobbyController controller = lobby.GetComponent<LB_PanelLobbyController>();
        // The five star Images are turned into their GameObjects, since stars is set as
        // GameObjects.
        Ui.Set(controller, "stars", System.Array.ConvertAll(Ui.Many<Image>(lobby, "star", 5), i => i.gameObject));
        ButtonBoxController boxes = Ui.Add<ButtonBoxController>(lobby, "ChestSlots");
        // Makes four chest slots. Each gets the same set of panels, each with one text inside.
        boxes.buttonBoxes = Ui.Many<ButtonBoxMainMenu>(boxes.transform, "ChestSlot", 4);
        foreach (ButtonBoxMainMenu slot in boxes.buttonBoxes)
        {
            Transform data = Ui.Node("panelBoxData", slot.transform).transform;
            Ui.Text(data, "textTapToOpen");
            Ui.Text(Ui.Node("panelTimeRemaining", data).transform, "textRemaining");
            Ui.Text(Ui.Node("panelOpenNow", data).transform, "textPriceOpenNow");
            Ui.Text(Ui.Node("panelBoxTime", data).transform, "textBoxTime");
        }
        // The free chest sits inside ChestSlots, beside the four slots and not among buttonBoxes.
        Ui.Add<ButtonFreeBox>(boxes.transform, "FreeChest");
        Ui.Add<ButtonGameQuest>(lobby, "ButtonQuest");
    }

    static void HeroScreen(GameObject screen)
    {
        Transform t = screen.transform;
        HE_PanelHeroEquipment equipment = screen.GetComponent<HE_PanelHeroEquipment>();
        // Fourteen names make seven badge and text pairs.
        Badges(t, "notiWeapon", "textNewWeapon", "notiSkill", "textNewSkill", "notiPassive", "textNewPassive", "notiUpgradeWeapon", "textUpgradeWeapon",
            "notiUpgradeSkill", "textUpgradeSkill", "notiUpgradePassive", "textUpgradePassive", "notiMenu", "textNotiMenu");
        Ui.Node("heroButtonContainer", t, typeof(ToggleGroup));
        // Both hero button prefabs get five "star" Images in objStars.
        Ui.Set(equipment, "buttonHeroPrefab", Ui.Prefab<HE_ButtonSelectHero>("HeroButton", b => Ui.Set(b, "objStars", Ui.Many<Image>(b.transform, "star", 5))));
        equipment.buttonLockedHeroPrefab = Ui.Prefab<HE_ButtonSelectHero>("LockedHeroButton", b => Ui.Set(b, "objStars", Ui.Many<Image>(b.transform, "star", 5)));
        HE_PanelCharacterData data = Ui.Add<HE_PanelCharacterData>(t, "PanelCharacterData");
        // Two skill slots and four passive slots; the loops below number them to match.
        Ui.Set(data, "buttonSelectSkills", Ui.Many<HE_ButtonSelectSkill>(data.transform, "SkillSlot", 2));
        Ui.Set(data, "buttonSelectPassive", Ui.Many<HE_ButtonSelectPassive>(data.transform, "PassiveSlot", 4));
        // Five grade circles are passed as GameObjects, and five upgradeStar Images as Images.
        Ui.Set(data, "circleGrade", System.Array.ConvertAll(Ui.Many<RectTransform>(data.transform, "grade", 5), r => r.gameObject));
        Ui.Set(data, "imageStarButtons", Ui.Many<Image>(data.transform, "upgradeStar", 5));
        HE_HeroUpgrade upgrade = Ui.Add<HE_HeroUpgrade>(data.transform, "panelHeroUpgrade");
        // The upgrade box shows two columns built the same way: the current stats and the next
        // grade's.
        Ui.Set(upgrade, "currentStat", GradeStat(upgrade.transform, "currentStat"));
        Ui.Set(upgrade, "nextGradeStat", GradeStat(upgrade.transform, "nextGradeStat"));
        upgrade.gameObject.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            // Indexes follow child order, so the first SkillSlot gets 0. The default
            // GetComponentsInChildren skips inactive objects, so these loops must run before the
            // screen is hidden.
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectSkill>()[i], "index", i);
            // Every slot gets four "frame" sprites.
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectSkill>()[i], "spriteFrameRarity", Ui.Sprites("frame", 4));
        }
        for (int i = 0; i < 4; i++)
        {
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectPassive>()[i], "index", i);
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectPassive>()[i], "spriteFrameRarity", Ui.Sprites("frame", 4));
        }
        // Each list panel gets its card prefab. Skill and passive cards carry a hidden
        // buttonUnequip, while weapon cards get no extra button.
        Ui.Set(Ui.Add<HE_PanelListSkill>(t, "PanelListSkill"), "buttonSkillPrefab", Ui.Prefab<HE_ButtonSkill>("SkillCard", ListCard("textLevelSkill", "buttonUnequip")));
        Ui.Set(Ui.Add<HE_PanelListWeapon>(t, "PanelListWeapon"), "buttonWeaponPrefab", Ui.Prefab<HE_ButtonWeapon>("WeaponCard", ListCard("textLevelWeapon", null)));
        Ui.Set(Ui.Add<HE_PanelListPassive>(t, "PanelListPassive"), "buttonPassivePrefab", Ui.Prefab<HE_ButtonPassive>("PassiveCard", ListCard("textLevelPassive", "buttonUnequip")));
        // The skill and passive lists hold their cards in buttonContainer. The weapon list instead
        // has a content node with two grids, buttonContainerEnable and buttonContainerDisable.
        Ui.Add<GridLayoutGroup>(t.Find("PanelListSkill"), "buttonContainer");
        Ui.Add<GridLayoutGroup>(t.Find("PanelListPassive"), "buttonContainer");
        Transform content = Ui.Node("content", t.Find("PanelListWeapon")).transform;
        Ui.Add<GridLayoutGroup>(content, "buttonContainerEnable");
        Ui.Add<GridLayoutGroup>(content, "buttonContainerDisable");
        Ui.Set(Ui.Add<HE_PanelListSkin>(t, "PanelListSkin"), "buttonSkinPrefab", Ui.Prefab<HE_ButtonSkin>("SkinCard", SkinCard));
        // t.Find returns the PanelHeroStats just added, so its detail rows go inside it.
        Ui.Set(Ui.Add<HE_PanelHeroStats>(t, "PanelHeroStats"), "panelDetails", Details(t.Find("PanelHeroStats")));
        // One info box is shared by the equipment panel and the skill, weapon and passive lists.
        HE_PanelSkillInfo info = SkillInfo(t);
        Ui.Set(equipment, "panelInfo", info);
        foreach (MonoBehaviour list in new MonoBehaviour[] { t.GetComponentInChildren<HE_PanelListSkill>(), t.GetComponentInChildren<HE_PanelListWeapon>(), t.GetComponentInChildren<HE_PanelListPassive>() })
        {
            Ui.Set(list, "panelSkillInfo", info);
        }
        foreach (string tab in new[] { "tabSkill", "tabPassive", "tabStat", "tabSkin", "tabWeapon" })
        {
            // tabSkill starts on and the other four start off, all in the screen's ToggleGroup.
            Toggle toggle = Ui.Toggle(t, tab, tab == "tabSkill");
            toggle.group = t.GetComponent<ToggleGroup>();
            Ui.Set(equipment, tab, toggle);
        }
        // Only PanelListSkill stays active, which matches tabSkill being the tab that is on.
        foreach (string panel in new[] { "PanelListWeapon", "PanelListPassive", "PanelListSkin", "PanelHeroStats" })
        {
            t.Find(panel).gameObject.SetActive(false);
        }

        // Hidden last, because the numbering loops above need the slots to be active.
        screen.SetActive(false);
    }

    /// <summary>A skin's entry: its price and currency sit on the buy button, hidden with it once the skin is owned.</summary>
    static void SkinCard(HE_ButtonSkin card)
    {
        // The buy button gets no handler here. Price and currency icon are its children, so hiding
        // the button hides both.
        Button buy = Ui.Button(card.transform, "buttonBuy", null);
        Ui.Text(buy.transform, "textPrice");
        Ui.Add<Image>(buy.transform, "iconCurrency");
    }

    /// <summary>The card info box (stats at this level and the next, upgrade), hidden until a card is shown.</summary>
    public static HE_PanelSkillInfo SkillInfo(Transform parent)
    {
        // Public because the level-unlock box in the menu uses it too.
        HE_PanelSkillInfo info = Ui.Add<HE_PanelSkillInfo>(parent, "PanelSkillInfo");
        Ui.Set(info, "panelInfoDetails", Details(info.transform));
        info.gameObject.SetActive(false);
        return info;
    }

    /// <summary>One column of the grade upgrade box: level, stars, passive slots, health, speed and ability.</summary>
    static HE_HeroUpgrade.HeroGradeStat GradeStat(Transform parent, string name)
    {
        Transform column = Ui.Node(name, parent).transform;
        // HeroGradeStat is a plain object, so its members are filled by name through Ui.Set like a
        // component's.
        var stat = new HE_HeroUpgrade.HeroGradeStat();
        foreach (string text in new[] { "textLevel", "textHealth", "textSpeed", "textAbilityName" })
        {
            Ui.Set(stat, text, Ui.Text(column, text));
        }
        // Each column has five stars and four passive slots, passed as GameObjects.
        Ui.Set(stat, "stars", System.Array.ConvertAll(Ui.Many<Image>(column, "star", 5), i => i.gameObject));
        Ui.Set(stat, "slots", System.Array.ConvertAll(Ui.Many<Image>(column, "slot", 4), i => i.gameObject));
        Ui.Set(stat, "panelDetails", Details(column));
        return stat;
    }

    /// <summary>Six stat rows; each lists the stat titles it can show, with their icons, as the editor holds them.</summary>
    static HE_InfoPanelDetail[] Details(Transform parent)
    {
        // Twelve titles; each row gets its own list holding all twelve, each paired with a blank
        // sprite made for that title.
        string[] titles = { "DAMAGE", "DAMAGE PER SEC", "FIRERATE", "COOLDOWN", "AMMO", "RELOAD", "RADIUS", "RANGE", "DURATION", "POWER", "EFFECT", "SUMMON" };
        HE_InfoPanelDetail[] rows = Ui.Many<HE_InfoPanelDetail>(parent, "detail", 6);
        foreach (HE_InfoPanelDetail row in rows)
        {
            row.listDetailData = titles.Select(title => new DetailData { title = title, sprite = Ui.Blank(title) }).ToList();
        }
        return rows;
    }

    /// <summary>Badges: each pair names a badge and its count text inside it.</summary>
    static void Badges(Transform parent, params string[] pairs)
    {
        // Steps by two: ("notiNew", "textNotiNew") makes node notiNew with a Text named
        // textNotiNew inside it. An odd name count would index past the end.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            Ui.Text(Ui.Node(pairs[i], parent).transform, pairs[i + 1]);
        }
    }

    /// <summary>A list card as the editor holds it: its level and card count inside the panels the code shows only for
    /// owned cards, and a button (if any) left hidden until the code shows it.</summary>
    static System.Action<Component> ListCard(string levelText, string hiddenButton)
    {
        // Returns the setup Ui.Prefab runs on each new card; levelText and hiddenButton differ per
        // list.
        return card =>
        {
            Ui.Text(Ui.Node("panelLevel", card.transform).transform, levelText);
            Transform count = Ui.Node("panelCard", card.transform).transform;
            Ui.Add<Image>(count, "imageProcess");
            Ui.Text(count, "textNumberCard");
            if (hiddenButton != null)
            {
                // Made with no handler and hidden.
                Ui.Button(card.transform, hiddenButton, null).gameObject.SetActive(false);
            }
        };
    }

    static void Shop(GameObject shop)
    {
        PanelShopController controller = shop.GetComponent<PanelShopController>();
        // The three pack prefabs get no extra setup, and the shop then starts hidden.
        Ui.Set(controller, "buttonBoxPrefab", Ui.Prefab<ButtonBoxPack>("ChestPack", null));
        Ui.Set(controller, "buttonGemPrefab", Ui.Prefab<ButtonGemPack>("GemPack", null));
        Ui.Set(controller, "buttonCoinPrefab", Ui.Prefab<ButtonCoinPack>("GoldPack", null));
        shop.SetActive(false);
    }
}
