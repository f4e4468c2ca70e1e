/*
 * Asset holding the chest table. Each lookup scans chests in array order and returns the first
 * entry whose ID or ChestType matches, or null when none does.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ChestManager", menuName = "ScriptableObject/Chest/ChestManager")]
public class ChestManager : ScriptableObject
{
    /// <summary>
    /// Array order decides which entry wins when an ID or a type repeats.
    /// </summary>
    public ChestProportion[] chests;


    public ChestProportion GetChestByID(int id)
    {
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].ID == id)
            {
                return chests[i];
            }
        }
        return null;
    }

    public ChestProportion GetChestByType(CHEST_TYPE type)
    {
        for (int i = 0; i < chests.Length; i++)
        {
            if (chests[i].ChestType == type)
            {
                return chests[i];
            }
        }
        return null;
    }
}
