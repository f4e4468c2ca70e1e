/*
 * Editor-made asset holding one gem package's plain data, created from the
 * ScriptableObject/ShopItem/ShopGemItem asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShopGemItem", menuName = "ScriptableObject/ShopItem/ShopGemItem")]
public class ShopGemItem : ScriptableObject
{
    [SerializeField]
    public string namePackage;
    [SerializeField]
    public Sprite imagePackage;
    [SerializeField]
    public int numberGem;
    /// <summary>
    /// The price is stored as text rather than as a number.
    /// </summary>
    [SerializeField]
    public string stringPrice;
    [SerializeField]
    public string inappID;
    [SerializeField]
    public int numberIconGem;
    [SerializeField]
    public InappItemConfig inappConfig;
}
