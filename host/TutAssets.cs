// The first run and the tutorials as the editor holds them: the name panel and the menu's spotlight tutorials on the
// lobby, the tutorial match's controller prefab (marker, dummies, NPC popup) and the
// in-match tutorial of the first real match.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Wiring;

public static class TutAssets
{
    /// <summary>Lobby: the name panel (shown by the first spotlight while tutorial 1 is not done), the hero-screen
    /// spotlight that follows it and the debug buttons Test_Tut and Test_SoloTest (training).</summary>
    public static void AddToLobby(Transform canvas)
    {
        GameObject namePanel = Ui.Node("PanelNamePlayer", canvas, typeof(PanelNamePlayer));
        PanelNamePlayer name = namePanel.GetComponent<PanelNamePlayer>();
        name.inputFieldName = Ui.Add<InputField>(namePanel.transform, "inputPlayerName");
        name.buttonName = Ui.Button(namePanel.transform, "buttonPlayerName", null);
        namePanel.SetActive(false);

        PanelMenuController menu = canvas.GetComponentInChildren<PanelMenuController>(true);
        TUT_CanvasTut menuTut = CanvasTut(canvas, "TUT_CanvasMenu", 3, new[]
        {
            "Open your hero here.", "Your weapons are in this tab.", "This is your Blaster.",
            "Look at its details.", "You have cards enough: upgrade it!", "Close the details.", "Now back to the lobby!",
        }, menu.buttonEquip.gameObject, canvas.Find("PanelMenu/PanelEquip/tabWeapon").gameObject);
        menuTut.gameObject.SetActive(false);
        TUT_CanvasTut nameTut = CanvasTut(canvas, "TUT_CanvasName", 1, new[] { "Welcome, hero! What is your name?" }, namePanel);
        nameTut.nextTUT = menuTut;

        LB_PanelLobbyController lobby = canvas.GetComponentInChildren<LB_PanelLobbyController>(true);
        Ui.Button(lobby.transform, "Test_Tut", lobby.Test_Tut);
        Ui.Button(lobby.transform, "Test_SoloTest", lobby.Test_SoloTest);
    }

    /// <summary>A spotlight tutorial: the catch button, the hand, the NPC popup; its steps are the given objects plus
    /// those HE_PanelListWeapon adds.</summary>
    static TUT_CanvasTut CanvasTut(Transform canvas, string name, int number, string[] texts, params GameObject[] steps)
    {
        GameObject root = Ui.Node(name, canvas, typeof(Canvas), typeof(VerticalLayoutGroup), typeof(TUT_CanvasTut));
        TUT_CanvasTut tut = root.GetComponent<TUT_CanvasTut>();
        tut.tutNumber = number;
        tut.maxTut = texts.Length;
        tut.stringTut = texts;
        tut.isPanelOnTop = texts.Select(t => true).ToArray();
        tut.objectTut = steps.ToList();
        tut.button = Ui.Button(root.transform, "buttonTut", null);
        tut.hand = Hand(root.transform);
        tut.popupNPC = Popup(root.transform);
        Ui.Filled(root);
        return tut;
    }

    static GameObject Hand(Transform parent)
    {
        GameObject hand = Ui.Node("hand", parent);
        Ui.Node("handImage", hand.transform, typeof(Image), typeof(Animator));
        hand.SetActive(false);
        return hand;
    }

    static TUT_NPCPopup Popup(Transform parent)
    {
        TUT_NPCPopup popup = Ui.Node("popupNPC", parent, typeof(HorizontalLayoutGroup), typeof(TUT_NPCPopup)).GetComponent<TUT_NPCPopup>();
        popup.layout = popup.GetComponent<HorizontalLayoutGroup>();
        popup.objNPC = Ui.Node("objNPC", popup.transform, typeof(Image)).transform;
        popup.objPanelText = Ui.Node("objPanelText", popup.transform, typeof(Image)).transform;
        popup.textTut = Ui.Add<TextMeshProUGUI>(popup.objPanelText, "textTut");
        popup.gameObject.SetActive(false);
        return popup;
    }

