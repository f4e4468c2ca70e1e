/*
 * An asset holding the full chestContents table, with lists filtered by user level. Each query
 * scans the array in order and returns a new list, empty when nothing matches. The "<=" queries
 * return every entry unlocked up to and including the level, optionally narrowed by type or
 * rarity; the "==" queries return only the entries that unlock at exactly that level.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ChestContentManager", menuName = "ScriptableObject/Chest/ChestContentManager")]
public class ChestContentManager : ScriptableObject
{
    public ChestContent[] chestContents;

    public List<ChestContent> GetCardByUserLevel(int level)
    {
        List<ChestContent> cards = new List<ChestContent>();
        for (int i = 0; i < chestContents.Length; i++)
        {
            // For level 5, entries unlocking at any level from 5 down are kept, and one unlocking
            // at 6 is left out.
            if (chestContents[i].UserLevelUnlock <= level)
            {
                cards.Add(chestContents[i]);
            }
        }
        return cards;
    }

    public List<ChestContent> GetNewCardByUserLevel(int level)
    {
        List<ChestContent> cards = new List<ChestContent>();
        for (int i = 0; i < chestContents.Length; i++)
        {
            // An exact match only: at level 5, entries that unlocked at 4 are not "new".
            if (chestContents[i].UserLevelUnlock == level)
            {
                cards.Add(chestContents[i]);
            }
        }
        return cards;
    }

    public List<ChestContent> GetCardByUserLevelAndType(int level, CARD_TYPE type)
    {
        List<ChestContent> cards = new List<ChestContent>();
        for (int i = 0; i < chestContents.Length; i++)
        {
            // Both conditions must hold: being unlocked is not enough if the type differs.
            if (chestContents[i].UserLevelUnlock <= level && chestContents[i].Type == type)
            {
                cards.Add(chestContents[i]);
            }
        }
        return cards;
    }

    public List<ChestContent> GetCardByUserLevelAndRarity(int level, RARITY rarity)
    {
        List<ChestContent> cards = new List<ChestContent>();
        for (int i = 0; i < chestContents.Length; i++)
        {
            if (chestContents[i].UserLevelUnlock <= level && chestContents[i].Rarity == rarity)
            {
                cards.Add(chestContents[i]);
            }
        }
        return cards;
    }

    public List<ChestContent> GetChestUnlockByLevel(int level)
    {
        List<ChestContent> cards = new List<ChestContent>();
        for (int i = 0; i < chestContents.Length; i++)
        {
            // This uses the same exact-level filter as GetNewCardByUserLevel.
            if (chestContents[i].UserLevelUnlock == level)
            {
                cards.Add(chestContents[i]);
            }
        }
        return cards;
    }
}
