/*
 * Editor-made asset holding one box package's plain data, created from the
 * ScriptableObject/ShopItem/ShopBoxItem asset menu; it has no logic.
 */
using UnityEngine;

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
