// Builds the scene "PvP_Map1" (the match) as the editor would hold it.
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Wiring;

/// <summary>
/// Builds the scene's roots one by one; none becomes active until every root is built and filled.
/// </summary>
public static class MatchScene
{
    public static void Build()
    {
        // Layer table: bullets do not hit their own side; bullets pass each other.
        Physics2D.IgnoreLayerCollision(8, 9);
        Physics2D.IgnoreLayerCollision(11, 14);
        Physics2D.IgnoreLayerCollision(9, 14);
        Physics2D.IgnoreLayerCollision(9, 9);
        Physics2D.IgnoreLayerCollision(14, 14);
        // A barrier (20 player side, 21 enemy side) stops only the other side's shots; shots and skills pass the
        // characters' view parts (default layer).
        Physics2D.IgnoreLayerCollision(9, 20);
        Physics2D.IgnoreLayerCollision(14, 21);
        Physics2D.IgnoreLayerCollision(0, 9);
        Physics2D.IgnoreLayerCollision(0, 14);

        var roots = new List<GameObject>();
        // Roots start inactive, so Unity runs no Awake while the scene is half built.
        GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }
        var cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var follow = cam.AddComponent<ProCamera2D>();
        var shake = cam.AddComponent<ProCamera2DShake>();
        var bounds = cam.AddComponent<ProCamera2DNumericBoundaries>();
        Root("EventSystem").AddComponent<EventSystem>();
        Root("SpawnPoint");
        var manager = Root("GameManager").AddComponent<GameManager>();
        manager.cam2D = follow;
        manager.camShake = shake;
        Root("NetworkingController").AddComponent<INetworkingController>();

        var map = Root("Map");
        var builder = map.AddComponent<MapBuilderController>();
        builder.cameraBounder = bounds;
        builder.collection = MatchAssets.Tiles;
        builder.polygonCollider = Child(map, "Walls").AddComponent<PolygonCollider2D>();
        // Layer 12 makes the map's walls stop movement rays, matching layerNoMove.
        builder.polygonCollider.gameObject.layer = 12;
        builder.isLoadSpawnPos = true;
        builder.brushManager = Child(map, "Brushes").AddComponent<MapBrushManager>();
        builder.brushManager.maxAlphaColor = 1f;
        builder.brushManager.minAlphaColor = 0.5f;

        Root("BezierCurve").AddComponent<BezierCurve>();
        var pool = Root("IngamePoolObject").AddComponent<IngamePoolObject>();
        pool.textDamage = MatchAssets.Prefab<TextDamage>("TextDamage");
        // These timings and speeds live on the pooled prefab, so every damage text spawned from it
        // uses them.
        pool.textDamage.timeScaleUp = pool.textDamage.timeScaleDown = 0.1f;
        pool.textDamage.timeFlyup = 0.5f;
        pool.textDamage.speedScaleUp = pool.textDamage.speedScaleDown = 2f;
        pool.textDamage.speedFlyup = 1f;
        pool.trickserEffect = MatchAssets.Prefab<TrickserEffect>("TrickserEffect");
        pool.effectAllyDie = MatchAssets.Effect("EffectAllyDie");
        pool.effectEnemyDie = MatchAssets.Effect("EffectEnemyDie");
        pool.footSmoke = MatchAssets.Effect("FootSmoke");

