/*
 * User-facing text for quit prompts, errors, matchmaking, chest prompts and in-battle notices.
 * Strings with {0} and {1} are format templates to be filled with string.Format. Some use Unity
 * rich-text color tags that only render in text components with rich text enabled. The const
 * members are copied into calling code when it compiles, while the last three are mutable static
 * fields read at runtime. The class derives from MonoBehaviour but holds only strings.
 */
using UnityEngine;

public class GameMessage : MonoBehaviour
{
    #region Message
    public const string MATCHING = "MATCHING";
    public const string LOADING_DATA = "LOADING ONLINE DATA";
    public const string INIT_DATA = "Initializing data";
    public const string BOT_NAME = "Enemy";
    public const string WARNING = "WARNING!";
    public const string QUIT_GAME = "Are you sure you want to exit <color=yellow>Boom Arena</color>?";
    public const string QUIT_BATTLE = "Are you sure you want to exit Battle?";
    /// <summary>
    /// GameContext.PopupOutOfGem uses its own literal with the same text rather than this constant.
    /// </summary>
    public const string OUT_OF_GEM = "You're out of gems. Go to shop to get some more!";
    public const string BUY_SKIN = "Are you sure you want to buy this skin?";
    public const string GO_SHOP = "Go to Shop";
    public const string YES = "Yes";
    public const string NO = "No";
    public const string OK = "Ok";
    public const string TITLE_ERROR = "ERROR";
    public const string ERROR_CANTLOAD = "Can't load online data.Retry?";
    public const string ERROR_AllPlayerNotCnt = "Someone could not connect, returning to main menu";
    public const string ERROR_DiSCNT = "Can't connect server.Check your internet connection";
    public const string ERROR_NEWVERSION = "DOWN NEW VERSION PLEASE!!";

    public const string START_UNLOCK = "START UNLOCK";
    public const string UNLOCK_NOW = "UNLOCK NOW";
    public const string UNLOCK_IN = "UNLOCK IN";

    public const string OPEN_NOW = "OPEN NOW";
    public const string OPEN = "OPEN";
    public const string FREE = "FREE";
    public const string TAP_TO_UNLOCK = "TAP TO UNLOCK";
    public const string TAP_TO_OPEN = "TAP TO OPEN";
    public const string GOLD_ADD = "{0} GOLD";
    public const string TIME_OUT = "TIME OUT";
	public const string RESPAWN = "RESPAWN IN <color=red>{0}s</color>";
	public const string TRY_TO_CONNECT = "Try to connect";
	/// <summary>
	/// Takes two format arguments, filled in order as {0} and {1}.
	/// </summary>
	public const string ESTIMATE_TIME = "Estimated time: {0}:{1}";
	public const string PLAYER_FOUND = "Players found {0}/{1}";
	public const string RUNE_APPEARS = "<color=yellow>THE RUNE</color> APPEARS";
	/// <summary>
	/// The double space before the tag is part of the text as displayed.
	/// </summary>
	public const string RUNE_DIS = "{0} TEAM HAS CAPTURED  <color=yellow>THE RUNE</color>";
	public static string OPEN_FREE_BOX = "Free box ready, collect NOW!";
	public static string OPEN_BOX = "{0} box opened. Claim NOW!";

    public static string FORGET_OPEN = "Opps! You forgot unlock a box.";
    #endregion
}
