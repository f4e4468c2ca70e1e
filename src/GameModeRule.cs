/*
 * Serializable settings for one game mode: a name, player cap, mode enum, rule, map file and
 * availability flags.
 */
using UnityEngine;

[System.Serializable]
public class GameModeRule {

    public string GameModeName;
    public int MaxPlayer;
    public PvPManager.PvPGameMode GameMode;
    public GameRule GameRule;
    public bool AllowPlayer = true;
    public bool RequireInternet = true;
    public TextAsset mapFile;

    /// <summary>
    /// Copies every field from the given rule, and the map TextAsset reference is shared rather
    /// than duplicated.
    /// </summary>
    public void Clone(GameModeRule rule)
    {
        GameModeName = rule.GameModeName;
        MaxPlayer = rule.MaxPlayer;
        GameMode = rule.GameMode;
        GameRule = rule.GameRule;
        mapFile = rule.mapFile;
        AllowPlayer = rule.AllowPlayer;
        RequireInternet = rule.RequireInternet;
    }
}
