// Builds the "LobbyGame" scene (the menu) as the editor would hold it: the tab bar and its five panels,
// the counters, the chest slots, the hero screen, the shop and the scene singletons.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class LobbyScene
{
    public static void Build()
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        Transform canvas = Ui.Node("Canvas", null, typeof(Canvas)).transform;
        Transform menu = Ui.Node("PanelMenu", canvas, typeof(ToggleGroup), typeof(PanelMenuController)).transform;
        PanelMenuController menuController = menu.GetComponent<PanelMenuController>();
        foreach (string tab in new[] { "Equip", "Lobby", "Shop", "Clan", "Rank" })
        {
            Toggle toggle = Ui.Toggle(menu, "button" + tab, false);
            toggle.group = menu.GetComponent<ToggleGroup>();
            Ui.Set(menuController, "button" + tab, toggle);
            Ui.Set(menuController, "text" + tab, Ui.Text(menu, "text" + tab));
        }
        Ui.Text(menu, "textEquip").gameObject.SetActive(false);
        Ui.Add<PanelCoin>(menu, "PanelCoin");
        Ui.Add<PanelGem>(menu, "PanelGem");
        Ui.Add<PanelTrophy>(menu, "PanelTrophy");
        PanelUserLevelUnlock unlock = Ui.Add<PanelUserLevelUnlock>(Ui.Add<PanelUserPoint>(menu, "PanelUserPoint").transform, "panelUserUnlock");
        unlock.level = 13;
        unlock.gameObject.SetActive(false);
        LB_PanelPlayerName playerName = Ui.Add<LB_PanelPlayerName>(menu, "PanelPlayerName");
        Ui.Button(playerName.transform, "buttonRename", playerName.OnClickRename);
        Ui.Set(Ui.Node("ButtonSetting", menu, typeof(Button), typeof(ButtonSetting)).GetComponent<ButtonSetting>(), "isMenu", true);

        Lobby(Ui.Node("PanelLobby", menu, typeof(LB_PanelLobbyController), typeof(PhotonView)).transform);
        HeroScreen(Ui.Node("PanelEquip", menu, typeof(ToggleGroup), typeof(HE_PanelHeroEquipment)));
        Shop(Ui.Node("PanelShop", menu, typeof(PanelShopController)));
        Ui.Node("PanelClan", menu, typeof(PanelClanController)).SetActive(false);
        Ui.Node("PanelRank", menu, typeof(PanelRankController)).SetActive(false);

        GameObject rename = Ui.Node("PanelRename", canvas, typeof(PanelRename));
        playerName.panelRename = rename;
        playerName.textPlayerName = Ui.Text(playerName.transform, "textPlayerName");
        rename.GetComponent<PanelRename>().textPlayerName = playerName.textPlayerName;
        rename.GetComponent<PanelRename>().inputFieldName = Ui.Add<InputField>(rename.transform, "inputFieldName");
        Ui.Button(rename.transform, "buttonClose", rename.GetComponent<PanelRename>().OnClickCloseButton);
        rename.SetActive(false);

        Ui.Add<SpawnCurrrency>(canvas, "SpawnCurrency");
        Ui.Node("IAPController", null, typeof(IAPController));
        Ui.Node("FirebaseManager", null, typeof(FirebaseManager));
        Wiring.Fill(canvas.gameObject);
        Wiring.Fill(GameObject.Find("IAPController"));
        menuController.panelCompleteFirstMatch = Ui.Prefab<PanelFirstMatchCompleted>("PanelFirstMatchCompleted", null).gameObject;
    }

    static void Lobby(Transform lobby)
    {
        LB_PanelLobbyController controller = lobby.GetComponent<LB_PanelLobbyController>();
        Ui.Set(controller, "stars", System.Array.ConvertAll(Ui.Many<Image>(lobby, "star", 5), i => i.gameObject));
        ButtonBoxController boxes = Ui.Add<ButtonBoxController>(lobby, "ChestSlots");
        boxes.buttonBoxes = Ui.Many<ButtonBoxMainMenu>(boxes.transform, "ChestSlot", 4);
        Ui.Add<ButtonFreeBox>(boxes.transform, "FreeChest");
        Ui.Add<ButtonGameQuest>(lobby, "ButtonQuest");
    }

    static void HeroScreen(GameObject screen)
    {
        Transform t = screen.transform;
        HE_PanelHeroEquipment equipment = screen.GetComponent<HE_PanelHeroEquipment>();
        Ui.Set(equipment, "buttonHeroPrefab", Ui.Prefab<HE_ButtonSelectHero>("HeroButton", b => Ui.Set(b, "objStars", Ui.Many<Image>(b.transform, "star", 5))));
        equipment.buttonLockedHeroPrefab = Ui.Prefab<HE_ButtonSelectHero>("LockedHeroButton", b => Ui.Set(b, "objStars", Ui.Many<Image>(b.transform, "star", 5)));
        HE_PanelCharacterData data = Ui.Add<HE_PanelCharacterData>(t, "PanelCharacterData");
        Ui.Set(data, "buttonSelectSkills", Ui.Many<HE_ButtonSelectSkill>(data.transform, "SkillSlot", 2));
        Ui.Set(data, "buttonSelectPassive", Ui.Many<HE_ButtonSelectPassive>(data.transform, "PassiveSlot", 4));
        Ui.Set(data, "circleGrade", System.Array.ConvertAll(Ui.Many<RectTransform>(data.transform, "grade", 5), r => r.gameObject));
        Ui.Set(data, "imageStarButtons", Ui.Many<Image>(data.transform, "upgradeStar", 5));
        for (int i = 0; i < 2; i++)
        {
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectSkill>()[i], "index", i);
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectSkill>()[i], "spriteFrameRarity", Ui.Sprites("frame", 4));
        }
        for (int i = 0; i < 4; i++)
        {
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectPassive>()[i], "index", i);
            Ui.Set(data.GetComponentsInChildren<HE_ButtonSelectPassive>()[i], "spriteFrameRarity", Ui.Sprites("frame", 4));
        }
        Ui.Set(Ui.Add<HE_PanelListSkill>(t, "PanelListSkill"), "buttonSkillPrefab", Ui.Prefab<HE_ButtonSkill>("SkillCard", null));
        Ui.Set(Ui.Add<HE_PanelListWeapon>(t, "PanelListWeapon"), "buttonWeaponPrefab", Ui.Prefab<HE_ButtonWeapon>("WeaponCard", null));
        Ui.Set(Ui.Add<HE_PanelListPassive>(t, "PanelListPassive"), "buttonPassivePrefab", Ui.Prefab<HE_ButtonPassive>("PassiveCard", null));
        Ui.Set(Ui.Add<HE_PanelListSkin>(t, "PanelListSkin"), "buttonSkinPrefab", Ui.Prefab<HE_ButtonSkin>("SkinCard", null));
        Ui.Set(Ui.Add<HE_PanelHeroStats>(t, "PanelHeroStats"), "panelDetails", Ui.Many<HE_InfoPanelDetail>(t.Find("PanelHeroStats"), "detail", 6));
        HE_PanelSkillInfo info = Ui.Add<HE_PanelSkillInfo>(t, "PanelSkillInfo");
        Ui.Set(info, "panelInfoDetails", Ui.Many<HE_InfoPanelDetail>(info.transform, "detail", 6));
        info.gameObject.SetActive(false);
        foreach (string tab in new[] { "tabSkill", "tabPassive", "tabStat", "tabSkin", "tabWeapon" })
        {
            Toggle toggle = Ui.Toggle(t, tab, tab == "tabSkill");
            toggle.group = t.GetComponent<ToggleGroup>();
            Ui.Set(equipment, tab, toggle);
        }

        screen.SetActive(false);
    }

    static void Shop(GameObject shop)
    {
        PanelShopController controller = shop.GetComponent<PanelShopController>();
        Ui.Set(controller, "buttonBoxPrefab", Ui.Prefab<ButtonBoxPack>("ChestPack", null));
        Ui.Set(controller, "buttonGemPrefab", Ui.Prefab<ButtonGemPack>("GemPack", null));
        Ui.Set(controller, "buttonCoinPrefab", Ui.Prefab<ButtonCoinPack>("GoldPack", null));
        shop.SetActive(false);
    }
}
