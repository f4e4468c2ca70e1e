using System;
using UnityEngine;

/// <summary>
/// Static store for player progress and settings. Values are read from PlayerPrefs with a per-call
/// default. Every setter saves to the device first and then mirrors the value to the player's
/// online user data.
/// </summary>
public class DataManager
{
    public static string GameVersionKey = "GameVersion";
    public static DateTime Time_StartRealTime;
    public static DateTime Time_StartServerTime;
    public static DateTime Time_currentServerTime {
        get {
            // Server clock estimated as the server start plus local time elapsed since then.
            // Example: real start 10:00:00, server start 12:00:00, now 10:05:00 gives 12:05:00.
            // Moving the device clock moves this value too. Before either start is assigned, both
            // hold zero ticks, so this returns DateTime.Now.
            return new DateTime (DateTime.Now.Ticks - Time_StartRealTime.Ticks + Time_StartServerTime.Ticks);
        }
    }
    public static string Photon_listRegionString {
        get {
            return GetString ("Photon_listRegionString", string.Empty);
        }
        set {
            SetString ("Photon_listRegionString", value);
        }
    }
    #region OnlineData
    static GameGlobalSetting _gameGlobaleSetting;
    public static GameGlobalSetting gameGlobaleSetting {
        get {
            // Parsed only on first access and then cached. A later write to GameGlobalSettingData
            // does not refresh this object.
            if (_gameGlobaleSetting == null) {
                _gameGlobaleSetting = JsonUtility.FromJson<GameGlobalSetting> (GameGlobalSettingData);
            }
            return _gameGlobaleSetting;
        }
    }
    static VideoOfferData _videoOfferData;
    public static VideoOfferData videoOfferData {
        get {
            // Cached in the same way as gameGlobaleSetting, so a new VideoOfferDataData string is
            // not seen once this has been read.
            if (_videoOfferData == null) {
                _videoOfferData = JsonUtility.FromJson<VideoOfferData> (VideoOfferDataData);
            }
            return _videoOfferData;
        }
    }

    public static string GameGlobalSettingData {
        get {
            return GetString ("GameGlobalSettingData", null);
        }
        set {
            SetString ("GameGlobalSettingData", value);
        }
    }

    public static string VideoOfferDataData {
        get {
            // The stored key is "VideoOfferData", not the property name.
            return GetString ("VideoOfferData", null);
        }
        set {
            SetString ("VideoOfferData", value);
        }
    }

    public static int GameVersion {
        get {
            // -1 means no version has been stored yet.
            return GetInt (GameVersionKey, -1);
        }
        set {
            SetInt (GameVersionKey, value);
        }
    }

    public static float ServerTimeout {
        get {
            return GetFloat ("ServerTimeout", 60);
        }
        set {
            SetFloat ("ServerTimeout", value);
        }
    }

    public static double ServerTime {
        get {
            // The two branches use different clocks, so a value taken while connected cannot be
            // compared with one taken while offline.
            if (PhotonNetwork.connected) {
                return PhotonNetwork.time;
            } else {
                return Time.time;
            }
        }
    }

    public static bool isMaster {
        get {
            if (PhotonNetwork.connected) {
                return PhotonNetwork.isMasterClient;
            } else {
                // Offline, this client counts as master exactly when the current PvP mode does not
                // allow players.
                return !PvPGameConfig.PvP_current_gameMode.AllowPlayer;
            }
        }
    }

    #region Config Data
    public static string aiStyleManagerData {
        get {
            // The stored key is "AIStyle".
            return GetString ("AIStyle", null);
        }
        set {
            SetString ("AIStyle", value);
        }
    }

    public static string BotNames {
        get {
            return GetString ("BotNames", null);
        }
        set {
            SetString ("BotNames", value);
        }
    }

    public static string BotNames2 {
        get {
            return GetString ("BotNames2", null);
        }
        set {
            SetString ("BotNames2", value);
        }
    }

    #endregion
    /// <summary>
    /// Tunable balance values. Each default applies until a value is stored, and every setter goes
    /// through DataManager, so it is also pushed online.
    /// </summary>
    public class OnlineConfig
    {
        public static int GoldGain_Base {
            get {
                return DataManager.GetInt ("GoldGain_Base", 3);
            }
            set {
                DataManager.SetInt ("GoldGain_Base", value);
            }
        }

