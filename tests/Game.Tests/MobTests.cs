using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A training match with a mob in it; afterwards the next start opens the lobby again (the loading
/// screen keeps the last scene asked for).</summary>
public abstract class MobMatch : System.IDisposable
{
    /// <summary>Opens a training match from the lobby and drops a mob in with BOTTest, as typed at the start; the
    /// training's own bots are taken out, so only the mob fights the player.</summary>
    public static BotAIMainController AddMob(int index)
    {
        Game.Start(RulesFixture.Fresh());
        foreach (string line in new[] { "wait 1", "call LB_PanelLobbyController.Test_SoloTest", "wait 3" })
        {
            Commands.Run(line);
        }
        foreach (OnlineBotAIMainController bot in Object.FindObjectsOfType<OnlineBotAIMainController>())
        {
            bot.gameObject.SetActive(false);
        }
        foreach (string line in new[] { "add BOTTest", "wait 0.1", "call dropdown.set_value " + index, "call BOTTest.OnReloadClick" })
        {
            Commands.Run(line);
        }
        return Object.FindObjectOfType<BotAIMainController>();
    }

    public void Dispose()
    {
        LoadingSceneManager.LoadScene("LobbyGame");
    }
}

public class MobTests : MobMatch
{
    [Fact]
    public void AMobAddedInATrainingMatchHurtsThePlayer()
    {
        AddMob(0);
        // The mob stands in the pocket at the arena's centre; the player walks up and along the top lane into its view.
        foreach (string line in new[] { "move 0 1", "wait 1.5", "move 1 0", "wait 2", "move 0 0" })
        {
            Commands.Run(line);
        }
        var health = PvPManager.MyPlayer.GetComponent<CharacterHealthController>();
        for (int i = 0; i < 30 && health.currentHealth == health.initHealth; i++)
        {
            EngineLoop.Run(0.5f);
        }
        Assert.True(health.currentHealth < health.initHealth);
    }

    [Fact]
    public void AMobKeepsThePlayerAsItsTargetWhileThePlayerIsDown()
    {
        BotAIMainController mob = AddMob(1);
        EngineLoop.Run(0.5f);
        Transform player = PvPManager.MyPlayer.transform;
        Assert.Same(player, mob.currentAttackTarget);
        // Down: the character is inactive until it respawns.
        player.gameObject.SetActive(false);
        EngineLoop.Run(1f);
        Assert.Same(player, mob.currentAttackTarget);
    }
}

/// <summary>
/// The mob brain's rules: which skill it picks by chance, how long it waits (the skill table's cooldown and the
/// second after each skill), that every skill hands control back, and the dodge that waits for a player's bullet.
/// </summary>
public class MobRulesTests : MobMatch
{
    /// <summary>A mob with these skill rows (ids) one step beside the player, before its first frame.</summary>
    static BotAIMainController MobBeside(string actionIds, float moveSpeed = 2)
    {
        BotAIMainController mob = AddMob(0);
        mob.data = ScriptableObject.CreateInstance<Mob_MobStat>();
        mob.data.HP = 1000;
        mob.data.MoveSpeed = moveSpeed;
        mob.data.Sight = 8;
        mob.data.ActionID = actionIds;
        mob.transform.position = PvPManager.MyPlayer.transform.position + Vector3.right;
        return mob;
    }

    static float LostAfter(float seconds)
    {
        EngineLoop.Run(seconds);
        var health = PvPManager.MyPlayer.GetComponent<CharacterHealthController>();
        return health.initHealth - health.currentHealth;
    }

    [Fact]
    public void AMeleeWaitsItsTableCooldownAndStrikesAgainAfterTheSwing()
    {
        MobBeside("101");
        // Melee row: power 150, cooldown 2 s from the pick; the swing lasts 1 s, then the cooldown starts again.
        Assert.Equal(0f, LostAfter(1.8f));
        Assert.Equal(150f, LostAfter(0.5f));
        Assert.Equal(150f, LostAfter(2.4f));
        Assert.Equal(300f, LostAfter(0.6f));
    }

    [Fact]
    public void AfterTheTrailSkillTheMobAttacksAgain()
    {
        MobBeside("101,109");
        // Melee at 2 s and 5 s; the trail (cooldown 6 s) goes at 7 s, one second after the swing; melee again at 8 s.
        Assert.Equal(300f, LostAfter(6.8f));
        Assert.Equal(450f, LostAfter(1.7f));
    }

    [Fact]
    public void ChanceWeighsWhichSkillAMobPicks()
    {
        BotAIMainController first = MobBeside("101,106,104");
        var rows = GameDB.Instance.mob_actionStatManager;
        rows.GetActionByID(101).Chance = 1;
        rows.GetActionByID(106).Chance = 3;
        rows.GetActionByID(104).Chance = 0;
        var mobs = new System.Collections.Generic.List<BotAIMainController> { first };
        for (int i = 0; i < 79; i++)
        {
            mobs.Add(Object.Instantiate(first));
        }
        EngineLoop.Frame();
        // The picked attack skill is the one the mob holds; chances 1, 3, 0 give melee about 1 pick in 4, the charge none.
        var picks = mobs.Select(m => m.GetComponentInChildren<BaseBOTSkill>().GetType()).ToList();
        int melee = picks.Count(t => t == typeof(BOTMeleeSkill)), mud = picks.Count(t => t == typeof(BOTMudSkill));
        Assert.Equal(80, melee + mud);
        Assert.InRange(melee, 8, 32);
    }

    [Fact]
    public void TheDodgeWaitsForAPlayersBulletAndStepsAcrossItsPath()
    {
        BotAIMainController mob = MobBeside("110", 0);
        mob.transform.position += 0.5f * Vector3.right;
        Vector3 start = mob.transform.position;
        EngineLoop.Run(3f);
        Assert.Equal(start, mob.transform.position);
        Commands.Run("fire 1 0");
        EngineLoop.Run(1f);
        // Dodge row: 3 units at speed 10, square to the bullet's line.
        Assert.Equal(start.x, mob.transform.position.x, 1);
        Assert.Equal(3f, Mathf.Abs(mob.transform.position.y - start.y), 1);
    }
}
