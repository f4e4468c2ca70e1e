/*
 * Drives whole matches through the game's text commands, advancing time only with EngineLoop.Run,
 * then checks the active scene, HUD texts and character state. Every test starts from a new player
 * through Open, which asks for the lobby scene and then starts the game. PlaySolo builds on Open
 * by writing the solo match length before the tap that starts the match. Shown and Found look
 * scene objects up by the end of their hierarchy path. StillBot freezes the lone opponent's AI at
 * a chosen spot so that distances, hits and respawn points can be checked.
 */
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
        Open();
        // The length sits on the shared solo mode config, so it has to be written before the tap
        // that starts the match.
        DataManager.OnlineConfig.JSONData.Instance.ModeSolo.GameModeData.GameDuration = seconds;
        Commands.Run("tap buttonPlay_solo_noPlayer");
        // Eight seconds covers the scene change and the intro, so callers can act as soon as this
        // returns.
        EngineLoop.Run(8f);
    }

    /// <summary>Starts the program on a new player, as a fresh run does, and runs until the lobby is open.</summary>
    static void Open()
    {
        // The scene is asked for before Game.Start, so the start opens the lobby rather than
        // whichever scene was asked for last.
        LoadingSceneManager.LoadScene("LobbyGame");
        Game.Start(RulesFixture.Fresh());
        EngineLoop.Run(1f);
    }

    /// <summary>
    /// Gives the text of the first active object whose path ends with name and that carries a Text
    /// component. Inactive copies are passed over, and when nothing matches, First throws and the
    /// test fails.
    /// </summary>
    static string Shown(string name)
    {
        return EngineLoop.SceneObjects.Where(o => o.activeInHierarchy && UiCommands.Path(o.transform).EndsWith(name))
            .Select(o => o.GetComponent<Text>()).First(t => t != null).text;
    }

    static void Run(string format, params object[] args)
    {
        // Formatting with the invariant culture keeps decimals written with a dot, so 1.5 is sent
        // as "1.5" under any locale.
        Commands.Run(string.Format(CultureInfo.InvariantCulture, format, args));
    }

    [Fact]
    public void SoloMatchWonAtTheRuneGrantsGoldExpAndAChestBackInTheLobby()
    {
        PlaySolo(30);
        Assert.Equal("PvP_Map1", SceneManager.GetActiveScene().name);
        CharacterMainController me = PvPManager.MyPlayer;
        // Single also checks that the solo match holds exactly one opponent.
        CharacterMainController bot = PvPManager.OtherPlayer.Single();
        Assert.NotEqual(me.OnlineController.playerData.PlayerInfor.TeamCode, bot.OnlineController.playerData.PlayerInfor.TeamCode);
        Vector3 botStart = bot.transform.position;

        // Walk to the rune in the middle and shoot the bot when it comes near, until the end box shows.
        for (int i = 0; i < 250 && !Commands.Screen().Contains("Button_Confirm"); i++)
        {
            // Recomputed on each step because both characters move.
            Vector3 toBot = bot.transform.position - me.transform.position;
            // Fires only at an active bot within 5 units. A downed bot is inactive and is not shot
            // at.
            if (bot.gameObject.activeInHierarchy && toBot.magnitude < 5)
            {
                Run("fire {0} {1}", toBot.x, toBot.y);
            }
            // Moving along the negative of the hero's position heads for the map's origin. For
            // example, from (-7, 2) the move is (7, -2). The loop is capped at 250 steps of 0.2 s,
            // which is 50 s, longer than the 30 s match.
            Run("move {0} {1}", -me.transform.position.x, -me.transform.position.y);
            EngineLoop.Run(0.2f);
        }
        // The bot has left its start, so its AI ran during the match.
        Assert.NotEqual(botStart, bot.transform.position);
        Assert.True(PvPManager.Instance.GetMyTeamScore() > PvPManager.Instance.GetOtherTeamScore());
        // The HUD shows the score with two digits, so a score of 3 reads "03".
        Assert.Equal(PvPManager.Instance.GetMyTeamScore().ToString("00"), Shown("HUD_All/Text_scoreL"));
        Assert.Equal("00:00", Shown("Clock/Text_time"));

        Commands.Run("tap Button_Confirm");
        EngineLoop.Run(3f);
        // The end box is expected to report 5 gold and a silver chest for the win.
        Assert.Equal("5 GOLD", Shown("UI_text_coin"));
        Assert.Equal("SILVER", Shown("UI_text_chest"));
        Commands.Run("tap buttonOk");
        EngineLoop.Run(5f);

        Assert.Equal("LobbyGame", SceneManager.GetActiveScene().name);
        // After the return to the lobby, the gold is saved and the selected hero holds the 30 exp
        // shown as 30/100.
        Assert.Equal(5, DataManager.GetGold());
        Assert.Equal("30/100", Shown("PanelLobby/textEXPProcess"));
        Assert.Equal(30, DataManager.GetHeroEXP(DataManager.GetHeroSelected()));
    }

    [Fact]
    public void QuickMatchFindsNoPlayerAndFillsBothTeamsWithBotsAtTheSearchTimeout()
    {
        Open();
        Commands.Run("tap buttonPlay");
        // Twelve seconds lets the search give up on real players and fill the match with bots.
        EngineLoop.Run(12f);
        Assert.Equal("PvP_Map1", SceneManager.GetActiveScene().name);
        // Groups every character, including the player's own, by team code.
        var teams = PvPManager.OtherPlayer.Append(PvPManager.MyPlayer).GroupBy(c => c.OnlineController.playerData.PlayerInfor.TeamCode);
        // Two teams of three; of the five other characters all are bots, so the player is the only
        // human.
        Assert.Equal(new[] { 3, 3 }, teams.Select(t => t.Count()));
        Assert.Equal(5, PvPManager.OtherPlayer.Count(c => c.OnlineController.playerData.PlayerInfor.isBot));
    }

    /// <summary>Holds the bot still at a place, as its AI would stand.</summary>
    static CharacterMainController StillBot(Vector3 at)
    {
        CharacterMainController bot = PvPManager.OtherPlayer.Single();
        // Turning CanUpdate off stops the AI, and StopMove ends any move in progress before the
        // bot is placed.
        bot.GetComponent<OnlineBotAIMainController>().CanUpdate = false;
        bot.MoveController.StopMove();
        bot.transform.position = at;
        return bot;
    }

    [Fact]
    public void JoystickMovesTheHeroUpToAWallAndTurnsIt_ABushHidesTheEnemyUntilTheHeroComesNear()
    {
        // A 90 s match outlasts every step of these tests.
        PlaySolo(90);
        CharacterMainController me = PvPManager.MyPlayer;
        var shoot = me.GetComponent<CharacterShootController>();
        float startX = me.transform.position.x;
        Commands.Run("move 1 0");
        EngineLoop.Run(2f);
        // The wall cell in column 5 spans x -5..-4: the hero stops before it.
        Assert.InRange(me.transform.position.x, startX + 1f, -5f);
        // Facing right flips characterFront's x scale to -1.
        Assert.Equal(-1f, shoot.characterFront.transform.localScale.x);
        Commands.Run("move -1 0");
        Commands.Run("move 0 0");
        // Checked with no engine time run, so the turn happens inside the move command itself.
        Assert.Equal(1f, shoot.characterFront.transform.localScale.x);

        // The bush at column 15, row 2 of the map: (5.5, 3.5), the hero's feet 0.34 above.
        CharacterMainController bot = StillBot(new Vector3(5.5f, 3.84f, 3.84f));
        EngineLoop.Run(0.2f);
        // Seen from afar, the bot in the bush is not drawn.
        Assert.False(bot.RendersController.isActive);
        // Two units left of the bush, the hero is near enough to reveal the bot.
        me.transform.position = new Vector3(3.5f, 3.84f, 3.84f);
        EngineLoop.Run(0.2f);
        Assert.True(bot.RendersController.isActive);
        Assert.True(MapBrushManager.Instance.listBrushActive.Count > 0);
        // The bushes listed as active become see-through around the hero.
        Assert.All(MapBrushManager.Instance.listBrushActive, b => Assert.True(b.color.a < 1f));
    }

    [Fact]
    public void FiringSpendsAmmoReloadsAndEachBulletHitsForTheWeaponsDamage()
    {
        PlaySolo(90);
        CharacterMainController me = PvPManager.MyPlayer;
        // Hero and bot stand on the same row 3 units apart, so a shot along +x meets the bot.
        me.transform.position = new Vector3(-7.5f, -0.16f, -0.16f);
        CharacterMainController bot = StillBot(new Vector3(-4.5f, -0.16f, -0.16f));
        var weapon = me.GetComponent<CharacterWeaponController>();
        var hp = bot.GetComponent<CharacterHealthController>();
        int ammo = weapon.weaponStat.AmmoCount;
        // numberShoot counts the shots left and starts full.
        Assert.Equal(ammo, weapon.numberShoot);

        Commands.Run("fire 1 0");
        // The count drops at the moment of firing, before any frame runs.
        Assert.Equal(ammo - 1, weapon.numberShoot);
        EngineLoop.Run(0.15f);
        // After 0.15 s the player's own bullet is in flight to the hero's right.
        BaseBullet bullet = UnityEngine.Object.FindObjectsOfType<BaseBullet>().Single(b => b.Parent == me);
        Assert.True(bullet.transform.position.x > me.transform.position.x);
        EngineLoop.Run(0.35f);
        // By 0.5 s after the shot, one bullet's damage has landed.
        Assert.Equal(hp.initHealth - weapon.weaponStat.DamagePerBullet, hp.currentHealth);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<TextDamage>(), t => t.GetComponentInChildren<TMPro.TextMeshPro>().text == weapon.weaponStat.DamagePerBullet.ToString());

        // Fires the rest of the clip 0.5 s apart. With a clip of 5, the shot above plus 4 here
        // make 5.
        for (int i = 1; i < ammo; i++)
        {
            EngineLoop.Run(0.5f);
            Commands.Run("fire 1 0");
        }
        // The last bullet of the clip refills it and adds the reload time before the next shot.
        Assert.Equal(ammo, weapon.numberShoot);
        // Right after the last shot the weapon cannot fire, and it can again once the reload time
        // has passed.
        Assert.False(weapon.CanShoot());
        EngineLoop.Run(weapon.weaponStat.AmmoRechargeTime + 0.5f);
        Assert.True(weapon.CanShoot());
        // Every shot of the clip is expected to have hit.
        Assert.Equal(hp.initHealth - ammo * weapon.weaponStat.DamagePerBullet, hp.currentHealth);

        // A tap on the attack joystick aims itself at the nearest enemy.
        bot.transform.position = new Vector3(-7.5f, -2.16f, -2.16f);
        // A bare fire command gives no direction; the bot now stands 2 units straight below the
        // hero.
        Commands.Run("fire");
        EngineLoop.Run(0.5f);
        Assert.Equal(hp.initHealth - (ammo + 1) * weapon.weaponStat.DamagePerBullet, hp.currentHealth);
    }

    [Fact]
    public void WithTheJoystickSwitchOffAFingerOffTheUiShootsWhenItLifts()
    {
        PlaySolo(90);
        var weapon = PvPManager.MyPlayer.GetComponent<CharacterWeaponController>();
        // Opening the settings and tapping the control button twice leaves the shooting joystick
        // hidden, as the next line checks.
        Commands.Run("tap HUD_All/ButtonSetting");
        Commands.Run("tap buttonControl");
        Commands.Run("tap buttonControl");
        Assert.False(GUIManager.Instance.shootingJoystick.activeSelf);
        int ammo = weapon.numberShoot;

        // A touch at (900, 300) off the UI does nothing while held and fires once when it lifts.
        Input.SetTouch(0, new Vector2(900, 300));
        EngineLoop.Run(0.1f);
        Assert.Equal(ammo, weapon.numberShoot);
        Input.EndTouch(0);
        EngineLoop.Run(0.1f);
        Assert.Equal(ammo - 1, weapon.numberShoot);

        // Two fingers land together and the one listed first is taken for firing: the other one lifting
        // does not shoot, the firing one lifting does.
        Input.SetTouch(1, new Vector2(900, 300));
        Input.SetTouch(0, new Vector2(300, 500));
        EngineLoop.Run(1.5f);
        Input.EndTouch(0);
        EngineLoop.Run(0.1f);
        // Lifting finger 0 fires nothing, so finger 1 is the one taken for firing.
        Assert.Equal(ammo - 1, weapon.numberShoot);
        Input.EndTouch(1);
        EngineLoop.Run(0.1f);
        Assert.Equal(ammo - 2, weapon.numberShoot);
    }

    [Fact]
    public void HpRegeneratesOutOfCombat_AKilledBotScoresForTheKillerAndRespawnsAtItsSpawnAfterTheRespawnTime()
    {
        PlaySolo(90);
        CharacterMainController me = PvPManager.MyPlayer;
        me.transform.position = new Vector3(-7.5f, -0.16f, -0.16f);
        CharacterMainController bot = StillBot(new Vector3(-4.5f, -0.16f, -0.16f));
        var hp = bot.GetComponent<CharacterHealthController>();
        Commands.Run("fire 1 0");
        EngineLoop.Run(1f);
        // The health left after the single hit is the baseline for regeneration.
        float hit = hp.currentHealth;
        Assert.True(hit < hp.initHealth);
        EngineLoop.Run(3f);
        // No regeneration 4 s after the hit, but some by 7 s.
        Assert.Equal(hit, hp.currentHealth);
        EngineLoop.Run(3f);
        Assert.True(hp.currentHealth > hit);

        // The loop is capped at 80 steps of 0.3 s, which is 24 s of firing.
        for (int i = 0; i < 80 && bot.gameObject.activeSelf; i++)
        {
            Commands.Run("fire 1 0");
            EngineLoop.Run(0.3f);
        }
        Assert.False(bot.gameObject.activeSelf);
        // The killer's side reads "02" on the HUD after the kill.
        Assert.Equal("02", Shown("HUD_All/Text_scoreL"));
        // The kill notice names the bot.
        Assert.Equal(bot.OnlineController.playerData.PlayerInfor.DisplayName, UnityEngine.Object.FindObjectOfType<NotiContent>().nameP2.text);

        EngineLoop.Run(2.5f);
        // The bot is still down 2.5 s after death and back within one more second.
        Assert.False(bot.gameObject.activeSelf);
        EngineLoop.Run(1f);
        Assert.True(bot.gameObject.activeSelf);
        Assert.Equal(hp.initHealth, hp.currentHealth);
        // The bot respawns at the first right spawn point; x is compared to 1 decimal place.
        Assert.Equal(PvPManager.Instance.SpawnPosRights[0].position.x, bot.transform.position.x, 1);
    }

    [Fact]
    public void TrainingFromTheDebugButtonHasThreeStandingBotsAndAMirrorBot_AKilledBotRespawnsOnceAtItsPoint()
    {
        Open();
        // The training button starts a match with no end box, as the assertion below checks.
        Commands.Run("tap Test_SoloTest");
        EngineLoop.Run(3f);
        Assert.Equal("PvP_Map1", SceneManager.GetActiveScene().name);
        var bots = UnityEngine.Object.FindObjectsOfType<OnlineBotAIMainController>();
        Assert.Equal(4, bots.Length);
        // Three of the four bots cannot move.
        Assert.Equal(3, bots.Count(b => !b.CanMove));
        Assert.DoesNotContain("Button_Confirm", Commands.Screen());
        CharacterMainController me = PvPManager.MyPlayer;
        Vector3 point = PvPManager.Instance.SpawnPosSolo[0].position;
        // Picks the bot at the first solo spawn point. The cast to Vector2 drops z, so only the
        // plane distance under 0.1 counts.
        CharacterMainController bot = bots.Select(b => b.CharacterController).Single(c => ((Vector2)(c.transform.position - point)).magnitude < 0.1f);
        int spawns = 0;
        // Counts spawn events for this one bot only.
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterSpawn>(e => spawns += e.character == bot ? 1 : 0);

        for (int i = 0; i < 80 && bot.gameObject.activeSelf; i++)
        {
            // Each step puts the hero 2.5 units left of the bot, so shots along +x reach it
            // wherever it stands.
            me.transform.position = bot.transform.position + new Vector3(-2.5f, 0, 0);
            Commands.Run("fire 1 0");
            EngineLoop.Run(0.3f);
        }
        Assert.False(bot.gameObject.activeSelf);
        EngineLoop.Run(8f);
        Assert.True(bot.gameObject.activeSelf);
        // Exactly one spawn event fired for the bot within the 8 s.
        Assert.Equal(1, spawns);
        Assert.Equal(point.x, bot.transform.position.x, 2);
        Assert.Equal(point.y, bot.transform.position.y, 2);
    }

    static GameObject Found(string path)
    {
        // Unlike Shown, this also finds inactive objects, which lets tests assert that panels are
        // hidden.
        return EngineLoop.SceneObjects.First(o => UiCommands.Path(o.transform).EndsWith(path));
    }

    [Fact]
    public void EmotesShowOnTheAvatars_AKilledBotsAvatarCountsItsRespawn_TheClockWarnsOnlyInTheLastTenSeconds()
    {
        Open();
        DataManager.OnlineConfig.JSONData.Instance.ModeSolo.GameModeData.GameDuration = 20;
        Commands.Run("tap buttonPlay_solo_noPlayer");
        // Only 2 s is run here, unlike PlaySolo, so the later clock checks fall early in the 20 s
        // match.
        EngineLoop.Run(2f);
        Assert.Equal(PvPManager.OtherPlayer.Single().OnlineController.playerData.PlayerInfor.DisplayName, Shown("PanelEnemy/Player0/Text_HeroName"));
        Assert.Single(GUIManager.Instance.miniMap.listAllies);
        Assert.Single(GUIManager.Instance.miniMap.listEnemies);
        Assert.False(Found("PanelAvatars/Ally1").activeSelf);
        Assert.False(Found("Ally0/panelEmotion").activeSelf);
        Assert.False(Found("Ally0/iconAbility").activeSelf);
        int endingSoon = 0;
        float warnedAt = 0;
        // Records how often the warning fires and what the clock reads when it does.
        GameUtils.AddHandler<GameEvent.PvPEvent.GameEndingSoon>(e => { endingSoon++; warnedAt = PvPManager.Instance.UI_clock.GetTime_Current; });
        EngineLoop.Run(6f);
        // The first four characters "00:1" mean 10 to 19 seconds remain, and no warning has fired
        // yet.
        Assert.Equal("00:1", Shown("Clock/Text_time").Substring(0, 4));
        Assert.Equal(0, endingSoon);

        Commands.Run("tap ButtonEmotions");
        Commands.Run("tap Emotion_CRY");
        Assert.True(Found("Ally0/panelEmotion").activeSelf);
        Assert.Equal("CRY", Found("Ally0/panelEmotion/animatorEmotion").GetComponent<Animator>().runtimeAnimatorController.name);
        // The emotion button stays disabled after an emote is used.
        Assert.False(Found("HUD_All/ButtonEmotions").GetComponent<Button>().interactable);

        CharacterMainController me = PvPManager.MyPlayer;
        me.transform.position = new Vector3(-7.5f, -0.16f, -0.16f);
        CharacterMainController bot = StillBot(new Vector3(-4.5f, -0.16f, -0.16f));
        for (int i = 0; i < 60 && bot.gameObject.activeSelf; i++)
        {
            Commands.Run("fire 1 0");
            EngineLoop.Run(0.3f);
        }
        Assert.False(bot.gameObject.activeSelf);
        // The kill shows the ally's ability icon and the enemy's respawn panel.
        Assert.True(Found("Ally0/iconAbility").activeSelf);
        Assert.True(Found("Enemy0/panelRespawn").activeSelf);
        EngineLoop.Run(1.1f);
        // After 1.1 s the respawn countdown reads 1.
        Assert.Equal("1", Shown("Enemy0/panelRespawn/textTimeRespawn"));
        EngineLoop.Run(3f);
        Assert.False(Found("Enemy0/panelRespawn").activeSelf);

        // Waits up to 40 steps of 0.5 s, stopping as soon as the warning fires.
        for (int i = 0; i < 40 && endingSoon == 0; i++)
        {
            EngineLoop.Run(0.5f);
        }
        Assert.Equal(1, endingSoon);
        // The warning comes once, with the clock between 8 and 10 seconds.
        Assert.InRange(warnedAt, 8f, 10f);
    }
}