        public static int GoldGain_BonusPerUserLevel {
            get {
                return DataManager.GetInt ("GoldGain_BonusPerUserLevel", 2);
            }
            set {
                DataManager.SetInt ("GoldGain_BonusPerUserLevel", value);
            }
        }

        public static int ExpGain_Base {
            get {
                return DataManager.GetInt ("ExpGain_Base", 50);
            }
            set {
                DataManager.SetInt ("ExpGain_Base", value);
            }
        }

        public static int ExpGain_LevelHeroDiff {
            get {
                return DataManager.GetInt ("ExpGain_LevelHeroDiff", 10);
            }
            set {
                DataManager.SetInt ("ExpGain_LevelHeroDiff", value);
            }
        }

        public static int ExpGain_LevelGearDiff {
            get {
                return DataManager.GetInt ("ExpGain_LevelGearDiff", 10);
            }
            set {
                DataManager.SetInt ("ExpGain_LevelGearDiff", value);
            }
        }

        public static int ExpGain_LevelSkillDiff {
            get {
                return DataManager.GetInt ("ExpGain_LevelSkillDiff", 10);
            }
            set {
                DataManager.SetInt ("ExpGain_LevelSkillDiff", value);
            }
        }

        public static int ExpGain_LevelWeaponDiff {
            get {
                return DataManager.GetInt ("ExpGain_LevelWeaponDiff", 10);
            }
            set {
                DataManager.SetInt ("ExpGain_LevelWeaponDiff", value);
            }
        }

        public static int ExpGain_MaxDiff {
            get {
                return DataManager.GetInt ("ExpGain_MaxDiff", 10);
            }
            set {
                DataManager.SetInt ("ExpGain_MaxDiff", value);
            }
        }

        public static int RuneSpawnTime {
            get {
                return DataManager.GetInt ("RuneSpawnTime", 30);
            }
            set {
                DataManager.SetInt ("RuneSpawnTime", value);
            }
        }

        public static int RuneCaptureTime {
            get {
                return DataManager.GetInt ("RuneCaptureTime", 5);
            }
            set {
                DataManager.SetInt ("RuneCaptureTime", value);
            }
        }

        public static int RuneCaptureDelay {
            get {
                return DataManager.GetInt ("RuneCaptureDelay", 1);
            }
            set {
                DataManager.SetInt ("RuneCaptureDelay", value);
            }
        }

        public static float RuneCaptureArea {
            get {
                return DataManager.GetFloat ("RuneCaptureArea", 3);
            }
            set {
                DataManager.SetFloat ("RuneCaptureArea", value);
            }
        }
        /// <summary>
        /// Holds per-mode config. Instance can be replaced through the setter, so callers should
        /// not cache the old object.
        /// </summary>
        public class JSONData
        {
            public static JSONData _Instance;

            public JSONDataGameModeData ModeDefault;
            public JSONDataGameModeData Mode3vs3;
            public JSONDataGameModeData ModeSolo;

            public JSONData ()
            {
                Mode3vs3 = new JSONDataGameModeData ("Mode3vs3");
                // The solo mode reads the PlayerPrefs key "Mode1vs1".
                ModeSolo = new JSONDataGameModeData ("Mode1vs1");

                // ModeDefault refers to the same object as Mode3vs3, so LoadData on Mode3vs3 also
                // updates it. Reassigning Mode3vs3 later would not carry over to ModeDefault.
                ModeDefault = Mode3vs3;
            }

            public static JSONData Instance {
                get {
                    if (_Instance == null) {
                        _Instance = new JSONData ();
                    }
                    return _Instance;
                }
                set {
                    _Instance = value;
                }
            }

            public void LoadData ()
            {
                Mode3vs3.LoadData ();
                ModeSolo.LoadData ();
            }
        }

        public class JSONDataGameModeData
        {
            public string key;
            public GameModeConfigData GameModeData;

            public JSONDataGameModeData (string key)
            {
                this.key = key;
                GameModeData = new GameModeConfigData ();
            }

