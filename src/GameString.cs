/*
 * String keys shared across the game, each value matching its field name. GOLD and GEM are passed
 * by GameContext to GameDelegate.onOpenShop to pick the shop tab. The fields are static and not
 * readonly, so a runtime write changes the key for every reader.
 */
using UnityEngine;

public class GameString
{
    public static string USER = "USER";
    public static string CHARACTER = "CHARACTER";
    public static string SKILL = "SKILL";
    public static string PASSIVE = "PASSIVE";
    public static string WEAPON = "WEAPON";
    public static string LEVEL = "LEVEL";
    public static string HERO = "HERO";
    public static string GRADE = "GRADE";
    public static string OWNED = "OWNED";
    public static string SELECTED = "SELECTED";
    public static string GOLD = "GOLD";
    public static string GEM = "GEM";
    public static string CARD = "CARD";
    public static string SKIN = "SKIN";
    public static string EXP = "EXP";
    public static string TROPHY = "TROPHY";
    public static string INIT = "INIT";

    /// <summary>
    /// Separate chest-related keys, kept distinct so each chest counter can be stored and looked up
    /// on its own.
    /// </summary>
    public static string CHEST = "CHEST";
    public static string CHEST_INDEX = "CHEST_INDEX";
    public static string CHEST_INDEX_500 = "CHEST_INDEX_500";
    public static string CHEST_INDEX_SUPERMAGICAL = "CHEST_INDEX_SUPERMAGICAL";
    public static string CHEST_INDEX_LEGENDARY = "CHEST_INDEX_LEGENDARY";

    public static string SOUND = "SOUND";
    public static string MUSIC = "MUSIC";
    public static string RADAR = "RADAR";
    public static string INFO = "INFO";
    public static string UPGRADE = "UPGRADE";
    public static string MAX = "MAX";
    public static string LOADING = "LOADING";

    public static string JOYSTICK = "JOYSTICK";

    public static string NAME = "NAME";
    public static string RENAME = "RENAME";
    public static string COMPLETE_TUT = "COMPLETE_TUT";
    public static string GET_STARTERPACK = "GET_STARTERPACK";

    /// <summary>
    /// The notification keys sit beside GameConst's NOTI codes but are separate strings.
    /// </summary>
    public static string NOTIFICATION = "NOTIFICATION";
    public static string NOTI_UPGRADE = "NOTI_UPGRADE";
    public static string NOTI_NEW = "NOTI_NEW";
}
