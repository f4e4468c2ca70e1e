using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The match's shared rules: scores, countdowns, seating players and bots in teams, pooled
/// objects and the message bus.
/// </summary>
public class RulesMatchTests
{
    [Fact]
    public void OnlyTheMvpScoreTakesOffDeaths()
    {
        var score = new GameScore(0, 5, 3, 2);
        Assert.Equal(8, score.Score);
        Assert.Equal(8, score.EarnScore);
        Assert.Equal(6, score.MVPScore);
    }

    [Fact]
    public void ManualCountdownEndsOnceThenStaysStopped()
    {
        RulesFixture.Fresh();
        EngineLoop.Frame();
        float t = 0.05f;
        var states = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            states.Add(MzU.ManualCountdown(ref t));
            EngineLoop.Frame();
        }
        // 0.05 s at 0.02 s a frame: running, running, ended, then parked.
        Assert.Equal(new[] { 0, 0, 1, -1 }, states);
        Assert.Equal(MzU.StopValue, t);
    }

    [Fact]
    public void MakePlayerTeamSeatsPlayersInTurnAndFillsWithOwnedBots()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        var players = new List<OnlinePlayerProperties>();
        for (int i = 1; i <= 2; i++)
        {
            var p = new OnlinePlayerProperties();
            p.infor.OnlineID = i;
            p.infor.UserLevel = 2 + i;
            p.infor.UserTrophy = 100 * i;
            p.infor.GradeCharacter = 3;
            p.infor.LevelCharacter = 2;
            p.infor.idWeapon = 5;
            p.infor.levelWeapon = 1;
            p.infor.idSkills = new[] { 1, 2 };
            p.infor.levelSkills = new[] { 2, 1 };
            p.infor.idPassives = new[] { 4 };
            p.infor.levelPassives = new[] { 3 };
            players.Add(p);
        }
        List<OnlinePlayerProperties> seats = MzU.MakePlayerTeam(6, players);

        Assert.Equal(6, seats.Count);
        Assert.Same(players[0], seats[0]);
        Assert.Same(players[1], seats[1]);
        Assert.Equal(new[] { 0, 1, 0, 1, 0, 1 }, seats.Select(s => s.infor.TeamCode));
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 2 }, seats.Select(s => s.infor.TeamIndex));
        OnlinePlayerProperties[] bots = seats.Skip(2).ToArray();
        Assert.All(bots, b => Assert.True(b.infor.isBot));
        Assert.Equal(new[] { 102, 103, 104, 105 }, bots.Select(b => b.infor.OnlineID));
        // Each bot is owned by a player in turn and takes the owner's level and trophies.
        Assert.Equal(new[] { 1, 2, 1, 2 }, bots.Select(b => b.infor.Owner_ID));
        Assert.Equal(new[] { 0, 1, 0, 1 }, bots.Select(b => b.infor.Owner_TeamCode));
        Assert.Equal(new[] { 3, 4, 3, 4 }, bots.Select(b => b.infor.UserLevel));
        Assert.Equal(new[] { 100, 200, 100, 200 }, bots.Select(b => b.infor.UserTrophy));
        Assert.All(bots, b => Assert.NotNull(GameDB.Instance.heroStatManager.GetHeroByID(b.infor.SelectCharacter)));
        Assert.All(bots, b => Assert.NotNull(GameDB.Instance.weaponStatManager.GetWeaponByID(b.infor.idWeapon)));
    }

    [Fact]
    public void PooledObjectsAreReusedAndEnabledAgain()
    {
        RulesFixture.Fresh();
        AutoDisable prefab;
        using (EngineLoop.AssetScope())
        {
            prefab = new GameObject("Effect").AddComponent<AutoDisable>();
            prefab.timeOutDefault = 0.5f;
        }
        GameObject first = SimplePool.Spawn(prefab.gameObject, Vector3.zero, Quaternion.identity);
        EngineLoop.Run(0.6f);
        Assert.False(first.activeSelf);
        SimplePool.Despawn(first);
        SimplePool.Despawn(first);

        GameObject again = SimplePool.Spawn(prefab.gameObject, Vector3.one, Quaternion.identity);
        Assert.Same(first, again);
        Assert.Equal(Vector3.one, again.transform.position);
        // Enabled again, the effect restarts its full time instead of going off at once.
        EngineLoop.Run(0.4f);
        Assert.True(again.activeSelf);
        GameObject second = SimplePool.Spawn(prefab.gameObject, Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, second);

        // An object that did not come from the pool is destroyed.
        var loose = new GameObject("Loose");
        SimplePool.Despawn(loose);
        EngineLoop.Frame();
        Assert.True(loose == null);
    }

    [Fact]
    public void MessagesReachOnlyTheHandlersOfTheirTypeUntilRemoved()
    {
        RulesFixture.Fresh();
        var died = new List<int>();
        int spawned = 0;
        System.Action<GameEvent.PvPEvent.CharacterDie> onDie = e => died.Add(e.score);
        GameUtils.AddHandler(onDie);
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterDie>(e => died.Add(-e.score));
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterSpawn>(e => spawned++);

        GameEvent.PvPEvent.CharacterDie.Instance.score = 3;
        GameUtils.RaiseMessage(SingletonClass<GameEvent.PvPEvent.CharacterDie>.Instance);
        Assert.Equal(new[] { 3, -3 }, died);
        Assert.Equal(0, spawned);

        GameUtils.RemoveHandler(onDie);
        GameUtils.RaiseMessage(GameEvent.PvPEvent.CharacterDie.Instance);
        Assert.Equal(new[] { 3, -3, -3 }, died);

        GameUtils.EventHandlerReset();
        GameUtils.RaiseMessage(GameEvent.PvPEvent.CharacterDie.Instance);
        GameUtils.RaiseMessage(GameEvent.PvPEvent.CharacterSpawn.Instance);
        Assert.Equal(3, died.Count);
        Assert.Equal(0, spawned);
    }
}