            public void LoadData ()
            {
                // Reads PlayerPrefs directly rather than through GetString. A missing key gives
                // the empty string, and the previous GameModeData is replaced either way.
                GameModeData = GameModeConfigData.LoadData (PlayerPrefs.GetString (key));
            }
        }
    }

    #endregion
    #region Playfab
    public static string UserPlayfabID;

    #endregion

    #region Local Data

    public static bool IsSetPlayerName ()
    {
        // This flag key is INIT + USER + NAME, which is separate from PlayerNameKey (USER + NAME).
        return GetBool (GameString.INIT + GameString.USER + GameString.NAME, false);
    }

    public static void SetPlayerName ()
    {
        // Only marks the name as set. The name itself is stored through PlayerName.
        SetBool (GameString.INIT + GameString.USER + GameString.NAME, true);
    }

    public static string PlayerNameKey {
        get {
            return GameString.USER + GameString.NAME;
        }
    }

    public static string PlayerName {
        get {
            return GetString (PlayerNameKey, string.Empty);
        }
        set {
            SetString (PlayerNameKey, value);
        }
    }

    public static int GetUserLevel ()
    {
        // The user level is stored under GameString.USER alone, and a new player starts at level
        // 1.
        return GetInt (GameString.USER, 1);
    }

    public static void SetUserLevel (int level)
    {
        SetInt (GameString.USER, level);
    }

    public static int GetUserTrophy ()
    {
        return GetInt (GameString.TROPHY, 0);
    }

    public static void SetUserTrophy (int trophy)
    {
        SetInt (GameString.TROPHY, trophy);
    }

    public static int GetUserPoint ()
    {
        // The user point key puts "_" between USER and EXP. Per-hero EXP uses EXP + id with no
        // separator.
        return GetInt (GameString.USER + "_" + GameString.EXP, 0);
    }

    public static void SetUserPoint (int point)
    {
        SetInt (GameString.USER + "_" + GameString.EXP, point);
    }

    public static int UserChestIndex {
        get {
            // -1 means no chest index has been stored.
            return GetInt (GameString.CHEST_INDEX, -1);
        }
        set {
            SetInt (GameString.CHEST_INDEX, value);
        }
    }

    public static int UserChest500Count {
        get {
            return GetInt (GameString.CHEST_INDEX_500, 0);
        }
        set {
            // Any value above 500 is stored as 0, and 500 itself is kept. This is not a modulo:
            // both 501 and 520 become 0. Negative values are stored unchanged.
            if (value > 500) {
                value = 0;
            }
            SetInt (GameString.CHEST_INDEX_500, value);
        }
    }

    public static int UserChestSuperMagical {
        get {
            return GetInt (GameString.CHEST_INDEX_SUPERMAGICAL, 0);
        }
        set {
            SetInt (GameString.CHEST_INDEX_SUPERMAGICAL, value);
        }
    }

    public static int UserChestLegendary {
        get {
            return GetInt (GameString.CHEST_INDEX_LEGENDARY, 0);
        }
        set {
            SetInt (GameString.CHEST_INDEX_LEGENDARY, value);
        }
    }

    public static bool IsRename {
        get {
            // Stored as an int, not through SetBool, so it is pushed online with the INT type
            // prefix. Only 1 reads as true here, while GetBool would treat any nonzero value as
            // true.
            return GetInt (GameString.RENAME, 0) == 1;
        }
        set {
            SetInt (GameString.RENAME, value == true ? 1 : 0);
        }
    }

    /// <summary>
    /// Gets the skill level.
    /// </summary>
    /// <returns>The skill level.</returns>
    /// <param name="idSkill">Identifier skill.</param>
    public static int GetSkillLevel (int idSkill)
    {
        // Key pattern is SKILL + id + "_" + LEVEL. For id 3 that is SKILL + "3_" + LEVEL. The
        // passive and weapon level and card keys below follow the same pattern.
        return GetInt (GameString.SKILL + idSkill + "_" + GameString.LEVEL, 0);
    }

    /// <summary>
    /// Sets the skill level.
    /// </summary>
    /// <param name="idSkill">Identifier skill.</param>
    /// <param name="level">Level.</param>
    public static void SetSkillLevel (int idSkill, int level)
    {
        SetInt (GameString.SKILL + idSkill + "_" + GameString.LEVEL, level);
    }

