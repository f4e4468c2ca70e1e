/*
 * ScriptableObject list of game mode rules looked up by mode enum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameModeRuleManager", menuName = "ScriptableObject/ScriptableManager/GameModeRuleManager")]
public class GameModeRuleManager : ScriptableObject
{
    public GameModeRule[] gameModeRules;

    /// <summary>
    /// Returns the first rule with the given mode and outputs its array index. When none matches,
    /// it returns null and ModeIndex stays at -1.
    /// </summary>
    public GameModeRule GetGameModeByEnum(PvPManager.PvPGameMode GameMode, out int ModeIndex)
    {
        ModeIndex = -1;
        for(int i = 0; i < gameModeRules.Length;i++)
        {
            GameModeRule gmr = gameModeRules[i];
            if(gmr.GameMode == GameMode)
            {
                ModeIndex = i;
                return gmr;
            }
        }
        return null;
    }

}
