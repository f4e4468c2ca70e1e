/*
 * Singleton ScriptableObject of weapon definitions. It offers lookups by ID, by exact rarity, and
 * by rarity plus hero class.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponStatManager", menuName = "ScriptableObject/ScriptableManager/WeaponStatManager")]
public class WeaponStatManager : SingletonScriptableObject<WeaponStatManager>
{
    public WeaponStat[] weaponStats;

    /// <summary>
    /// Returns the first weapon with a matching ID, or null.
    /// </summary>
    public WeaponStat GetWeaponByID(int id)
    {
        for(int i = 0; i < weaponStats.Length; i++)
        {
            if (weaponStats[i].ID == id) return weaponStats[i];
        }
        return null;
    }
    /// <summary>
    /// Matches rarity exactly, unlike the at-or-below filters in the skill and passive managers. It
    /// returns an empty list when none match.
    /// </summary>
    public List<WeaponStat> GetWeaponByRarity(RARITY rarity)
    {
        List<WeaponStat> output = new List<WeaponStat>();
        for (int i = 0; i < weaponStats.Length; i++)
        {
            if (weaponStats[i].Rarity == rarity)
            {
                output.Add(weaponStats[i]);
            }

        }
        return output;
    }

    /// <summary>
    /// Filters on both exact rarity and hero class. The local list shadows the field, so the field
    /// is reached through this.
    /// </summary>
    public List<WeaponStat> GetWeapon(HERO_CLASS heroClass, RARITY rarity)
    {
        List<WeaponStat> weaponStats = new List<WeaponStat>();
        for(int i = 0; i < this.weaponStats.Length; i++)
        {
            if(this.weaponStats[i].Rarity == rarity && this.weaponStats[i].HeroClass == heroClass)
            {
                weaponStats.Add(this.weaponStats[i]);
            }
        }
        return weaponStats;
    }
}
