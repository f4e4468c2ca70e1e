/*
 * Sends game analytics events to Firebase Analytics: clicks, match starts and results in solo or
 * battle mode. Each static wrapper passes constant name parts to LogEvent, which joins them with
 * underscores, echoes the name to the Unity console and logs it as a parameterless event.
 */
using Firebase.Analytics;
using UnityEngine;


public class FirebaseManager : Singleton<FirebaseManager>
{
    #region Constant
    public const string CLICK = "click";

    public const string SOLO = "solo";
    public const string BATTLE = "battle";
    public const string PLAY = "play";

    public const string WIN = "win";
    public const string LOSE = "lose";
    public const string DRAW = "draw";
    #endregion

    #region Statics
    public static void LogEventClickPlaySolo()
    {
        LogEvent(CLICK, SOLO);
    }

    public static void LogEventClickPlayBattle()
    {
        LogEvent(CLICK, BATTLE);
    }

    public static void LogEventPlaySolo(int numberPlayer)
    {
        // The player count becomes a name part, so 4 players yields the event "play_solo_4".
        LogEvent(PLAY, SOLO, numberPlayer + string.Empty);
    }
     
    public static void LogEventPlayBattle(int numberPlayer)
    {
        LogEvent(PLAY, BATTLE, numberPlayer + string.Empty);
    }

    public static void LogEventWinSolo()
    {
        LogEvent(WIN, SOLO);
    }

    public static void LogEventLoseSolo()
    {
        LogEvent(LOSE, SOLO);
    }

    public static void LogEventDrawSolo()
    {
        LogEvent(DRAW, SOLO);
    }

    public static void LogEventWinBattle()
    {
        LogEvent(WIN, BATTLE);
    }

    public static void LogEventLoseBattle()
    {
        LogEvent(LOSE, BATTLE);
    }

    public static void LogEventDrawBattle()
    {
        LogEvent(DRAW, BATTLE);
    }

    /// <summary>
    /// For example, ("lose", "battle") becomes "lose_battle"; an empty argument list produces an
    /// empty event name.
    /// </summary>
    public static void LogEvent(params string[] str)
    {
        string finalStr = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            // Putting the separator before every part except the first avoids a leading or
            // trailing underscore.
            if (i != 0)
            {
                finalStr += "_";
            }

            finalStr += str[i];
        }
        Debug.Log("<FIREBASE> " + finalStr);
        FirebaseAnalytics.LogEvent(finalStr);
    }

    #endregion
}
