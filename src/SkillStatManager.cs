/*
 * Singleton ScriptableObject of skill definitions with lookups by ID and by maximum rarity.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SkillStatManager", menuName = "ScriptableObject/ScriptableManager/SkillStatManager")]
public class SkillStatManager : SingletonScriptableObject<SkillStatManager>
{
    public SkillStat[] skillStats;

    /// <summary>
    /// Returns the first skill with a matching ID, or null.
    /// </summary>
    public SkillStat GetSkillByID(int id)
    {
        for (int i = 0; i < skillStats.Length; i++)
        {
            if (skillStats[i].ID == id) return skillStats[i];
        }
        return null;
    }

    /// <summary>
    /// Collects every skill whose rarity enum value is at or below the given one. For example, EPIC
    /// includes COMMON and RARE skills.
    /// </summary>
    public List<SkillStat> GetSkillByRarity(RARITY rarity)
    {
        List<SkillStat> list = new List<SkillStat>();
        for(int i = 0; i < skillStats.Length; i++)
        {
            if (skillStats[i].Rarity <= rarity)
            {
                list.Add(skillStats[i]);
            }
        }
        return list;
    }
}
