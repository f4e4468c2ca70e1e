/*
 * ScriptableObject pairing a rarity with a gold amount and a gem amount.
 */
using UnityEngine;

[System.Serializable]
public class ShopCard : ScriptableObject
{

    public RARITY Rarity;
    public int Gold;
    public float Gem;
}
