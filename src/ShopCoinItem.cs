/*
 * Asset for one coin offer in the shop, made from the ScriptableObject/ShopItem/ShopCoinItem
 * create menu and listed in ShopItemManager.coinItems.
 */
using UnityEngine;

/// <summary>
/// Coin package bought with gems.
/// </summary>
[CreateAssetMenu(fileName = "ShopCoinItem", menuName = "ScriptableObject/ShopItem/ShopCoinItem")]
public class ShopCoinItem : ScriptableObject
{
    [SerializeField]
    public string namePackage;
    [SerializeField]
    public Sprite imagePackage;
    [SerializeField]
    public int numberCoin;
    [SerializeField]
    public int numberGemPrice;
}
