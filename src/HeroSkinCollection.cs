/*
 * An asset pairing a hero's data with its skins, each with names, an icon, front and back hand and
 * arm sprites, and gem and gold prices.
 */
using System;
using UnityEngine;

public class HeroSkinCollection : ScriptableObject
{
    public Hero heroData;
    public HeroSkin[] heroSkins;

    public HeroSkin GetSkinByID(int idSkin)
    {
        for (int i = 0; i < heroSkins.Length; i++)
        {
            // When two skins share an ID, only the earlier one in the array can be reached here.
            if (heroSkins[i].ID == idSkin)
            {
                return heroSkins[i];
            }
        }
        return null;
    }
}

[Serializable]
public class HeroSkin
{
    public int ID;
    public string heroSkinName = "Default";
    public Sprite iconSkin;
    public string spineSkinName;

    [Header("Front")]
    public Sprite spriteHandFront;
    public Sprite spriteArmFront;

    [Header("Back")]
    public Sprite spriteHandBack;
    public Sprite spriteArmBack;

    [Header("Price")]
    public int priceGem;
    public int priceGold;
}
