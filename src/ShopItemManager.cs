/*
 * Asset grouping the shop's box, gem and coin entries into three separate arrays.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShopItemManager", menuName = "ScriptableObject/ShopItem/ShopItemManager")]
public class ShopItemManager : ScriptableObject
{
    public ShopBoxItem[] boxItems;
    public ShopGemItem[] gemItems;
    public ShopCoinItem[] coinItems;
}
