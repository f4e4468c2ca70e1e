using UnityEngine;

/// <summary>
/// Rolls a chest's cards with the algorithm of TestRandomCard.
/// </summary>
public static class RandomCard
{
    /// <summary>
    /// Fills contents and amounts as parallel arrays, one card stack each.
    /// </summary>
    public static void Calculate(ChestData chestData, int userLevel, ref ChestContent[] contents, ref int[] amounts)
    {
        TestRandomCard random = new GameObject("RandomCard").AddComponent<TestRandomCard>();
        random.chest = GameDB.Instance.chestManager.GetChestByID(chestData.id);
        random.levelUser = userLevel;
        random.amountChest = 1;
        random.Calculate();
        contents = random.outputCards;
        amounts = random.cardRemake;
        Object.Destroy(random.gameObject);
    }
}
