using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Chests: what a chest holds (RandomCard over the chest's data at the player's level) and which
/// chest a player gets next (the regular cycle, the slots, the special chests of each 500).
/// </summary>
public class RulesChestTests
{
    [Fact]
    public void ChestRollsHoldTheChestsCardsInItsDiversityWithGuaranteedShares()
    {
        RulesFixture.Fresh();
        GameDB db = RulesFixture.Db();
        ChestProportion chest = db.chestManager.GetChestByID(1);
        for (int roll = 0; roll < 200; roll++)
        {
            ChestContent[] contents = null;
            int[] amounts = null;
            RandomCard.Calculate(chest.GetChestData(1), 1, ref contents, ref amounts);
            Assert.Equal(contents.Length, amounts.Length);
            Assert.Equal(10, amounts.Sum());
            Assert.InRange(contents.Length, chest.DiversityMin, chest.DiversityMax);
            Assert.All(amounts, a => Assert.True(a > 0));
            Assert.All(contents, c => Assert.True(c.UserLevelUnlock <= 1));
            // 50/30/15/5 of 10: at least 5 common, 3 rare and 1 epic.
            int Of(RARITY r) => Enumerable.Range(0, contents.Length).Where(i => contents[i].Rarity == r).Sum(i => amounts[i]);
            Assert.True(Of(RARITY.COMMON) >= 5 && Of(RARITY.RARE) >= 3 && Of(RARITY.EPIC) >= 1);
        }
        EngineLoop.Frame();

        // Level 2 reads the second row: 20 cards at 40/30/20/10, every share whole.
        ChestContent[] c2 = null;
        int[] a2 = null;
        RandomCard.Calculate(chest.GetChestData(2), 2, ref c2, ref a2);
        Assert.Equal(new[] { 8, 6, 4, 2 }, a2);
        Assert.Equal(new[] { RARITY.COMMON, RARITY.RARE, RARITY.EPIC, RARITY.LEGENDARY }, c2.Select(c => c.Rarity));

        // Odds with no common share: 2 cards at 0/50/50/0 are a rare and an epic.
        chest.Common = new[] { 0f, 40f };
        chest.Rare = new[] { 50f, 30f };
        chest.Epic = new[] { 50f, 20f };
        chest.Legendary = new[] { 0f, 10f };
        chest.TotalCard = new[] { 2, 20 };
        RandomCard.Calculate(chest.GetChestData(1), 1, ref c2, ref a2);
        Assert.Equal(new[] { 1, 1 }, a2);
        Assert.Equal(new[] { RARITY.RARE, RARITY.EPIC }, c2.Select(c => c.Rarity));
    }

    static ChestCycleRegularManager Cycle(params string[] chests)
    {
        return RulesFixture.Asset<ChestCycleRegularManager>(m => m.chestCycles = chests.Select((c, i) => RulesFixture.Asset<ChestCycleRegular>(r => { r.ID = i; r.Chest = c; })).ToArray());
    }

    [Fact]
    public void RegularChestsFollowTheCycleIntoTheLowestFreeSlotUntilFiveAreHeld()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        ChestCycleRegularManager cycle = Cycle("Silver", "SuperMagical", "Gold", "Wood");
        int result;
        // The seeded chest holds slot 0; new chests go to slots 1, 2, ...
        Assert.Equal(CHEST_TYPE.SILVER, cycle.GetNextChest(out result).ChestType);
        Assert.Equal(1, result);
        Assert.Equal(CHEST_TYPE.SUPERMAGICAL, cycle.GetNextChest(out result).ChestType);
        Assert.Equal(CHEST_TYPE.GOLD, cycle.GetNextChest(out result).ChestType);
        Assert.Equal(new[] { 0, 1, 2, 3 }, GameContext.GetPlayerChestInfo().Select(c => c.index));
        Assert.Equal(2, DataManager.UserChestIndex);

        // Slot 2 emptied: the next chest, the cycle's last, takes it.
        GameContext.SaveChestInfo(GameContext.GetPlayerChestInfo().Where(c => c.index != 2).ToArray());
        Assert.Equal(CHEST_TYPE.WOOD, cycle.GetNextChest(out result).ChestType);
        PlayerChestInfo[] held = GameContext.GetPlayerChestInfo();
        Assert.Equal(2, held.Last().index);
        Assert.Equal(4, held.Length);

        cycle.GetNextChest(out result);
        Assert.Equal(5, GameContext.GetPlayerChestInfo().Length);
        int index = DataManager.UserChestIndex;
        // Five held: nothing is stored and the cycle does not move.
        Assert.NotNull(cycle.GetNextChest(out result));
        Assert.Equal(-1, result);
        Assert.Equal(5, GameContext.GetPlayerChestInfo().Length);
        Assert.Equal(index, DataManager.UserChestIndex);
    }

    [Fact]
    public void FromLevelFourOneLegendaryAndOneSuperMagicalComeInEachFiveHundred()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        DataManager.SetUserLevel(4);
        ChestCycleRegularManager cycle = Cycle("Wood", "Silver", "Gold");
        int legendary = 0, superMagical = 0, result;
        for (int i = 0; i < 500; i++)
        {
            CHEST_TYPE type = cycle.GetNextChest(out result).ChestType;
            legendary += type == CHEST_TYPE.LEGENDARY ? 1 : 0;
            superMagical += type == CHEST_TYPE.SUPERMAGICAL ? 1 : 0;
            GameContext.SaveChestInfo(new PlayerChestInfo[0]);
        }
        Assert.Equal(1, legendary);
        Assert.Equal(1, superMagical);
        Assert.NotEqual(DataManager.UserChestLegendary, DataManager.UserChestSuperMagical);
    }
}