        var canvas = Root("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        var gui = canvas.AddComponent<GUIManager>();
        gui.HUD_All = Child(canvas, "HUD_All");
        gui.HUD_Cotroller = Child(gui.HUD_All, "HUD_Controller");
        var input = canvas.AddComponent<InputController>();
        input.joyStickMove = Child(gui.HUD_Cotroller, "JoystickMove").AddComponent<ETCJoystick>();
        // Runtime listeners route the move stick to the input controller.
        input.joyStickMove.onMove.AddListener(input.JoystickValue);
        input.joyStickMove.onTouchStart.AddListener(input.OnTouchStart);
        input.joyStickMove.onTouchUp.AddListener(input.OnTouchUp);
        input.distanceMove = 0.1f;
        gui.shootingJoystick = Child(gui.HUD_Cotroller, "JoystickShoot");
        gui.shootingJoystick.AddComponent<CanvasGroup>();
        gui.shootingJoystick.AddComponent<SkillJoystick>().radius = 1f;
        // The shoot button and the shooting joystick are the same object.
        gui.buttonShoot = gui.shootingJoystick;
        gui.buttonSkillManager = Child(gui.HUD_Cotroller, "ButtonSkills").AddComponent<ButtonSkillManager>();
        gui.buttonSkillManager.listButtonSkill = new System.Collections.Generic.List<ButtonSkill>();
        // Two skill buttons; each stick's buttonToActive is its own button.
        for (int i = 1; i <= 2; i++)
        {
            var button = Child(gui.buttonSkillManager.gameObject, "ButtonSkill" + i);
            button.AddComponent<Button>();
            gui.buttonSkillManager.listButtonSkill.Add(button.AddComponent<ButtonSkill>());
            var skillStick = Child(button, "joystick").AddComponent<SkillJoystick>();
            skillStick.buttonToActive = button.GetComponent<Button>();
            skillStick.radius = 1f;
        }
        gui.buttonAbility = Child(gui.HUD_Cotroller, "ButtonAbility").AddComponent<ButtonAbility>();
        gui.buttonAbility.gameObject.AddComponent<Button>();
        gui.buttonAbility.joystick = Child(gui.HUD_Cotroller, "JoystickAbility");
        gui.buttonAbility.joystick.AddComponent<CanvasGroup>();
        var abilityStick = gui.buttonAbility.joystick.AddComponent<JoystickAbility>();
        abilityStick.radius = 1f;
        abilityStick.buttonToActive = gui.buttonAbility.GetComponent<Button>();
        // The ability stick is hidden at start.
        gui.buttonAbility.joystick.SetActive(false);
        gui.miniMap = Child(gui.HUD_All, "MiniMap").AddComponent<MinimapObjectController>();
        foreach (string arrow in new[] { "playerArrowPrefab", "enemyArrowPrefab" })
        {
            // The arrow fields are private, so they are set by reflection. If a field is renamed,
            // GetField returns null and SetValue throws.
            typeof(MinimapObjectController).GetField(arrow, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(gui.miniMap, MatchAssets.Prefab<Image>(arrow).gameObject.AddComponent<PvP_MiniMapObject>());
        }
        gui.panelAvatarController = Child(gui.HUD_All, "PanelAvatars").AddComponent<PanelAvatarController>();
        Avatars(gui.panelAvatarController, "allyAvatarButton", "Ally");
        Avatars(gui.panelAvatarController, "enemyAvatarButton", "Enemy");
        gui.button_quitGame = Child(gui.HUD_All, "ButtonQuitGame").AddComponent<Button>();
        var emotions = Ui.Button(gui.HUD_All.transform, "ButtonEmotions", null).gameObject.AddComponent<ButtonEmotions>();
        emotions.GetComponent<Button>().onClick.AddPersistentListener(emotions.ShowOnOffEmotion);
        emotions.panelEmotion = Child(emotions.gameObject, "panelEmotion");
        foreach (EmotionID id in System.Enum.GetValues(typeof(EmotionID)))
        {
            // Each foreach pass has its own id, so every button sends its own emotion.
            Ui.Button(emotions.panelEmotion.transform, "Emotion_" + id, () => emotions.SendEmotion((int)id));
        }
        emotions.panelEmotion.SetActive(false);
        Ui.Node("ButtonSetting", gui.HUD_All.transform, typeof(Image), typeof(Button), typeof(ButtonSetting));

        TutAssets.AddToMatch(canvas);
        var pvp = Root("PvPManager").AddComponent<PvPManager>();
        pvp.photonPvPManager = Root("PhotonPvPManager").AddComponent<PhotonPvPManager>();
        pvp.photonPvPManager.photonView = pvp.photonPvPManager.gameObject.AddComponent<PhotonView>();
        pvp.ObjectMoveController = pvp.gameObject.AddComponent<ObjectMoveController>();
        // Left, right and solo spawns have three points each, at x = -6, 6 and 3.
        pvp.SpawnPosLefts = Points(pvp.gameObject, "Left", -6f);
        pvp.SpawnPosRights = Points(pvp.gameObject, "Right", 6f);
        pvp.SpawnPosSolo = Points(pvp.gameObject, "Solo", 3f);
        pvp.UI_clock = Child(gui.HUD_All, "Clock").AddComponent<ClockUIController>();
        pvp.notiMyTeam = Child(gui.HUD_All, "NotifMyTeam").AddComponent<NotifPanelController>();
        pvp.notiEnemyTeam = Child(gui.HUD_All, "NotifEnemyTeam").AddComponent<NotifPanelController>();
        foreach (var notif in new[] { pvp.notiMyTeam, pvp.notiEnemyTeam })
        {
            Ui.Set(notif, "Prefab_Image_perTurn", Ui.Prefab<Image>("KillLine", line => line.gameObject.AddComponent<NotiContent>()));
            notif.heroStatManager = GameDB.Instance.heroStatManager;
        }
        foreach (string text in new[] { "Text_scoreL", "Text_scoreR", "textCountDown", "Text_mainText", "Text_mainText2" })
        {
            Ui.Set(pvp, text, Ui.Text(gui.HUD_All.transform, text));
        }
        Ui.Set(pvp, "Text_Ingame_Object", Child(gui.HUD_All, "TextInGame"));
        Root("UICamera").AddComponent<Camera>();
        pvp.Panel_cd = Child(canvas, "Panel_cd");
        pvp.Text_cd = Child(pvp.Panel_cd, "Text_cd").AddComponent<Text>();
        pvp.Panel_introIngame = Child(canvas, "PanelIntroIngame").AddComponent<PanelIntroIngame>();
        foreach (string side in new[] { "PanelPlayer", "PanelEnemy" })
        {
            var panel = Child(pvp.Panel_introIngame.gameObject, side);
            for (int i = 0; i < 3; i++)
            {
                Child(panel, "Player" + i).AddComponent<PanelBattlePlayerInfor>();
            }
        }
        pvp.Panel_introIngame.gameObject.SetActive(false);
        // Dropping to zero first discards the default path a new PolygonCollider2D holds, so all
        // 16 paths start empty.
        builder.polygonCollider.pathCount = 0;
        builder.polygonCollider.pathCount = 16;
        // Every root is filled before any is activated. When the Awake calls run, every root's
        // references are already in place.
        foreach (GameObject root in roots)
        {
            Fill(root);
        }
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>Avatar slots (shown as players join): ability icon, respawn count, skills (shown on a tap), emote.</summary>
    static void Avatars(PanelAvatarController panel, string field, string name)
    {
        // Three slots per side, matching the three spawn points and the three intro entries per
        // side.
        var buttons = new ButtonAvatar[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Child(panel.gameObject, name + i);
            buttons[i] = slot.AddComponent<ButtonAvatar>();
            var parts = new Dictionary<string, GameObject>();
            foreach (string part in new[] { "iconAbility", "panelRespawn", "panelSkill", "panelEmotion" })
            {
                parts[part] = Child(slot, part);
                Ui.Set(buttons[i], part, parts[part]);
                // Each part starts hidden and is shown by the avatar code as needed.
                parts[part].SetActive(false);
            }
            Ui.Set(buttons[i], "imageSkill", Ui.Many<Image>(parts["panelSkill"].transform, "imageSkill", 2));
            Ui.Set(buttons[i], "textTimeRespawn", Child(parts["panelRespawn"], "textTimeRespawn").AddComponent<Text>());
            GameObject icon = Child(parts["panelEmotion"], "animatorEmotion");
            icon.AddComponent<IconEmotion>();
            Ui.Set(buttons[i], "animatorEmotion", icon.AddComponent<Animator>());
            // Hidden until a player takes the slot.
            slot.SetActive(false);
        }
        Ui.Set(panel, field, buttons);
    }

    static Transform[] Points(GameObject owner, string name, float x)
    {
        var points = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            points[i] = Child(owner, name + i).transform;
            // y = 2 - 2i, so the points stand at y = 2, 0 and -2.
            points[i].position = new Vector3(x, 2f - 2f * i, 0);
        }
        return points;
    }
}