    /// <summary>Match: the first real match's in-match tutorial over the HUD (its Awake removes it in other matches;
    /// made before the PvPManager, whose offline start raises StartGame from its Start; its clock is the scene's, wired
    /// at the end).</summary>
    public static void AddToMatch(GameObject canvas)
    {
        GameObject root = Ui.Node("TUT_Ingame", canvas.transform, typeof(TUT_IngameController));
        TUT_IngameController ingame = root.GetComponent<TUT_IngameController>();
        ingame.panelTut = Ui.Node("panelTut", root.transform, typeof(VerticalLayoutGroup));
        ingame.verticalLayout = ingame.panelTut.GetComponent<VerticalLayoutGroup>();
        ingame.hand = Hand(ingame.panelTut.transform);
        ingame.popupNPC = Popup(ingame.panelTut.transform);
        ingame.buttonClose = Ui.Button(ingame.panelTut.transform, "buttonClose", ingame.HideTut);
        ingame.panelRune = Ui.Node("panelRune", ingame.panelTut.transform);
        ingame.imageRune = Ui.Add<Image>(ingame.panelRune.transform, "imageRune");
        ingame.panelRune.SetActive(false);
        ingame.panelTut.SetActive(false);
        ingame.spriteRune1 = Ui.Blank("rune1");
        ingame.spriteRune2 = Ui.Blank("rune2");
        ingame.objectTut = new List<GameObject> { canvas.transform.Find("HUD_All/PanelAvatars").gameObject, canvas.transform.Find("HUD_All/MiniMap").gameObject };
        ingame.stringTut = new[]
        {
            "Your team and the enemies are up here.", "The map in the corner shows|where everyone is.",
            "Runes appear in the middle of the arena.", "Take a rune and hold it to score for your team.",
            "A rune has appeared!", "You have the rune. Stay alive!", "Your ultimate is ready: tap it!",
        };
    }

    /// <summary>The tutorial match's controller prefab (on the TUT rule): the NPC's canvas, the marker, two standing
    /// dummies and a moving one.</summary>
    public static TUT_TutController TutController()
    {
        using (EngineLoop.AssetScope())
        {
            var root = new GameObject("TUT_TutController");
            TUT_TutController tut = root.AddComponent<TUT_TutController>();
            GameObject canvas = Ui.Node("CanvasTut", root.transform, typeof(Canvas), typeof(TUT_CanvasIngame));
            tut.popupNPC = Popup(canvas.transform);
            tut.stringTut = new[]
            {
                "Walk to the marker on your right.", "Shoot the two dummies on your right.",
                "This one moves. Shoot it too!", "Defeat the enemy!", "Well done! You are ready for the arena.",
            };
            tut.movePosition = Child(root, "MovePosition").AddComponent<TUT_MovePosition>();
            tut.movePosition.transform.position = new Vector3(-6f, 0.5f + GameConst.OFFSET_CHARACTER, 0);
            tut.dummies = new[] { Dummy(root, "Dummy1", new Vector3(-4f, 0.6f, 0)), Dummy(root, "Dummy2", new Vector3(-4f, -0.6f, 0)) };
            tut.dummyMove = Child(root, "DummyMove").AddComponent<TUT_DummyMove>();
            tut.dummyMove.dotPath = tut.dummyMove.gameObject.AddComponent<DG.Tweening.DOTweenPath>();
            tut.dummyMove.transform.position = new Vector3(-3.5f, 0, 0);
            Dummy(tut.dummyMove.gameObject, "Dummy3", Vector3.zero);
            tut.enemyHeroes = new[] { 6 };
            tut.enemyPoints = new[] { Child(root, "EnemyPoint").transform };
            tut.enemyPoints[0].position = new Vector3(-3.5f, 0, 0);
            return tut;
        }
    }

    static TUT_Dummy Dummy(GameObject parent, string name, Vector3 position)
    {
        GameObject go = Child(parent, name);
        go.transform.localPosition = position;
        go.layer = (int)LayerType.Enemy;
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.8f);
        go.AddComponent<MeshRenderer>();
        TUT_Dummy dummy = go.AddComponent<TUT_Dummy>();
        dummy.meshFilter = go.AddComponent<MeshFilter>();
        dummy.baseHealth = go.AddComponent<BaseHealth>();
        dummy.baseHealth.initHealth = 600;
        GameObject shadow = Child(go, "shadow");
        shadow.AddComponent<MeshRenderer>();
        dummy.shadowFilter = shadow.AddComponent<MeshFilter>();
        dummy.textHealth = Child(go, "textHealth").AddComponent<TextMeshPro>();
        return dummy;
    }
}
