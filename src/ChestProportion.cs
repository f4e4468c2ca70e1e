/*
 * Stores per-level chest tables as parallel arrays and turns one level's entries into a ChestData
 * snapshot. GetChestData picks the column, and GetCurrentChestData feeds it the user's level.
 * PlayerChestInfo tracks one owned chest's slot and when its unlock started.
 */
using Spine.Unity;
using System;
using UnityEngine;

[Serializable]
public class ChestProportion : ScriptableObject {
    public int ID;
    public CHEST_TYPE ChestType;
    public int[] Gold;
    public int[] Gem;
    public float[] Common;
    public float[] Rare;
    public float[] Epic;
    public float[] Legendary;
    public int[] TotalCard;
    public int[] GoldPrice;
    public int[] GemPrice;
    public int WaitTime;
    public float CostSkipPerMin;
    public int DiversityMin;
    public int DiversityMax;
    //Visual
    public SkeletonDataAsset DataAsset;
    public string Skin;
    public Vector3 OffsetEffect;

    public ChestData GetChestData(int level) {
        // Level 1 reads index 0, and levels past the end of TotalCard clamp to its last entry. For
        // example, with five entries, level 9 gives 8, which clamps to 4. Every other per-level
        // array is read at the same index, so each must be at least as long as TotalCard.
        int l = level - 1;
        if (l >= TotalCard.Length)
            l = TotalCard.Length - 1;
        // WaitTime, CostSkipPerMin, the diversity bounds, Skin and OffsetEffect are the same for
        // every level. DataAsset is not carried over.
        ChestData chestData = new ChestData(ID, ChestType, Gold[l], Gem[l], Common[l], Rare[l], Epic[l], Legendary[l], TotalCard[l], GoldPrice[l], GemPrice[l], WaitTime, CostSkipPerMin, DiversityMin, DiversityMax, Skin, OffsetEffect);
        return chestData;
    }

    public ChestData GetCurrentChestData() {
        int level = DataManager.GetUserLevel();
        return GetChestData(level);
    }
}
[Serializable]
public class ChestData {
    /// <summary>
    /// Plain copy of one level's values, filled only through the constructor.
    /// </summary>
    public int id;
    public CHEST_TYPE type;
    public int gold;
    public int gem;
    public float common;
    public float rare;
    public float epic;
    public float legendary;
    public int totalCard;
    public int goldPrice;
    public int gemPrice;
    public int waitTime;
    public float costPerMin;
    public int diversityMin;
    public int diversityMax;
    public string skin;
    public Vector3 offsetEffect;

    public ChestData(int id,CHEST_TYPE type, int gold, int gem, float common, float rare, float epic, float legendary, int totalCard, int goldPrice, int gemPrice, int waitTime, float costPerMin, int diversityMin, int diversityMax, string skin, Vector3 offset) {
        this.id = id;
        this.type = type;
        this.gold = gold;
        this.gem = gem;
        this.common = common;
        this.rare = rare;
        this.epic = epic;
        this.legendary = legendary;
        this.totalCard = totalCard;
        this.goldPrice = goldPrice;
        this.gemPrice = gemPrice;
        this.waitTime = waitTime;
        this.costPerMin = costPerMin;
        this.diversityMin = diversityMin;
        this.diversityMax = diversityMax;
        this.skin = skin;
        this.offsetEffect = offset;
    }
}
[Serializable]
public class PlayerChestInfo {
    public int index;
    public int id;
    public bool isUnlocking;
    public DateTime timeStartUnlock;
}