    /// <summary>
    /// Gets the skill card.
    /// </summary>
    /// <returns>The skill card.</returns>
    /// <param name="idSkill">Identifier skill.</param>
    public static int GetSkillCard (int idSkill)
    {
        return GetInt (GameString.SKILL + idSkill + "_" + GameString.CARD, 0);
    }

    /// <summary>
    /// Sets the skill card.
    /// </summary>
    /// <param name="idSkill">Identifier skill.</param>
    /// <param name="numberCard">Number card.</param>
    public static void SetSkillCard (int idSkill, int numberCard)
    {
        SetInt (GameString.SKILL + idSkill + "_" + GameString.CARD, numberCard);
    }

    /// <summary>
    /// Gets the passive level.
    /// </summary>
    /// <returns>The passive level.</returns>
    /// <param name="idPassive">Identifier passive.</param>
    public static int GetPassiveLevel (int idPassive)
    {
        return GetInt (GameString.PASSIVE + idPassive + "_" + GameString.LEVEL, 0);
    }

    /// <summary>
    /// Sets the passive level.
    /// </summary>
    /// <param name="idPassive">Identifier passive.</param>
    /// <param name="level">Level.</param>
    public static void SetPassiveLevel (int idPassive, int level)
    {
        SetInt (GameString.PASSIVE + idPassive + "_" + GameString.LEVEL, level);
    }

    /// <summary>
    /// Gets the passive card.
    /// </summary>
    /// <returns>The passive card.</returns>
    /// <param name="idPassive">Identifier passive.</param>
    public static int GetPassiveCard (int idPassive)
    {
        return GetInt (GameString.PASSIVE + idPassive + "_" + GameString.CARD, 0);
    }

    /// <summary>
    /// Sets the passive card.
    /// </summary>
    /// <param name="idPassive">Identifier passive.</param>
    /// <param name="level">Level.</param>
    public static void SetPassiveCard (int idPassive, int level)
    {
        SetInt (GameString.PASSIVE + idPassive + "_" + GameString.CARD, level);
    }

    /// <summary>
    /// Gets the weapon level.
    /// </summary>
    /// <returns>The weapon level.</returns>
    /// <param name="idWeapon">Identifier weapon.</param>
    public static int GetWeaponLevel (int idWeapon)
    {
        return GetInt (GameString.WEAPON + idWeapon + "_" + GameString.LEVEL, 0);
    }

    /// <summary>
    /// Sets the weapon level.
    /// </summary>
    /// <param name="idWeapon">Identifier weapon.</param>
    /// <param name="level">Level.</param>
    public static void SetWeaponLevel (int idWeapon, int level)
    {
        SetInt (GameString.WEAPON + idWeapon + "_" + GameString.LEVEL, level);
    }

    /// <summary>
    /// Gets the weapon card.
    /// </summary>
    /// <returns>The weapon card.</returns>
    /// <param name="idWeapon">Identifier weapon.</param>
    public static int GetWeaponCard (int idWeapon)
    {
        return GetInt (GameString.WEAPON + idWeapon + "_" + GameString.CARD, 0);
    }

    /// <summary>
    /// Sets the weapon card.
    /// </summary>
    /// <param name="idWeapon">Identifier weapon.</param>
    /// <param name="numberCard">Number card.</param>
    public static void SetWeaponCard (int idWeapon, int numberCard)
    {
        SetInt (GameString.WEAPON + idWeapon + "_" + GameString.CARD, numberCard);
    }

    /// <summary>
    /// Gets the hero ownd.
    /// </summary>
    /// <returns><c>true</c>, if hero ownd was returned, <c>false</c> otherwise.</returns>
    /// <param name="idHero">Identifier hero.</param>
    public static bool GetHeroOwned (int idHero)
    {
        // Ownership is a bool stored under HERO + id with no suffix. Level, grade and skin keys
        // add "_" and a suffix after the id.
        return GetBool (GameString.HERO + idHero, false);
    }

    /// <summary>
    /// Sets the hero owned.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    public static void SetHeroOwned (int idHero)
    {
        // There is no way here to clear ownership; this only ever writes true.
        SetBool (GameString.HERO + idHero, true);
    }

