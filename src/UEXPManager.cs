/*
 * An asset of per-level experience entries; GetEXPByLevel returns the first entry whose Level
 * matches, or null.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UEXPManager", menuName = "ScriptableObject/Managers/UEXPManager")]
public class UEXPManager : ScriptableObject
{
    public UEXP[] EXPLevels;
    public UEXP GetEXPByLevel(int level)
    {
        for (int i = 0; i < EXPLevels.Length; i++)
        {
            if (EXPLevels[i].Level == level)
            {
                return EXPLevels[i];
            }
        }
        return null;
    }
}
