using UnityEngine;

/// <summary>
/// Box package sold for gems and available from levelUnlock.
/// </summary>
[CreateAssetMenu(fileName = "ShopBoxItem", menuName = "ScriptableObject/ShopItem/ShopBoxItem")]
public class ShopBoxItem : ScriptableObject
{
    [SerializeField]
    public string namePackage;
    [SerializeField]
    public int id;
    [SerializeField]
    public string skin;
    [SerializeField]
    public int numberGemPrice;
    [SerializeField]
    public int levelUnlock;
}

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

/// <summary>
/// Gem package bought through an in-app purchase; stringPrice is display text and inappID names the
/// store product.
/// </summary>
[CreateAssetMenu(fileName = "ShopGemItem", menuName = "ScriptableObject/ShopItem/ShopGemItem")]
public class ShopGemItem : ScriptableObject
{
    [SerializeField]
    public string namePackage;
    [SerializeField]
    public Sprite imagePackage;
    [SerializeField]
    public int numberGem;
    [SerializeField]
    public string stringPrice;
    [SerializeField]
    public string inappID;
    [SerializeField]
    public int numberIconGem;
    [SerializeField]
    public InappItemConfig inappConfig;
}

/// <summary>
/// Holds the box, gem and coin package lists the shop is built from.
/// </summary>
[CreateAssetMenu(fileName = "ShopItemManager", menuName = "ScriptableObject/ShopItem/ShopItemManager")]
public class ShopItemManager : ScriptableObject
{
    public ShopBoxItem[] boxItems;
    public ShopGemItem[] gemItems;
    public ShopCoinItem[] coinItems;
}
