/*
 * Checks MzU.MakePlayerTeam against the fixture database: two fully described players go into a
 * six-seat team, and the test reads back the seat order, the team code and index of each seat, and
 * the bots that fill the empty seats from their owners' records.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The match's shared rules: seating players and bots in teams.
/// </summary>
public class RulesMatchTests
{
    [Fact]
    public void MakePlayerTeamSeatsPlayersInTurnAndFillsWithOwnedBots()
    {
        RulesFixture.Fresh();
        // The database must be loaded because the bots' hero and weapon IDs are looked up in it at
        // the end.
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
        // Team code and index follow the seat number: seat i gets code i % 2 and index i / 2, so
        // seat 4 is team 0, index 2.
        Assert.Equal(new[] { 0, 1, 0, 1, 0, 1 }, seats.Select(s => s.infor.TeamCode));
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 2 }, seats.Select(s => s.infor.TeamIndex));
        OnlinePlayerProperties[] bots = seats.Skip(2).ToArray();
        Assert.All(bots, b => Assert.True(b.infor.isBot));
        // The expected bot IDs are 100 plus the seat number, so seat 2 gives 102 and seat 5 gives
        // 105.
        Assert.Equal(new[] { 102, 103, 104, 105 }, bots.Select(b => b.infor.OnlineID));
        // Each bot is owned by a player in turn and takes the owner's level and trophies.
        Assert.Equal(new[] { 1, 2, 1, 2 }, bots.Select(b => b.infor.Owner_ID));
        // A bot's owner team code is its owner's team code: player 1 sits in team 0, player 2 in
        // team 1.
        Assert.Equal(new[] { 0, 1, 0, 1 }, bots.Select(b => b.infor.Owner_TeamCode));
        Assert.Equal(new[] { 3, 4, 3, 4 }, bots.Select(b => b.infor.UserLevel));
        Assert.Equal(new[] { 100, 200, 100, 200 }, bots.Select(b => b.infor.UserTrophy));
        Assert.All(bots, b => Assert.NotNull(GameDB.Instance.heroStatManager.GetHeroByID(b.infor.SelectCharacter)));
        Assert.All(bots, b => Assert.NotNull(GameDB.Instance.weaponStatManager.GetWeaponByID(b.infor.idWeapon)));
    }
}