    /// <summary>
    /// Gets the hero selected.
    /// </summary>
    /// <returns>The hero selected.</returns>
    public static int GetHeroSelected ()
    {
        // With nothing stored, the selected hero is UnitType.Remi.
        return GetInt (GameString.HERO + "_" + GameString.SELECTED, (int)UnitType.Remi);
    }

    /// <summary>
    /// Sets the hero selected.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    public static void SetHeroSelected (int idHero)
    {
        SetInt (GameString.HERO + "_" + GameString.SELECTED, idHero);
    }

    /// <summary>
    /// Gets the hero level.
    /// </summary>
    /// <returns>The hero level.</returns>
    /// <param name="idHero">Identifier hero.</param>
    public static int GetHeroLevel (int idHero)
    {
        // Unstored heroes read as level 1.
        return GetInt (GameString.HERO + idHero + "_" + GameString.LEVEL, 1);
    }

    /// <summary>
    /// Sets the hero level.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    /// <param name="level">Level.</param>
    public static void SetHeroLevel (int idHero, int level)
    {
        SetInt (GameString.HERO + idHero + "_" + GameString.LEVEL, level);
    }

    /// <summary>
    /// Gets the hero grade.
    /// </summary>
    /// <returns>The hero grade.</returns>
    /// <param name="idHero">Identifier hero.</param>
    public static int GetHeroGrade (int idHero)
    {
        // Unstored heroes read as grade 3.
        return GetInt (GameString.HERO + idHero + "_" + GameString.GRADE, 3);
    }

    /// <summary>
    /// Sets the hero grade.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    /// <param name="grade">Grade.</param>
    public static void SetHeroGrade (int idHero, int grade)
    {
        SetInt (GameString.HERO + idHero + "_" + GameString.GRADE, grade);
    }

    /// <summary>
    /// Gets the current character data.
    /// </summary>
    /// <returns>The current character data.</returns>
    public static CharacterData GetCurrentCharacterData ()
    {
        // Reads whatever hero id is stored, with no check that the hero is owned.
        int idHero = GetHeroSelected ();
        return GetCharacterData (idHero);
    }

    /// <summary>
    /// Gets the character data.
    /// </summary>
    /// <returns>The character data.</returns>
    /// <param name="idHero">Identifier hero.</param>
    public static CharacterData GetCharacterData (int idHero)
    {
        CharacterData data = new CharacterData ();
        // When nothing is stored for this hero, the string "0_5_" is handed to
        // ConvertStringToCharacterData instead.
        string s = GetString (GameString.CHARACTER + idHero, "0_5_");
        data.ConvertStringToCharacterData (s);

        return data;
    }

    /// <summary>
    /// Sets the character data.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    /// <param name="data">Data.</param>
    public static void SetCharacterData (int idHero, CharacterData data)
    {
        // Uses the serialised form that GetCharacterData parses back.
        string s = data.ConvertCharacterDataToString ();
        SetString (GameString.CHARACTER + idHero, s);
    }

    /// <summary>
    /// Determines whether the specified hero owns the specified skin.
    /// </summary>
    /// <returns><c>true</c> if the hero owns the skin; otherwise, <c>false</c>.</returns>
    /// <param name="idHero">Identifier hero.</param>
    /// <param name="skinID">Skin I.</param>
    public static bool IsOwnSkin (int idHero, int skinID)
    {
        // Skin 0 always counts as owned and is never stored.
        if (skinID == 0)
            return true;
        return GetBool (GameString.HERO + idHero + "_" + GameString.SKIN + skinID, false);
    }

    /// <summary>
    /// Sets the own skin.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    /// <param name="skinID">Skin I.</param>

    public static void SetOwnSkin (int idHero, int skinID)
    {
        // There is no way here to revoke a skin; this only ever writes true.
        SetBool (GameString.HERO + idHero + "_" + GameString.SKIN + skinID, true);
    }

    /// <summary>
    /// Gets the hero EXP.
    /// </summary>
    /// <returns>The hero EXP.</returns>
    /// <param name="idHero">Identifier hero.</param>
    public static int GetHeroEXP (int idHero)
    {
        // Key is EXP + id with no separator.
        return GetInt (GameString.EXP + idHero, 0);
    }

