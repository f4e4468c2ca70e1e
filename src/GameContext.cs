/*
 * Static session state and helpers covering saved chest slots, counts of upgradeable and new
 * cards, out-of-currency popups and scene loading. InitData runs once per session and loads chest
 * slots from DataManager's stored JSON into a static array. SaveChestInfo replaces that array and
 * writes it back in the same "data", "index", "id", "isUnlocking" and "timeUnlock" shape that
 * LoadPlayerChestInfo parses. The two card-count methods recount from DataManager, store the total
 * back there and then fire their static delegate. The gem and gold popups send the player to the
 * shop through GameDelegate.onOpenShop, passing a GameString currency key.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GameContext : MonoBehaviour {
    public delegate void OnGetCardNew();
    public delegate void OnGetCardUpdate();
    public static PvPManager.PvPGameMode lastMode = PvPManager.PvPGameMode.PLAY_SOLO;
    /// <summary>
    /// Static, so the guard in InitData lasts until the app domain reloads.
    /// </summary>
    private static bool isInit;
    /// <summary>
    /// Listeners subscribe to these two delegates, and each one is invoked only after its count has
    /// been written to DataManager.
    /// </summary>
    public static GameContext.OnGetCardUpdate GetCardUpdate;
    public static GameContext.OnGetCardNew GetCardNew;


    public static Hero currentHero;
    public static int coinLastTime = 0;


    public static bool isDisableEscape;
    public static Vector3 currentPackPos;
    public static bool isLoadLoobyGame;
    public static bool isNewUser;
    public static bool forgotOpenBox;
    #region INIT

    public static void InitData()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        Debug.Log("Time now: " + DateUtils.TimeNow);
        LoadPlayerChestInfo();
    }
    public static bool IsInit()
    {
        return isInit;
    }
    /// <summary>
    /// Starts as an empty array, so GetPlayerChestInfo returns an empty array rather than null
    /// before loading. It returns the live array, so element changes made by callers change this
    /// state.
    /// </summary>
    private static PlayerChestInfo[] playerChestInfo = new PlayerChestInfo[0];
    public static PlayerChestInfo[] GetPlayerChestInfo()
    {
        return playerChestInfo;
    }
    public static void LoadPlayerChestInfo()
    {
        string chestDt = DataManager.ChestData();
        // With no saved data, the player gets one wood chest in slot 0 that is already unlocking
        // from now. This path needs GameDB to be loaded.
        if (string.IsNullOrEmpty(chestDt))
        {
            PlayerChestInfo info = new PlayerChestInfo();
            info.index = 0;
            info.isUnlocking = true;
            info.timeStartUnlock = DateUtils.TimeNow;
            info.id = GameDB.Instance.chestManager.GetChestByType(CHEST_TYPE.WOOD).ID;
            playerChestInfo = new PlayerChestInfo[1];
            playerChestInfo[0] = info;
        }
        else
        {
            SimpleJSON.JSONNode jsonChestInfo = SimpleJSON.JSON.Parse(chestDt);
            SimpleJSON.JSONArray jArrayChestInfo = jsonChestInfo["data"].AsArray;
            playerChestInfo = new PlayerChestInfo[jArrayChestInfo.Count];
            for (int i = 0; i < jArrayChestInfo.Count; i++)
            {
                SimpleJSON.JSONNode jsonNodeInfo = jArrayChestInfo[i];
                PlayerChestInfo info = new PlayerChestInfo();
                info.index = jsonNodeInfo["index"].AsInt;
                info.id = jsonNodeInfo["id"].AsInt;
                info.isUnlocking = jsonNodeInfo["isUnlocking"].AsBool;
                string strTime = jsonNodeInfo["timeUnlock"].Value;
                // Parses the text written by ToString in SaveChestInfo. Both use the current
                // culture, and an unparseable value throws FormatException.
                info.timeStartUnlock = DateTime.Parse(strTime);
                playerChestInfo[i] = info;
            }
        }
    }

    public static void SaveChestInfo(PlayerChestInfo[] info)
    {
        // The array is stored as given, including null entries. Those are left out of the JSON, so
        // after a reload the array is shorter and its indexes shift.
        playerChestInfo =info;
        SimpleJSON.JSONArray jArrayChestInfo = new SimpleJSON.JSONArray();
        for (int i = 0; i < playerChestInfo.Length; i++)
        {
            PlayerChestInfo info1 = playerChestInfo[i];
            if (info1 == null)
            {
                continue;
            }
            SimpleJSON.JSONClass jClass = new SimpleJSON.JSONClass();
            jClass.Add("index", new SimpleJSON.JSONData(info1.index));
            jClass.Add("id", new SimpleJSON.JSONData(info1.id));
            jClass.Add("isUnlocking", new SimpleJSON.JSONData(info1.isUnlocking));
            // Default DateTime.ToString drops fractions of a second, so the reloaded start time
            // may be up to a second earlier than the one saved.
            jClass.Add("timeUnlock", new SimpleJSON.JSONData(info1.timeStartUnlock.ToString()));
            jArrayChestInfo.Add(jClass);
        }
        SimpleJSON.JSONClass jsonAll = new SimpleJSON.JSONClass();
        jsonAll.Add("data", jArrayChestInfo);
        string str = jsonAll.ToString();
        Debug.Log(str);
        DataManager.SetChestData(str);
    }
    #endregion
    #region Card Upgrade
    public static int CheckNumberCardUpgrade()
    {
        SkillStat[] skills = GameDB.Instance.skillStatManager.skillStats;
        Passive[] passives = GameDB.Instance.passiveStatManager.passives;
        WeaponStat[] weapons = GameDB.Instance.weaponStatManager.weaponStats;

        int numberCard = 0;
        int level = 0;
        int Number = 0;
        for (int i = 0; i < skills.Length; i++)
        {
            numberCard = DataManager.GetSkillCard(skills[i].ID);
            level = DataManager.GetSkillLevel(skills[i].ID);
            // Each item counts once, however many levels it could afford. For example, a rare card
            // at level 3 with 10 copies passes, because 3 < 11 and 10 >= numberCardEachLevel[3],
            // which is 10.
            if (level < GameConst.maxLevelUpgrade[(int)skills[i].Rarity] && numberCard >= GameConst.numberCardEachLevel[level])
            {
                Number++;
            }
        }
        for (int i = 0; i < passives.Length; i++)
        {
            numberCard = DataManager.GetPassiveCard(passives[i].ID);
            level = DataManager.GetPassiveLevel(passives[i].ID);
            if (level < GameConst.maxLevelUpgrade[(int)passives[i].Rarity] && numberCard >= GameConst.numberCardEachLevel[level])
            {
                Number++;
            }
        }
        for (int i = 0; i < weapons.Length; i++)
        {
            numberCard = DataManager.GetWeaponCard(weapons[i].ID);
            level = DataManager.GetWeaponLevel(weapons[i].ID);
            if (level < GameConst.maxLevelUpgrade[(int)weapons[i].Rarity] && numberCard >= GameConst.numberCardEachLevel[level])
            {
                Number++;
            }
        }
        // Stored before the callback so handlers that read NumberUpgrade see the new total.
        DataManager.NumberUpgrade = Number;
        if (GetCardUpdate != null)
        {
            GetCardUpdate();
        }
        return Number;
    }

    public static int CheckNumberCardNew()
    {
        int Number = 0;
        // Adds the raw list sizes, so any duplicate entry in those lists is counted again.
        Number += DataManager.ListCardSkillNew.Count;
        Number += DataManager.ListCardPassiveNew.Count;
        Number += DataManager.ListCardWeaponNew.Count;

        DataManager.NumberNew = Number;
        if (GetCardNew != null)
        {
            GetCardNew.Invoke();
        }
        return Number;
    }

    #endregion


    #region GACHA
    public static void PopupOutOfGem()
    {
        // The message text repeats GameMessage.OUT_OF_GEM as a literal, so editing that constant
        // does not change this popup.
        ConfirmBox.Init().AddMessageYesWithClose("You're out of gems. Go to shop to get some more!", OnOpenShopGem, null, "Go to Shop", null, null, null);
    }

    private static void OnOpenShopGem(object obj)
    {
        // The callback ignores its argument and always opens the gem shop.
        GameDelegate.onOpenShop.Invoke(GameString.GEM);
    }

    public static void PopupOutOfGold()
    {
        ConfirmBox.Init().AddMessageYesWithClose("You're out of gold. Go to shop to get some more!", OnOpenShopGold, null, "Go to Shop", null, null, null);
    }

    private static void OnOpenShopGold(object obj)
    {
        GameDelegate.onOpenShop.Invoke(GameString.GOLD);
    }
    #endregion
    #region LOAD SCENE

    /// <summary>
    /// With useLoadingScene the name is trimmed and handed to LoadingSceneManager. The other branch
    /// raises background loading priority and passes the untrimmed name to SceneManager.LoadScene.
    /// </summary>
    public static void LoadLevelAsyn(string scene, bool showLoading = true, bool useLoadingScene = true)
    {
        Debug.Log("LoadLevelAsyn " + scene);
        if (showLoading)
        {
            Waiting.ShowWaiting(string.Empty);
        }

        if (useLoadingScene)
        {
            LoadingSceneManager.LoadScene(scene.Trim());
        }
        else
        {
            Application.backgroundLoadingPriority = ThreadPriority.High;
            SceneManager.LoadScene(scene);
        }
    }
    /// <summary>
    /// Nothing is cached here, so every read calls WaitingBox.Setup() again.
    /// </summary>
    public static WaitingBox Waiting
    {
        get
        {
            return WaitingBox.Setup();
        }
    }
    #endregion
}

public enum GAUGE_TYPE
{
    NONE,
    GEM,
    GOLD,
    GOLD_EVENT,
    TROPHY,
    PVE,
    FOOD,
    STAR_CHALLENGE,
    GOLD_BUFF,
    TROPHY_TEAM
}
