/*
 * Singleton ScriptableObject of mob action stats looked up by skill ID.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Mob_ActionStatManager", menuName = "ScriptableObject/ScriptableManager/MobActionStatManager")]
public class Mob_ActionStatManager : SingletonScriptableObject<Mob_ActionStatManager>
{
    public Mob_ActionStat[] actionStats;
    /// <summary>
    /// Matches on SkillID and returns the first hit, or null when none matches.
    /// </summary>
    public Mob_ActionStat GetActionByID(int id)
    {
        for (int i = 0; i < actionStats.Length; i++)
        {
            if (actionStats[i].SkillID == id) return actionStats[i];
        }
        return null;
    }
}
