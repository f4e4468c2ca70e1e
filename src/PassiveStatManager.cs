/*
 * Singleton ScriptableObject of passive definitions with lookups by ID and by maximum rarity.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PassiveStatManager", menuName = "ScriptableObject/ScriptableManager/PassiveStatManager")]
public class PassiveStatManager : SingletonScriptableObject<PassiveStatManager>
{
    public Passive[] passives;

    /// <summary>
    /// Returns the first passive with a matching ID, or null.
    /// </summary>
    public Passive GetPassiveById(int id)
    {
        for (int i = 0; i < passives.Length; i++)
        {
            if (passives[i].ID == id) return passives[i];
        }
        return null;
    }

    /// <summary>
    /// Collects every passive whose rarity enum value is at or below the given one. For example,
    /// RARE also returns COMMON passives, and an empty list comes back when none match.
    /// </summary>
    public List<Passive> GetPassiveByRarity(RARITY rarity)
    {
        List<Passive> list = new List<Passive>();
        for (int i = 0; i < passives.Length; i++)
        {
            if (passives[i].Rarity <= rarity)
            {
                list.Add(passives[i]);
            }
        }
        return list;
    }
}
