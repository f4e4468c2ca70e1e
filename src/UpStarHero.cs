/*
 * Data row keyed by ID, star and level, holding experience and gold requirements and a gold
 * speed-up amount.
 */
using UnityEngine;

[System.Serializable]
public class UpStarHero : ScriptableObject
{
    public int ID;
    public int Star;
    public int Level;
    public int ExpRequired;
    public int GoldRequired;
    public int GoldSpeedUp;
}
