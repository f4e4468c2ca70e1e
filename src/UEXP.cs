/*
 * Holds one level's UEXP requirement and the amounts given per card rarity and for the first and
 * second star-up.
 */
using UnityEngine;

[System.Serializable]
public class UEXP : ScriptableObject
{
    public int Level;
    public int UEXPRequirement;
    public int CommonGive;
    public int RareGive;
    public int EpicGive;
    public int LegendGive;
    public int FirstStarUpGive;
    public int SecondStarUpGive;
}
