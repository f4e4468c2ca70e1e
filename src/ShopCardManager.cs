/*
 * ScriptableObject of shop cards looked up by rarity.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "ShopCardManager", menuName = "ScriptableObject/ScriptableManager/ShopCardManager")]
public class ShopCardManager : ScriptableObject
{
    public ShopCard[] shopCards;

    /// <summary>
    /// Returns the first card of exactly this rarity, or null, so later cards of the same rarity
    /// are never returned.
    /// </summary>
    public ShopCard GetByRarity(RARITY rarity)
    {
        for (int i = 0; i < shopCards.Length; i++)
        {
            if (shopCards[i].Rarity == rarity) return shopCards[i];
        }
        return null;
    }
}
