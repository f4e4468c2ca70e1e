/*
 * ScriptableObject of summon definitions with a linear lookup by ID.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SummonManager", menuName = "ScriptableObject/ScriptableManager/SummonManager")]
public class SummonManager : ScriptableObject
{
    public Summon[] summons;

    /// <summary>
    /// Returns the first summon with a matching ID, or null.
    /// </summary>
    public Summon GetSummonByID(int id)
    {
        for (int i = 0; i < summons.Length; i++)
        {
            if (summons[i].ID == id) return summons[i];
        }
        return null;
    }
}
