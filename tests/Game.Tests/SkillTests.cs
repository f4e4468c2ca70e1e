/*
 * Plays real solo matches in the PvP_Map1 scene and checks skills, ultimates, passives and guns
 * against the numbers the game's data gives. StartMatch saves a loadout into fresh player data,
 * creates a Photon room, loads the arena and waits until the HUD and the skill buttons are ready.
 * Enemy stops the bot's AI and places both characters in the bottom lane. Each test then types
 * commands ("skill N dx dy", "fire dx dy"), advances time with EngineLoop.Run and reads health,
 * speed, status flags and damage modifiers. In these tests, slots 1 and 2 are the equipped skills
 * and slot 3 is the ultimate.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test and calls Dispose after it.
/// </summary>
public class SkillTests : System.IDisposable
{
    /// <summary>Leaves the room the match was played in, so the next test starts offline as the program does.</summary>
    public void Dispose()
    {
        PhotonNetwork.Disconnect();
        // The frame after the disconnect matches StartMatch, which also runs a frame after each
        // Photon call.
        EngineLoop.Frame();
    }

    /// <summary>
    /// Equips the hero in the player's data as the hero screen saves it (skills and passives at level 1), opens a solo
    /// match against a bot as the lobby does, and runs until the bot is in.
    /// </summary>
    static CharacterMainController StartMatch(int hero, int[] skills, int[] passives = null, int weapon = 0)
    {
        // This flag is cleared before the start, as RulesFixture.Fresh does.
        PlayfabController.isInitData = false;
        // Each match gets a new random data folder, so the equipment saved below starts from an
        // empty player.
        Game.Start(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        EngineLoop.Run(1f);
        DataManager.SetHeroOwned(hero);
        DataManager.SetHeroSelected(hero);
        CharacterData data = DataManager.GetCharacterData(hero);
        // skills[i] goes into slot i, so "skill 1" casts the array's first id. Each skill is also
        // given level 1 in the player's data.
        for (int i = 0; i < skills.Length; i++)
        {
            DataManager.SetSkillLevel(skills[i], 1);
            data.skills[i] = GameDB.Instance.skillStatManager.GetSkillByID(skills[i]);
        }
        // A null passives array loops zero times; passives[i] is only read when the array is
        // non-null.
        for (int i = 0; i < (passives ?? new int[0]).Length; i++)
        {
            DataManager.SetPassiveLevel(passives[i], 1);
            data.passives[i] = GameDB.Instance.passiveStatManager.GetPassiveById(passives[i]);
        }
        // A weapon of 0 keeps the hero's saved weapon; any other id is equipped at level 1.
        if (weapon > 0)
        {
            DataManager.SetWeaponLevel(weapon, 1);
            data.weapon = GameDB.Instance.weaponStatManager.GetWeaponByID(weapon);
        }
        // The character data is saved once, after every slot has been filled.
        DataManager.SetCharacterData(hero, data);
        GameContext.isLoadLoobyGame = true;
        // The solo rule is copied from the game-mode table; the out index is discarded.
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(PvPManager.PvPGameMode.PLAY_SOLO, out _));
        PvPGameConfig.PvP_current_gameMode.AllowPlayer = false;
        // Disconnecting first leaves any room still open from an earlier match in the same test,
        // as in the gun loop below. Then the test connects and creates a room with no name.
        PhotonNetwork.Disconnect();
        EngineLoop.Frame();
        PhotonNetwork.ConnectUsingSettings("1");
        EngineLoop.Frame();
        PhotonNetwork.CreateRoom(null, new RoomOptions(), null);
        EngineLoop.Frame();
        PvPGameConfig.ResetAllData();
        new GameObject("Lobby").AddComponent<PhotonLobbyEzController>().SetupData();
        SceneManager.LoadScene("PvP_Map1");
        EngineLoop.Frame();
        // Ten seconds of play, followed by up to 40 half-second steps (20 s more), until the HUD
        // is active and the first skills.Length buttons can spawn. Buttons for empty slots are not
        // checked. With no skills, All over an empty sequence is true, so only the HUD counts. If
        // the wait runs out, the test goes on and its asserts decide.
        EngineLoop.Run(10f);
        var gui = Object.FindObjectOfType<GUIManager>();
        for (int i = 0; i < 40 && !(gui.HUD_Cotroller.activeInHierarchy && gui.buttonSkillManager.listButtonSkill.Take(skills.Length).All(b => b.GetCanSpawn())); i++)
        {
            EngineLoop.Run(0.5f);
        }
        EngineLoop.Frame();
        return PvPManager.MyPlayer;
    }

    /// <summary>The solo match's enemy bot, without its AI (standing still), put at (x, y) from the player, who is
    /// moved to the open bottom lane of the arena.</summary>
    static CharacterMainController Enemy(CharacterMainController me, float x, float y)
    {
        // The first character on the Enemy layer is the solo match's bot. Its AI is turned off and
        // its move stopped so that it stands still.
        var bot = Object.FindObjectsOfType<CharacterMainController>().First(c => c.gameObject.layer == (int)LayerType.Enemy);
        bot.GetComponent<OnlineBotAIMainController>().enabled = false;
        bot.MoveController.StopMove();
        // The player stands at (-3, -4.5). For example, Enemy(me, 3, 0) puts the bot at (0, -4.5).
        Put(me, -3f, -4.5f);
        Put(bot, -3f + x, -4.5f + y);
        return bot;
    }

    static void Put(CharacterMainController c, float x, float y)
    {
        // z takes the same value as y.
        c.transform.position = new Vector3(x, y, y);
    }

    static void Type(string line)
    {
        Commands.Run(line);
    }

    [Fact]
    public void ShockPistolAndFreezeShotHitStunAndChangeTheDamageTaken()
    {
        var me = StartMatch(5, new[] { 7, 6 });
        var enemy = Enemy(me, 3, 0);
        // With the bot 3 units right, slot 1 takes 250 and sets the shock; within one more second
        // the shock, the lost control and the -0.2 damage modifier are all gone. Slot 2 then takes
        // 300 more, sets freeze and +0.5.
        float hp = enemy.HealthController.currentHealth;
        Type("skill 1 1 0");
        EngineLoop.Run(0.4f);
        Assert.Equal(hp - 250, enemy.HealthController.currentHealth);
        Assert.True(enemy.MoveController.isShock);
        Assert.False(enemy.ShootController.canControl);
        Assert.Equal(-0.2f, enemy.HealthController.bonusDamageEffect, 3);
        EngineLoop.Run(1f);
        Assert.False(enemy.MoveController.isShock);
        Assert.True(enemy.ShootController.canControl);
        Assert.Equal(0f, enemy.HealthController.bonusDamageEffect, 3);

        Type("skill 2 1 0");
        EngineLoop.Run(0.4f);
        Assert.Equal(hp - 250 - 300, enemy.HealthController.currentHealth);
        Assert.True(enemy.MoveController.isFreeze);
        Assert.Equal(0.5f, enemy.HealthController.bonusDamageEffect, 3);
        // A second freeze on the frozen enemy stuns it anew, past the end of the first.
        EngineLoop.Run(0.8f);
        // The refill lets slot 2 be cast again at once. The bot still has no control 1 s after the
        // second cast, and it is released by 1.5 s later.
        Object.FindObjectOfType<GUIManager>().buttonSkillManager.RefillAllSkill();
        EngineLoop.Frame();
        Type("skill 2 1 0");
        EngineLoop.Run(1f);
        Assert.False(enemy.ShootController.canControl);
        EngineLoop.Run(1.5f);
        Assert.False(enemy.MoveController.isFreeze);
        Assert.True(enemy.ShootController.canControl);
        Assert.Equal(0f, enemy.HealthController.bonusDamageEffect, 3);

        // Killed while shocked, the enemy comes back without the shock's change to the damage taken.
        Object.FindObjectOfType<GUIManager>().buttonSkillManager.RefillAllSkill();
        EngineLoop.Frame();
        Type("skill 1 1 0");
        EngineLoop.Run(0.4f);
        // The bot is left at 1 health while shocked, so one bullet kills it. Five seconds later it
        // is active again with a modifier of 0.
        enemy.HealthController.currentHealth = 1;
        Type("fire 1 0");
        EngineLoop.Run(5f);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(0f, enemy.HealthController.bonusDamageEffect, 3);
    }

    [Fact]
    public void BurnAndSnareGrenadesLandAtTheAimedRangeAndHitWhoIsThere()
    {
        var me = StartMatch(5, new[] { 3, 5 });
        var enemy = Enemy(me, 5, 0);
        // The bot stands 5 units away. Slot 1 takes 4 * 100 = 400 over 3 s. Slot 2 takes 200 more
        // and cuts speed to 0.6 times; the speed is back 2 s later.
        float hp = enemy.HealthController.currentHealth, speed = enemy.MoveController.speed;
        Type("skill 1 1 0");
        EngineLoop.Run(3f);
        Assert.Equal(hp - 4 * 100, enemy.HealthController.currentHealth);

        Type("skill 2 1 0");
        EngineLoop.Run(1f);
        Assert.Equal(hp - 400 - 200, enemy.HealthController.currentHealth);
        Assert.Equal(speed * 0.6f, enemy.MoveController.speed, 3);
        EngineLoop.Run(2f);
        Assert.Equal(speed, enemy.MoveController.speed, 3);
    }

    [Fact]
    public void HealBombAndHealBlastHealTheCasterAtOnceAndThenEachTick()
    {
        var me = StartMatch(2, new[] { 2, 8 });
        Enemy(me, 8f, 0);
        var skills = me.SkillController;
        var health = me.HealthController;
        // Health starts at 1000 so the sums below have a known base. Slot 0 is cast through
        // DoSkill at the caster's own position.
        health.currentHealth = 1000;
        skills.DoSkill(skills.GetSkillData()[0], Vector2.right, me.transform.position);
        EngineLoop.Run(1f);
        Assert.Equal(1000 + 300, health.currentHealth);
        EngineLoop.Run(3f);
        Assert.Equal(1000 + 300 + 3 * 50, health.currentHealth);

        Type("skill 2 1 0");
        EngineLoop.Run(0.2f);
        // The total before slot 2 is 1000 + 300 + 3 * 50 = 1450; slot 2 adds 200 within 0.2 s,
        // then 3 ticks of 50.
        Assert.Equal(1450 + 200, health.currentHealth);
        EngineLoop.Run(3f);
        Assert.Equal(1650 + 3 * 50, health.currentHealth);
    }

    [Fact]
    public void TrapsArmThenGoOffUnderAnEnemyWithShockOrPoison()
    {
        var me = StartMatch(5, new[] { 9, 10 });
        var enemy = Enemy(me, 4, 0);
        float hp = enemy.HealthController.currentHealth;
        Type("skill 1 1 0");
        EngineLoop.Run(1.5f);
        // The bot is moved onto the player's spot 1.5 s after the cast. It takes nothing for the
        // next 0.5 s, then takes 300 and is shocked within the 0.7 s after that.
        Put(enemy, -3f, -4.5f);
        EngineLoop.Run(0.5f);
        Assert.Equal(hp, enemy.HealthController.currentHealth);
        EngineLoop.Run(0.7f);
        Assert.Equal(hp - 300, enemy.HealthController.currentHealth);
        Assert.True(enemy.MoveController.isShock);

        // The bot is moved away to clear the first trap before the second is cast. The second trap
        // hits for 150 and then 4 ticks of 60, so the bot ends at hp - 450 - 240.
        Put(enemy, 1f, -4.5f);
        EngineLoop.Run(2f);
        Type("skill 2 1 0");
        EngineLoop.Run(1.5f);
        Put(enemy, -3f, -4.5f);
        EngineLoop.Run(1.2f);
        Assert.Equal(hp - 300 - 150, enemy.HealthController.currentHealth);
        EngineLoop.Run(4.5f);
        Assert.Equal(hp - 450 - 4 * 60, enemy.HealthController.currentHealth);
    }

    /// <summary>The enemy aims at the player and fires its gun, as a bot's shot does.</summary>
    static void EnemyFires(CharacterMainController enemy, CharacterMainController me)
    {
        // The bot aims at the player's current position before shooting. Half a second lets the
        // bullet arrive.
        enemy.ShootController.ShootTarget(me.transform.position);
        enemy.Shoot(false);
        EngineLoop.Run(0.5f);
    }

    [Fact]
    public void ShieldAndReflectionBarriersStopTheEnemysShots()
    {
        // The bot stands 2.5 units right, at (-0.5, -4.5). While slot 1 is up, a shot wears down
        // the ShieldHealth and leaves the player's health untouched; after 3 s the shield is gone
        // and the next shot hurts.
        var me = StartMatch(1, new[] { 4, 15 });
        var enemy = Enemy(me, 2.5f, 0);
        float hp = me.HealthController.currentHealth, enemyHp = enemy.HealthController.currentHealth;
        Type("skill 1");
        var shield = Object.FindObjectOfType<ShieldHealth>();
        Assert.True(me.HealthController.isShieldProtecting);
        EnemyFires(enemy, me);
        Assert.Equal(hp, me.HealthController.currentHealth);
        Assert.True(shield.currentHealth < 1000);
        EngineLoop.Run(3f);
        Assert.False(me.HealthController.isShieldProtecting);
        EnemyFires(enemy, me);
        Assert.True(me.HealthController.currentHealth < hp);

        hp = me.HealthController.currentHealth;
        Type("skill 2");
        EngineLoop.Run(1.5f);
        EnemyFires(enemy, me);
        // While slot 2 is up, the player takes nothing from a shot and the bot loses health.
        Assert.Equal(hp, me.HealthController.currentHealth);
        Assert.True(enemy.HealthController.currentHealth < enemyHp);

        // The enemy's freeze shot turns on the barrier and flies on.
        SkillStat freeze = GameDB.Instance.skillStatManager.GetSkillByID(6);
        // The freeze shot is built by hand from the skill's enemy prefab: its owner and level-0
        // data are set first, then its position, and only then is it spawned towards the player.
        // After 0.3 s it is still active and right of x = -2, which is on the bot's side of the
        // player at -3.
        BaseSkill shot = SimplePool.Spawn<BaseSkill>(freeze.skillPrefabEnemy);
        shot.InitData(enemy, freeze);
        shot.InitSkillData(freeze.GetSkillData(0));
        shot.transform.position = enemy.transform.position;
        shot.Spawn(me.transform.position - enemy.transform.position, me.transform.position);
        EngineLoop.Run(0.3f);
        Assert.True(shot.gameObject.activeSelf && shot.transform.position.x > -2f);
    }

    [Fact]
    public void SpeedBuffAndPowerUpCapsuleRaiseSpeedAndGunDamageForAWhile()
    {
        var me = StartMatch(2, new[] { 12, 13 });
        float speed = me.MoveController.speed;
        // The same ammo object is read throughout. Its damage is truncated to int after the 1.5
        // times raise.
        var ammo = me.WeaponController.GetCurrentAmmor();
        int damage = ammo.currentDamage;
        Type("skill 1");
        Assert.Equal(speed * 1.5f, me.MoveController.speed, 3);
        Type("skill 2");
        Assert.Equal((int)(damage * 1.5f), ammo.currentDamage);
        // At 3.5 s the speed is back but the damage raise still holds; it is gone by 4.5 s.
        EngineLoop.Run(3.5f);
        Assert.Equal(speed, me.MoveController.speed, 3);
        Assert.Equal((int)(damage * 1.5f), ammo.currentDamage);
        EngineLoop.Run(1f);
        Assert.Equal(damage, ammo.currentDamage);
    }

    [Fact]
    public void BlinkMovesTheCasterAndKnockBackBlastPushesAndHurtsTheEnemy()
    {
        var me = StartMatch(1, new[] { 11, 14 });
        var enemy = Enemy(me, 5f, 0);
        Type("skill 1 1 0");
        // Cast at (1, 0), the blink takes the player from x = -3 to about x = 1.
        Assert.Equal(1f, me.transform.position.x, 1);
        float hp = enemy.HealthController.currentHealth;
        Type("skill 2");
        EngineLoop.Run(0.5f);
        Assert.Equal(hp - 200, enemy.HealthController.currentHealth);
        // The bot started at x = 2. Slot 2 takes 200 from it and pushes it past 2.5.
        Assert.True(enemy.transform.position.x > 2.5f);

        // A second push while the first is under way runs its own full time.
        Put(enemy, 0f, -4.5f);
        // The bot starts at x = 0. A second KnockBack 0.2 s into the first still has it past x = 2
        // after another 0.25 s.
        enemy.MoveController.KnockBack(5, Vector2.right);
        EngineLoop.Run(0.2f);
        enemy.MoveController.KnockBack(5, Vector2.right);
        EngineLoop.Run(0.25f);
        Assert.True(enemy.transform.position.x > 2f);
    }

    /// <summary>Runs until the ultimate's meter is full.</summary>
    static void Charge(CharacterMainController me)
    {
        // This waits at most 60 half-second steps (30 s) for the meter, then runs one frame so the
        // ultimate's button can react.
        for (int i = 0; i < 60 && !me.AbilityController.IsAbilityAvailable(); i++)
        {
            EngineLoop.Run(0.5f);
        }
        EngineLoop.Frame();
    }

    [Fact]
    public void MeterChargesOverTimeAndFromDamageThenKnockbackGrenadeHurtsPushesAndSlows()
    {
        var me = StartMatch(5, new[] { 7 });
        var enemy = Enemy(me, 6f, 0);
        var meter = me.AbilityController;
        float points = meter.currentAbilityPoint;
        // The meter starts above zero. One hit from slot 1 at 6 units raises it by at least 250
        // within a second.
        Assert.True(points > 0);
        Type("skill 1 1 0");
        EngineLoop.Run(1f);
        Assert.True(meter.currentAbilityPoint >= points + 250);
        Charge(me);
        // (3.5, -4.5) is 6.5 units right of the player. The ultimate takes exactly its power,
        // pushes the bot past x = 4.5, halves its speed and empties the meter.
        Put(enemy, 3.5f, -4.5f);
        float hp = enemy.HealthController.currentHealth, speed = enemy.MoveController.speed;
        Type("skill 3 1 0");
        EngineLoop.Run(1.2f);
        Assert.Equal(hp - meter.GetAbilityData().power, enemy.HealthController.currentHealth);
        Assert.True(enemy.transform.position.x > 4.5f);
        Assert.Equal(speed * 0.5f, enemy.MoveController.speed, 3);
        Assert.False(meter.IsAbilityAvailable());
    }

    [Fact]
    public void WallRushRunsIntoTheEnemyThenHurtsStunsAndKnocksItBack()
    {
        var me = StartMatch(1, new int[0]);
        var enemy = Enemy(me, 3f, 0);
        float hp = enemy.HealthController.currentHealth;
        Charge(me);
        Type("skill 3 1 0");
        // The loop steps frame by frame, up to 60 frames, until the rush first hits. At that point
        // the damage equals the ultimate's power and the bot has no control.
        for (int i = 0; i < 60 && enemy.HealthController.currentHealth == hp; i++)
        {
            EngineLoop.Frame();
        }
        Assert.Equal(hp - me.AbilityController.GetAbilityData().power, enemy.HealthController.currentHealth);
        Assert.False(enemy.ShootController.canControl);
        EngineLoop.Run(0.5f);
        // Half a second later the player has moved at least 1.5 units from x = -3, the bot has
        // been pushed past x = 2 from 0, and the player has control again.
        Assert.True(me.transform.position.x > -1.5f);
        Assert.True(enemy.transform.position.x > 2f);
        Assert.True(me.ShootController.canControl);
    }

    [Fact]
    public void IcyTornadoSpeedsAndShieldsTheCasterAndHitsNearbyEnemiesEachWindow()
    {
        var me = StartMatch(2, new int[0]);
        var enemy = Enemy(me, 1f, 0);
        float hp = enemy.HealthController.currentHealth, speed = me.MoveController.speed;
        Charge(me);
        Type("skill 3");
        EngineLoop.Run(0.2f);
        // After 0.2 s the caster's speed is 1.3 times and its damage modifier is +0.3. Over the
        // next 2.5 s the bot, 1 unit away, takes three hits of the ultimate's power. One second
        // later, speed and modifier are back.
        Assert.Equal(speed * 1.3f, me.MoveController.speed, 3);
        Assert.Equal(0.3f, me.HealthController.bonusDamageEffect, 3);
        EngineLoop.Run(2.5f);
        Assert.Equal(hp - 3 * me.AbilityController.GetAbilityData().power, enemy.HealthController.currentHealth);
        EngineLoop.Run(1f);
        Assert.Equal(speed, me.MoveController.speed, 3);
        Assert.Equal(0f, me.HealthController.bonusDamageEffect, 3);
    }

    [Fact]
    public void HealthArmorMoveSpeedAndFireRatePassivesApplyAtSpawn()
    {
        var me = StartMatch(5, new int[0], new[] { 1, 2, 3, 4 });
        Hero hero = GameDB.Instance.heroStatManager.GetHeroByID(5);
        WeaponStat gun = GameDB.Instance.weaponStatManager.GetWeaponByID(5);
        // Passives 1..4 together raise initial health by 5 percent, truncated to int (from the
        // hero's grade-1, level-1 Hp). They also give armor 20, add 0.1 to base speed and cut the
        // gun's shot interval to 0.95 times.
        Assert.Equal((int)(hero.GetHeroData(1, 1).Hp * 1.05f), me.HealthController.initHealth);
        Assert.Equal(20f, me.HealthController.armor);
        Assert.Equal(hero.MoveSpeed + 0.1f, me.MoveController.baseSpeed, 3);
        Assert.Equal(gun.ShootDuration * 0.95f, me.WeaponController.GetWeaponData().fireRate, 3);
    }

    [Fact]
    public void ReloadReachSkillDamageAndCooldownPassivesChangeTheGunAndSkills()
    {
        // Fast Cooldown first, with one skill: the empty slot's button must not stop the other passives.
        var me = StartMatch(5, new[] { 7 }, new[] { 9, 5, 6, 8 });
        WeaponStat gun = GameDB.Instance.weaponStatManager.GetWeaponByID(5);
        // Passives 9, 5, 6 and 8 give reload time 0.9 times, bullet lifetime 1.1 times, slot-1
        // power 275 and cooldown 8 * 0.9 = 7.2 s. The enemy then takes 275 minus its armor.
        Assert.Equal(gun.AmmoRechargeTime * 0.9f, me.WeaponController.GetWeaponData().reloadTime, 3);
        Assert.Equal(gun.LifetimeDuration * 1.1f, me.WeaponController.GetWeaponData().lifeTime, 3);
        Assert.Equal(275, me.SkillController.GetSkillData()[0].power);
        Assert.Equal(8f * 0.9f, me.SkillController.GetSkillData()[0].coolDown, 3);
        var enemy = Enemy(me, 3, 0);
        float hp = enemy.HealthController.currentHealth;
        Type("skill 1 1 0");
        EngineLoop.Run(0.4f);
        Assert.Equal(hp - (275 - enemy.HealthController.armor), enemy.HealthController.currentHealth);
    }

    [Fact]
    public void TricksterFirstShotAndLifeStealAndAbilityDamagePassives()
    {
        var me = StartMatch(5, new int[0], new[] { 7, 10, 11, 12 });
        Hero hero = GameDB.Instance.heroStatManager.GetHeroByID(5);
        Assert.Equal((int)(hero.ability.GetAbilityData(1, 1).power * 1.1f), me.AbilityController.GetAbilityData().power);
        var enemy = Enemy(me, 3, 0);
        // Health is set to 2000 and the meter to 0, so the checks below read only what this one
        // shot adds.
        me.HealthController.currentHealth = 2000;
        float hp = enemy.HealthController.currentHealth;
        int damage = me.WeaponController.GetWeaponData().damage;
        AbilityData ability = me.AbilityController.GetAbilityData();
        me.AbilityController.currentAbilityPoint = 0;
        Type("fire 1 0");
        EngineLoop.Run(0.5f);
        float dealt = hp - enemy.HealthController.currentHealth;
        // The first shot deals 1.5 times the gun's damage, truncated, minus armor. Twenty percent
        // of what it dealt, truncated, returns as health.
        Assert.Equal((int)(damage * 1.5f) - enemy.HealthController.armor, dealt);
        Assert.Equal(2000 + (int)(dealt * 0.2f), me.HealthController.currentHealth);
        // Quick Recharge: damage dealt charges the meter a fifth more (besides half a second's charge over time).
        Assert.InRange(me.AbilityController.currentAbilityPoint - 0.5f * ability.pointGainPerSecond, dealt * ability.pointGainPerDmgDealt * 1.2f - 2, dealt * ability.pointGainPerDmgDealt * 1.2f + 2);
    }

    [Fact]
    public void ABotTakesTheRuneThenFightsOnWithItsSkillsAndItsUltimate()
    {
        var me = StartMatch(5, new[] { 7, 9 });
        var bot = Object.FindObjectsOfType<CharacterMainController>().First(c => c.gameObject.layer == (int)LayerType.Enemy);
        // A snapshot of the bot's skill timers and a count of ultimate resets show later whether
        // it cast anything.
        float[] ready = bot.SkillController.timeSkillAvailable.ToArray();
        int ultimates = 0;
        bot.AbilityController.OnAbilityReset += () => ultimates++;
        // The player stays out of the bot's sight while the bot takes the rune (on the block in the middle); then the bot
        // goes its way instead of pressing on towards the rune's spot.
        bool shown = false;
        // The loop ends only once the rune has been seen and is then gone, so an empty arena at
        // the start does not end it early. It is capped at 30 s.
        for (int i = 0; i < 60 && !(shown && Object.FindObjectOfType<ItemRune>() == null); i++)
        {
            shown |= Object.FindObjectOfType<ItemRune>() != null;
            EngineLoop.Run(0.5f);
        }
        Vector3 at = bot.transform.position;
        EngineLoop.Run(3f);
        Assert.True(Vector2.Distance(at, bot.transform.position) > 1f);
        // Then the player fights it from three units away (kept alive): the bot casts its skills and its ultimate.
        for (int i = 0; i < 80 && (ready.SequenceEqual(bot.SkillController.timeSkillAvailable) || ultimates == 0); i++)
        {
            // For up to 40 s, the player is kept at full health and placed 3 units left of the bot
            // until the bot's skill timers change and at least one ultimate has gone off.
            me.HealthController.currentHealth = me.HealthController.initHealth;
            Put(me, bot.transform.position.x - 3f, bot.transform.position.y);
            EngineLoop.Run(0.5f);
        }
        Assert.NotEqual(ready, bot.SkillController.timeSkillAvailable);
        Assert.True(ultimates > 0);
    }

    [Fact]
    public void EveryGunKindHitsAnEnemyInItsWay()
    {
        // weapon, enemy's distance, damage at once, damage after 3 s
        var guns = new[] { (6, 3f, 250, 250), (7, 3f, 220, 220), (8, 3f, 400, 400), (9, 3f, 200, 400), (10, 3f, 280, 280),
            (11, 3f, 200, 200), (12, 2.5f, 150, 150), (13, 6f, 0, 350), (14, 3f, 200, 200) };
        // Each gun gets a new match, since StartMatch leaves the last room itself. Dispose runs
        // only once, after the whole loop. Guns 9 and 13 show a late hit: 200 then 400 in total,
        // and 0 then 350.
        foreach (var (id, x, first, total) in guns)
        {
            var me = StartMatch(5, new int[0], null, id);
            var enemy = Enemy(me, x, 0);
            float hp = enemy.HealthController.currentHealth;
            Type("fire 1 0");
            // Half a second gives the damage at once, and 2.5 s more gives the total after 3 s.
            EngineLoop.Run(0.5f);
            Assert.Equal(hp - first, enemy.HealthController.currentHealth);
            EngineLoop.Run(2.5f);
            Assert.Equal(hp - total, enemy.HealthController.currentHealth);
        }
    }
}
