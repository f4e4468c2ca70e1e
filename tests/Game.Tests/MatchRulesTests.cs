/*
 * Plays solo matches through the scenes the program builds and checks the match rules. Each test
 * starts with StartSoloWithStillBot, which loads the lobby, starts the game from
 * RulesFixture.Fresh(), taps the solo play button and freezes the one bot at a given spot. Time
 * then moves only through EngineLoop.Run and EngineLoop.Frame. HitOnce fires one shot from the
 * player and returns the bot's health loss, and the other tests read scores, saved data and
 * panels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Rules of a running match, through the scene as the program builds it: damage after armor, shields
/// and spawn immunity, rune capture, and the end box's trophies and rewards.
/// </summary>
public class MatchRulesTests
{
    /// <summary>
    /// The duration is written after the lobby's first second and before the play tap that starts
    /// the match. Single() throws unless exactly one opponent exists, and the bot's AI updates and
    /// movement are stopped before it is placed.
    /// </summary>
    static CharacterMainController StartSoloWithStillBot(Vector3 botAt, int seconds = 90)
    {
        LoadingSceneManager.LoadScene("LobbyGame");
        Game.Start(RulesFixture.Fresh());
        EngineLoop.Run(1f);
        DataManager.OnlineConfig.JSONData.Instance.ModeSolo.GameModeData.GameDuration = seconds;
        Commands.Run("tap buttonPlay_solo_noPlayer");
        EngineLoop.Run(8f);
        CharacterMainController bot = PvPManager.OtherPlayer.Single();
        bot.GetComponent<OnlineBotAIMainController>().CanUpdate = false;
        bot.MoveController.StopMove();
        bot.transform.position = botAt;
        return bot;
    }

    /// <summary>
    /// This steps frames with no limit until the weapon can shoot, so a weapon that never becomes
    /// ready hangs the test. The loss is read 0.4 s after firing, as health before minus health
    /// after.
    /// </summary>
    static float HitOnce(CharacterMainController bot)
    {
        var hp = bot.GetComponent<CharacterHealthController>();
        float before = hp.currentHealth;
        var weapon = PvPManager.MyPlayer.GetComponent<CharacterWeaponController>();
        while (!weapon.CanShoot())
        {
            EngineLoop.Frame();
        }
        Commands.Run("fire 1 0");
        EngineLoop.Run(0.4f);
        return before - hp.currentHealth;
    }

    [Fact]
    public void ABulletDealsItsDamageLessArmor_NothingThroughAShieldOrWhileImmune()
    {
        CharacterMainController bot = StartSoloWithStillBot(new Vector3(-4.5f, -0.16f, -0.16f));
        PvPManager.MyPlayer.transform.position = new Vector3(-7.5f, -0.16f, -0.16f);
        var hp = bot.GetComponent<CharacterHealthController>();
        int damage = PvPManager.MyPlayer.GetComponent<CharacterWeaponController>().weaponStat.DamagePerBullet;

        // Each case undoes the one before it (armor back to 0, shield off), so every assertion
        // tests one rule alone. With a bullet damage of 150, for example, armor 100 lets 50
        // through.
        hp.SetArmor(100);
        Assert.Equal(damage - 100, HitOnce(bot));
        hp.SetArmor(damage);
        Assert.Equal(0, HitOnce(bot));
        hp.SetArmor(0);
        hp.isShieldProtecting = true;
        Assert.Equal(0, HitOnce(bot));
        hp.isShieldProtecting = false;
        bot.SetCanTakeDamage(false);
        Assert.Equal(0, HitOnce(bot));
    }

    [Fact]
    public void TheRuneGoesToTheOneInItsAreaAfterTheCaptureTimeAndScoresItsValue()
    {
        StartSoloWithStillBot(new Vector3(7.5f, -3.16f, -3.16f));
        PvPManager.MyPlayer.transform.position = new Vector3(-1.5f, -0.16f, -0.16f);
        // This polls in 0.1 s steps for up to 10 s, so the rune is found within 0.1 s of
        // appearing.
        for (int i = 0; i < 100 && Object.FindObjectOfType<ItemRune>() == null; i++)
        {
            EngineLoop.Run(0.1f);
        }
        ItemRune rune = Object.FindObjectOfType<ItemRune>();
        Assert.NotNull(rune);
        EngineLoop.Run(0.2f);
        Assert.Equal(PvPManager.MyPlayer, rune.CurrentTaker);
        // The score is still 0 at 2.7 s after the rune is found and 3 points at 3.2 s, so the
        // capture time lies between the two, within the 0.1 s polling step.
        EngineLoop.Run(2.5f);
        Assert.Equal(0, PvPManager.Instance.GetMyTeamScore());
        EngineLoop.Run(0.5f);
        Assert.False(rune.gameObject.activeSelf);
        Assert.Equal(PvPManager.MyPlayer, ItemRune.CharacterOwner);
        Assert.Equal(3, PvPManager.Instance.GetMyTeamScore());
        Assert.Equal(0, PvPManager.Instance.GetOtherTeamScore());
    }

    [Fact]
    public void TheEndBoxSavesTheNewTrophiesPaysGoldAndAChestOnlyForAWinAndLevelsTheHeroUp()
    {
        StartSoloWithStillBot(new Vector3(7.5f, -3.16f, -3.16f));
        // From 100 trophies, the first call saves 90 and the second, given -1, leaves 90, and
        // neither pays gold. Only the third saves 110, pays base gold plus the level bonus and
        // adds one chest, which is counted after reloading the chest info.
        DataManager.SetUserTrophy(100);
        PanelEndGameBox box = PanelEndGameBox.Instance();
        box.SetStatus(1, 3, 90);
        Assert.Equal(90, DataManager.GetUserTrophy());
        Assert.Equal(0, DataManager.GetGold());
        box.SetStatus(2, 2, -1);
        Assert.Equal(90, DataManager.GetUserTrophy());
        Assert.Equal(0, DataManager.GetGold());
        GameContext.LoadPlayerChestInfo();
        int chests = GameContext.GetPlayerChestInfo().Length;
        box.SetStatus(3, 1, 110);
        Assert.Equal(110, DataManager.GetUserTrophy());
        Assert.Equal(GameConst.GoldGain_Base + GameConst.GoldGain_BonusPerUserLevel * DataManager.GetUserLevel(), DataManager.GetGold());
        GameContext.LoadPlayerChestInfo();
        Assert.Equal(chests + 1, GameContext.GetPlayerChestInfo().Length);

        // EXP past the level's need raises the hero one level and keeps the rest, with the level-up panel.
        Hero hero = GameDB.Instance.heroStatManager.GetHeroByID(DataManager.GetHeroSelected());
        // 90 + 30 = 120 EXP ends at level 2 with 20 left, so level 1 needs 100 EXP here. The 3 s
        // run passes before the values are read back.
        DataManager.SetHeroEXP(hero.ID, 90);
        box.UpdateHero(hero, 30);
        EngineLoop.Run(3f);
        Assert.Equal(2, DataManager.GetHeroLevel(hero.ID));
        Assert.Equal(20, DataManager.GetHeroEXP(hero.ID));
        Assert.NotNull(Object.FindObjectOfType<PanelHeroLevelUp>());

        // At a grade's last level the EXP gathers towards the star upgrade and the level stays.
        DataManager.SetHeroLevel(hero.ID, 7);
        DataManager.SetHeroEXP(hero.ID, 500);
        box.UpdateHero(hero, 30);
        EngineLoop.Run(3f);
        Assert.Equal(7, DataManager.GetHeroLevel(hero.ID));
        Assert.Equal(530, DataManager.GetHeroEXP(hero.ID));
    }

    [Fact]
    public void ATieAtTheEndGoesToOvertime_ATieThenEndsTheMatchAsADraw()
    {
        // With an 8 s match, 8 s beyond the helper's run ends regular time at 0 to 0. At that
        // point the clock shows COUNTDOWN reading 15 to 20 and there is no end box. After 24 s
        // more the still-tied overtime ends, and confirming opens the box with no gold paid.
        StartSoloWithStillBot(new Vector3(7.5f, -3.16f, -3.16f), 8);
        EngineLoop.Run(8f);
        Assert.Equal(0, PvPManager.Instance.GetMyTeamScore());
        Assert.Contains("COUNTDOWN", PvPManager.Instance.UI_clock.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        Assert.InRange(PvPManager.Instance.UI_clock.GetTime_Current, 15f, 20f);
        Assert.Null(Object.FindObjectOfType<PanelEndGameBox>());
        EngineLoop.Run(24f);
        Assert.True(Commands.Screen().Contains("Button_Confirm"));
        Commands.Run("tap Button_Confirm");
        EngineLoop.Run(1f);
        Assert.NotNull(Object.FindObjectOfType<PanelEndGameBox>());
        Assert.Equal(0, DataManager.GetGold());
    }

    [Fact]
    public void ABotWanderingTowardsPointsPastAWallGoesOnToItsNextPoint()
    {
        CharacterMainController bot = StartSoloWithStillBot(new Vector3(5f, 3.84f, 3.84f));
        var ai = bot.GetComponent<OnlineBotAIMainController>();
        Object.FindObjectOfType<GameRule_Solo>().Time_RuneShowUp = 0;
        ai.CanUpdate = true;
        bot.MoveCanMove = true;
        PvPManager.MyPlayer.transform.position = new Vector3(-7.5f, -3.16f, -3.16f);
        // Past the bot's own walk to the middle; then every point of the area lies in the top wall, as much of a
        // retreat's area around a point near the walls does.
        EngineLoop.Run(9f);
        bot.transform.position = new Vector3(5f, 3.84f, 3.84f);
        ai.AutoMoveToAroundPoint(new Vector3(5f, 5.5f, 0f), new Vector2(6f, 0f));
        EngineLoop.Run(3f);
        // Vector2.Distance drops z, so only movement in x and y counts. More than 1 unit over the
        // 300 frames shows the bot kept moving.
        float walked = 0;
        for (int i = 0; i < 300; i++)
        {
            Vector3 at = bot.transform.position;
            EngineLoop.Frame();
            walked += Vector2.Distance(at, bot.transform.position);
        }
        Assert.True(walked > 1, "walked " + walked);
    }
}
