/*
 * ScriptableObject table of bonus effects with a linear lookup by ID.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BonusEffectManager", menuName = "ScriptableObject/ScriptableManager/BonusEffectManager")]
public class BonusEffectManager : ScriptableObject
{
    public BonusEffect[] bonusEffects;

    /// <summary>
    /// Returns the first entry whose ID matches, or null when none does.
    /// </summary>
    public BonusEffect GetBonusEffect(int id)
    {
        for (int i = 0; i < bonusEffects.Length; i++)
        {
            if (bonusEffects[i].ID == id) return bonusEffects[i];
        }
        return null;
    }
}