    /// <summary>
    /// Sets the hero EXP.
    /// </summary>
    /// <param name="idHero">Identifier hero.</param>
    /// <param name="exp">Exp.</param>
    public static void SetHeroEXP (int idHero, int exp)
    {
        SetInt (GameString.EXP + idHero, exp);
    }

    /// <summary>
    /// Gets the gold.
    /// </summary>
    /// <returns>The gold.</returns>
    public static int GetGold ()
    {
        return GetInt (GameString.GOLD, 0);
    }

    /// <summary>
    /// Sets the gold.
    /// </summary>
    /// <param name="gold">Gold.</param>
    public static void SetGold (int gold)
    {
        SetInt (GameString.GOLD, gold);
    }

    /// <summary>
    /// Gets the gem.
    /// </summary>
    /// <returns>The gem.</returns>
    public static int GetGem ()
    {
        return GetInt (GameString.GEM, 0);
    }

    /// <summary>
    /// Sets the gem.
    /// </summary>
    /// <param name="gem">Gem.</param>
    public static void SetGem (int gem)
    {
        SetInt (GameString.GEM, gem);
    }

    /// <summary>
    /// Gets the chest info.
    /// </summary>
    /// <returns>The chest info.</returns>
    public static string ChestData ()
    {
        string value = GetString (GameString.CHEST, string.Empty);
        // On the first read with no stored chest, one chest is seeded: index 0, id 1, unlocking
        // from now. It is then read back again.
        if (string.IsNullOrEmpty (value)) {
            PlayerChestInfo info = new PlayerChestInfo ();
            info.index = 0;
            info.id = 1;
            info.isUnlocking = true;
            info.timeStartUnlock = DateUtils.TimeNow;
            GameContext.SaveChestInfo (new PlayerChestInfo[]{ info });
            // This second read expects SaveChestInfo to have written GameString.CHEST. If it has
            // not, the empty string is returned.
            value = GetString (GameString.CHEST, string.Empty);
        }

        return value;
    }

    /// <summary>
    /// Sets the chest data.
    /// </summary>
    /// <param name="value">Value.</param>
    public static void SetChestData (string value)
    {
        SetString (GameString.CHEST, value);
    }

    /// <summary>
    /// Determines whether this instance is init data.
    /// </summary>
    /// <returns><c>true</c> if this instance is init data; otherwise, <c>false</c>.</returns>
    public static bool IsInitData ()
    {
        return GetBool (GameString.INIT, false);
    }

    /// <summary>
    /// Sets the init data.
    /// </summary>
    public static void SetInitData ()
    {
        SetBool (GameString.INIT, true);
    }

    /// <summary>
    /// Gets the sound status.
    /// </summary>
    /// <returns>The sound status.</returns>
    public static bool IsSoundOn {
        get {
            return GetBool (GameString.SOUND, true);
        }
        set {
            SetBool (GameString.SOUND, value);
        }
    }

    /// <summary>
    /// Gets the music status.
    /// </summary>
    /// <returns>The music status.</returns>
    public static bool IsMusicOn {
        get {
            return GetBool (GameString.MUSIC, true);
        }
        set {
            SetBool (GameString.MUSIC, value);
        }
    }

    /// <summary>
    /// Get the state of the radar or not
    /// </summary>
    /// <returns><c>true</c>, if radar on is ised, <c>false</c> otherwise.</returns>
    public static bool IsRadarOn {
        get {
            return GetBool (GameString.RADAR, true);
        }
        set {
            SetBool (GameString.RADAR, value);
        }
    }

    /// <summary>
    /// Use Joystick or not if false that means bute one
    /// </summary>
    /// <value><c>true</c> if is joystick on; otherwise, <c>false</c>.</value>
    public static bool IsJoystickOn {
        get {
            return GetBool (GameString.JOYSTICK, false);
        }
        set {
            SetBool (GameString.JOYSTICK, value);
        }
    }

    #region Player Data :  Memory Key & Functions

    /// <summary>
    /// Sends a variable to the online user data.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="value">Stored value.</param>
    /// <param name="callbackData">Called when the update succeeds.</param>
    public static void SetData (string key, string value, Action callbackData = null)
    {
        try {
            // Before PlayFab data is initialised, the write stays local only. It is not queued, so
            // it is not pushed later unless the value is set again.
            if (!PlayfabController.isInitData)
                return;
            System.Collections.Generic.Dictionary<string, string> data = new System.Collections.Generic.Dictionary<string, string> ();
            data.Add (key, value);
            // One request is sent per key. The callback runs only on success, and a failure is
            // only logged.
            SingletonClass<PlayfabController>.Instance.SetUserData (data, (PlayFab.ClientModels.UpdateUserDataResult result) => {
                if (callbackData != null)
                    callbackData ();
            }, (PlayFab.PlayFabError error) => {
                Debug.LogError ("ERROR");
            });
        } catch (Exception) {
            Debug.LogError ("EX");
        }
    }

    /// <summary>
    /// Initialize a string variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="defaultValue">Default value returned if no variable with the specified key is found in the player preferences.</param>
    public static string GetString (string key, string defaultValue)
    {
        return PlayerPrefs.GetString (key, defaultValue);
    }

    /// <summary>
    /// Set a string variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="value">Stored value.</param>
    public static void SetString (string key, string value)
    {
        PlayerPrefs.SetString (key, value);
        // The local save is flushed before the online push, so the device copy holds even if the
        // push is skipped or fails.
        PlayerPrefs.Save ();
        // The type prefix and ":" let the online copy be read back with its type. A null value
        // becomes "" online.
        SetData (DATA_TYPE.STRING + ":" + key, value + string.Empty);
    }

    /// <summary>
    /// Initialize a int variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="defaultValue">Default value returned if no variable with the specified key is found in the player preferences.</param>
    public static int GetInt (string key, int defaultValue)
    {
        return PlayerPrefs.GetInt (key, defaultValue);
    }

    /// <summary>
    /// Set a int variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="value">Stored value.</param>
    public static void SetInt (string key, int value)
    {
        PlayerPrefs.SetInt (key, value);
        PlayerPrefs.Save ();
        SetData (DATA_TYPE.INT + ":" + key, value + string.Empty);
    }

    /// <summary>
    /// Initialize a float variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="defaultValue">Default value returned if no variable with the specified key is found in the player preferences.</param>
    public static float GetFloat (string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat (key, defaultValue);
    }

    /// <summary>
    /// Set a float variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="value">Stored value.</param>
    public static void SetFloat (string key, float value)
    {
        PlayerPrefs.SetFloat (key, value);
        PlayerPrefs.Save ();
        SetData (DATA_TYPE.FLOAT + ":" + key, value + string.Empty);
    }

    /// <summary>
    /// Initialize a bool variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="defaultValue">Default value returned if no variable with the specified key is found in the player preferences.</param>
    public static bool GetBool (string key, bool defaultValue)
    {
        // The default applies only when the key is absent. Any stored nonzero int reads as true,
        // including keys written with SetInt.
        if (PlayerPrefs.HasKey (key))
            return PlayerPrefs.GetInt (key, 0) == 0 ? false : true;
        return defaultValue;
    }

    /// <summary>
    /// Set a bool variable.
    /// </summary>
    /// <param name="key">A string to identify stored variables.</param>
    /// <param name="value">Stored value.</param>
    public static void SetBool (string key, bool value)
    {
        // Stored locally as 1 or 0.
        PlayerPrefs.SetInt (key, value ? 1 : 0);
        PlayerPrefs.Save ();
        // The online copy is "True" or "False" text, not the 1 or 0 stored locally.
        SetData (DATA_TYPE.BOOL + ":" + key, value + string.Empty);
    }

    public static void CleanUp ()
    {
        // Wipes every local key, including settings and online config values. Nothing is sent
        // online, so the online copy keeps its values.
        PlayerPrefs.DeleteAll ();
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// Determines whether the tutorial with the specified id is complete.
    /// </summary>
    /// <returns><c>true</c> if the tutorial is complete; otherwise, <c>false</c>.</returns>
    /// <param name="id">Identifier.</param>
    public static bool IsCompleleTut (int id)
    {
        // Completion is stored as the int 1, and any other stored value reads as not complete.
        return GetInt (GameString.COMPLETE_TUT + id, 0) == 1;
    }

    /// <summary>
    /// Completes the tut.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public static void CompleteTut (int id)
    {
        DataManager.SetInt (GameString.COMPLETE_TUT + id, 1);
    }

    /// <summary>
    /// Gets the starter pack.
    /// </summary>
    /// <value><c>true</c> if is starter pack; otherwise, <c>false</c>.</value>
    public static bool IsGetStarterPack {
        get {
            return GetBool (GameString.GET_STARTERPACK, false);
        }
        set {
            SetBool (GameString.GET_STARTERPACK, value);
        }
    }

    /// <summary>
    /// Number the notification.
    /// </summary>
    /// <value>The number notification.</value>
    public static int NumberNotification {
        get {
            return GetInt (GameString.NOTIFICATION, 0);
        }
        set {
            SetInt (GameString.NOTIFICATION, value);
        }
    }

    /// <summary>
    /// Gets or sets the number upgrade.
    /// </summary>
    /// <value>The number upgrade.</value>
    public static int NumberUpgrade {
        get {
            return GetInt (GameString.NOTI_UPGRADE, 0);
        }
        set {
            SetInt (GameString.NOTI_UPGRADE, value);
        }
    }

    /// <summary>
    /// Gets or sets the number new.
    /// </summary>
    /// <value>The number new.</value>
    public static int NumberNew {
        get {
            return GetInt (GameString.NOTI_NEW, 0);
        }
        set {
            SetInt (GameString.NOTI_NEW, value);
        }
    }

    /// <summary>
    /// Gets the list skill new.
    /// </summary>
    /// <value>The list skill new.</value>
    public static System.Collections.Generic.List<int> ListCardSkillNew {
        get {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int> ();
            string value = GetString (GameString.NOTIFICATION + "_" + GameString.SKILL, string.Empty);
            // Stored as ids joined by ":", for example "4:7:9" for [4, 7, 9]. The empty string
            // reads as an empty list, and int.Parse throws if a segment is not a number.
            if (!string.IsNullOrEmpty (value)) {
                string[] strs = value.Split (':');
                for (int i = 0; i < strs.Length; i++) {
                    list.Add (int.Parse (strs [i]));
                }
            }
            return list;
        }
        set {
            // Writes the same ":"-joined form. An empty list is stored as the empty string.
            string str = string.Empty;
            for (int i = 0; i < value.Count; i++) {
                if (i != 0)
                    str += ":";
                str += value [i];
            }
            SetString (GameString.NOTIFICATION + "_" + GameString.SKILL, str);
        }
    }

    /// <summary>
    /// Gets the list passive new.
    /// </summary>
    /// <value>The list passive new.</value>
    public static System.Collections.Generic.List<int> ListCardPassiveNew {
        get {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int> ();
            string value = GetString (GameString.NOTIFICATION + "_" + GameString.PASSIVE, string.Empty);
            if (!string.IsNullOrEmpty (value)) {
                string[] strs = value.Split (':');
                for (int i = 0; i < strs.Length; i++) {
                    list.Add (int.Parse (strs [i]));
                }
            }
            return list;
        }
        set {
            // Same ":"-joined format as ListCardSkillNew.
            string str = string.Empty;
            for (int i = 0; i < value.Count; i++) {
                if (i != 0)
                    str += ":";
                str += value [i];
            }
            SetString (GameString.NOTIFICATION + "_" + GameString.PASSIVE, str);
        }
    }

    /// <summary>
    /// Gets the list weapon new.
    /// </summary>
    /// <value>The list weapon new.</value>
    public static System.Collections.Generic.List<int> ListCardWeaponNew {
        get {
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int> ();
            string value = GetString (GameString.NOTIFICATION + "_" + GameString.WEAPON, string.Empty);
            Debug.Log (value);
            if (!string.IsNullOrEmpty (value)) {
                string[] strs = value.Split (':');
                for (int i = 0; i < strs.Length; i++) {
                    list.Add (int.Parse (strs [i]));
                }
            }
            return list;
        }
        set {
            // Same ":"-joined format as ListCardSkillNew.
            string str = string.Empty;
            for (int i = 0; i < value.Count; i++) {
                if (i != 0)
                    str += ":";
                str += value [i];
            }
            SetString (GameString.NOTIFICATION + "_" + GameString.WEAPON, str);
        }
    }

    #endregion
    #endregion
}
