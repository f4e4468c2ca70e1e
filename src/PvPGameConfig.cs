/*
 * Static shared state for PvP play. It keeps settings saved in PlayerPrefs, the current mode rule,
 * and cached online properties for the local player and the others. SetPlayerProperties publishes
 * the local entry to Photon. UpdatePlayerPropertiesOnChange reads Photon's change payloads back
 * into the cache, and the match manager checks that cache to move through its phases.
 * PlayerOnlineInfor holds the data each player shares and works out skill and passive level
 * averages, with a bonus for rarity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class PvPGameConfig
{
    #region KEY GET/SET
    static string KEY_PVP_LAST_CHARACTERSELECT = "KEY_PVP_LAST_CHARACTERSELECT";
    static string KEY_PVP_LAST_PLAYERNAME = "KEY_PVP_LAST_PLAYERNAME";
    static string KEY_PVP_LAST_MODE = "KEY_PVP_LAST_MDOE";
    /// <summary>
    /// Every setter saves PlayerPrefs to disk right away, so the value survives a restart.
    /// </summary>
    public static int PvP_Last_PlayerSelect
    {
        get
        {
            return PlayerPrefs.GetInt(KEY_PVP_LAST_CHARACTERSELECT, 0);
        }
        set
        {
            PlayerPrefs.SetInt(KEY_PVP_LAST_CHARACTERSELECT, value);
            PlayerPrefs.Save();
        }
    }
    private static GameModeRule _PvP_current_gameMode;
    /// <summary>
    /// Created on first read and never replaced here, so callers always get a non-null rule.
    /// </summary>
    public static GameModeRule PvP_current_gameMode
    {
        get
        {
            if (_PvP_current_gameMode == null)
            {
                _PvP_current_gameMode = new GameModeRule();
            }
            return _PvP_current_gameMode;
        }
    }
    public static int PvP_Last_Mode
    {
        get
        {
            return PlayerPrefs.GetInt(KEY_PVP_LAST_MODE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(KEY_PVP_LAST_MODE, value);
            PlayerPrefs.Save();
        }
    }

    #endregion


    #region PlayerProperties

    private static OnlinePlayerProperties _PlayerProperties_Me;
    /// <summary>
    /// Lazily created, so reads never return null; ResetAllData swaps in a fresh object.
    /// </summary>
    public static OnlinePlayerProperties PlayerProperties_Me
    {
        get
        {
            if(_PlayerProperties_Me == null)
            {
                _PlayerProperties_Me = new OnlinePlayerProperties();
            }
            return _PlayerProperties_Me;
        }
        set
        {
            _PlayerProperties_Me = value;
        }
    }
    public static void ResetAllData()
    {
        PlayerProperties_Me = new OnlinePlayerProperties();
        PlayerProperties_Others = new List<OnlinePlayerProperties>();
    }
    public static void ResetOtherData()
    {
        PlayerProperties_Others = new List<OnlinePlayerProperties>();
    }
    /// <summary>
    /// Returns early only when disconnected with at most one listed player. Otherwise it drops each
    /// cached other whose OnlineID matches no current room player.
    /// </summary>
    public static void CheckOtherData()
    {
        if(PhotonNetwork.connected == false && PhotonNetwork.playerList.Length <= 1)
        {
            Debug.LogError("Check other Data not work");
            return;
        }
        PlayerProperties_Others.RemoveAll(x=> !isOtherExist(x) );
    }
    static bool isOtherExist(OnlinePlayerProperties player)
    {
        foreach (var item in PhotonNetwork.playerList)
        {
            if (item.ID == player.infor.OnlineID) return true;
        }
        return false;
    }
    private static List<OnlinePlayerProperties> _PlayerProperties_Others;
    public static List<OnlinePlayerProperties> PlayerProperties_Others
    {
        get
        {
            if(_PlayerProperties_Others == null)
            {
                _PlayerProperties_Others = new List<OnlinePlayerProperties>();
            }
            return _PlayerProperties_Others;
        }
        set
        {
            _PlayerProperties_Others = value;
        }
    }

    /// <summary>
    /// Writes status, infor and version into the player's existing custom properties, or a new
    /// table if there are none. Photon then sends the change, and it comes back through
    /// UpdatePlayerPropertiesOnChange.
    /// </summary>
    public static void SetPlayerProperties(PhotonPlayer player, OnlinePlayerProperties pros)
    {
        if (player == null)
        {
            return;
        }
        ExitGames.Client.Photon.Hashtable newProperties = player.customProperties; 
        if (newProperties == null) newProperties = new ExitGames.Client.Photon.Hashtable();
        newProperties[PlayerKeyHashtable.PlayerStatus] = pros.status;
        newProperties[PlayerKeyHashtable.PlayerInfor] = pros.infor;
        newProperties[PlayerKeyHashtable.PlayerVersionCode] = pros.VersionCode;
        
        player.SetCustomProperties(newProperties);
    }
    /// <summary>
    /// The payload alternates player and hashtable, so entries 0 and 1 are one pair, 2 and 3 the
    /// next. With an odd length, the last entry is ignored. Only keys present in a hashtable are
    /// copied, so earlier values for missing keys stay.
    /// </summary>
    public static void UpdatePlayerPropertiesOnChange(object[] playerAndUpdatedProps)
    {
        for (int i = 0; i < playerAndUpdatedProps.Length / 2; i++)
        {
            PhotonPlayer player = (PhotonPlayer)playerAndUpdatedProps[i * 2];
            ExitGames.Client.Photon.Hashtable props = playerAndUpdatedProps[i * 2 + 1] as ExitGames.Client.Photon.Hashtable;
            OnlinePlayerProperties playerOnline = null;
            
            if (player.isLocal)
            {
                if(PlayerProperties_Me == null)
                {
                    PlayerProperties_Me = new OnlinePlayerProperties();
                }
                playerOnline = PlayerProperties_Me;
            }
            else
            {
                if(_PlayerProperties_Others == null)
                {
                    _PlayerProperties_Others = new List<OnlinePlayerProperties>();
                }
                // Other players are matched by OnlineID against the Photon player ID. An unknown
                // player gets a new entry already holding that ID.
                for (int j = 0; j < PlayerProperties_Others.Count; j++)
                {
                    if (player.ID.Equals(PlayerProperties_Others[j].infor.OnlineID))
                    {
                        playerOnline = PlayerProperties_Others[j];
                        break;
                    }
                }
                if (playerOnline == null)
                {
                    playerOnline = new OnlinePlayerProperties();
                    playerOnline.infor.OnlineID = player.ID;
                    PlayerProperties_Others.Add(playerOnline);
                }
                Debug.LogError("Update local " + PlayerProperties_Others.Count);
            }
            if (props.ContainsKey(PlayerKeyHashtable.PlayerStatus))
            {
                playerOnline.status = (PlayerOnlineStatus)props[PlayerKeyHashtable.PlayerStatus];
            }
            if (props.ContainsKey(PlayerKeyHashtable.PlayerInfor))
            {
                // The whole infor object is replaced, including the OnlineID set when the entry
                // was made.
                playerOnline.infor = (PlayerOnlineInfor)props[PlayerKeyHashtable.PlayerInfor];
            }
            if (props.ContainsKey(PlayerKeyHashtable.PlayerVersionCode))
            {
                playerOnline.VersionCode= (int)props[PlayerKeyHashtable.PlayerVersionCode];
            }

        }
    }

    /// <summary>
    /// Lists the local player first, then one line per cached other player.
    /// </summary>
    public new static string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(PlayerProperties_Me.ToString());
        foreach (OnlinePlayerProperties other in PlayerProperties_Others)
        {
            builder.AppendLine(other.ToString());
        }
        return builder.ToString();
    }
    #endregion



    #region KeyHashTable

    public class GSPvPEventCode
    {
        public const int STARTGAME = 100;
        public const int TIME = 101; public const int REPLAY = 110;
        public const int MOVE = 90;
        public const int SHOOT = 91;
        public const int HP = 92;
        public const int GUNPOS = 93;
    }
    public const string PVP_SCENENAME_PLAY = "PvP_Map1";
    public const string PVP_SCENENAME_LOBBY = "LobbyGame";
    /// <summary>
    /// Short keys for room custom properties; keep them matching on all clients.
    /// </summary>
    public class RoomPropertiesKey
    {
        public const string GameMode = "C0";
        public const string UserTrophy = "C1";
        public const string GameHost = "C2";
        public const string IsOpen = "C3";

    }
    /// <summary>
    /// Keys shared by SetPlayerProperties and UpdatePlayerPropertiesOnChange; changing one breaks
    /// the link between writer and reader.
    /// </summary>
    public class PlayerKeyHashtable
    {
        public const string PlayerStatus = "PlayerStatus";
        public const string PlayerInfor = "PlayerInfor";
        public const string PlayerVersionCode = "PlayerVersionCode";
    }
    public enum RoomOpenStatus
    {
        OPEN, CLOSE
    }
    #endregion

    #region AccessRoom

    public static string Login_Password = "test";

    #endregion
}
[System.Serializable]
public class OnlinePlayerProperties
{
    public PlayerOnlineStatus status;
    public PlayerOnlineInfor infor;
    public int VersionCode;

    /// <summary>
    /// Starts at TryToConnect with a new infor, so the OnlineID can be set right after creating the
    /// entry.
    /// </summary>
    public OnlinePlayerProperties()
    {
        status = PlayerOnlineStatus.TryToConnect;
        infor = new PlayerOnlineInfor();
    }
    public override string ToString()
    {
        return infor.OnlineID+"_" + infor.PlayerName;
    }
}
[System.Serializable]
public class PlayerOnlineInfor
{
    public bool isBot = false;
    public string PlayerName;
    public string DisplayName;
    /// <summary>
    /// Unlike OnlineID, this is not copied by Resync.
    /// </summary>
    public int OnlineViewID;        //PhotonView.viewID
    public int OnlineID;    // player online
    public int SelectCharacter;   //SOLDIER
    public int LevelCharacter;
    public int GradeCharacter;
    public int UserTrophy;
    public int TeamCode =-1;
    public int UserLevel;
    public int TeamIndex;
    public int Owner_TeamCode=-1;
    public int Owner_ID=-1;

    public int idSkin;
    public int idWeapon;
    public int levelWeapon;
    public int[] idSkills;
    public int[] levelSkills;
    public int[] idPassives;
    public int[] levelPassives;

    /// <summary>
    /// Adds each passive's level plus its rarity bonus. idPassives must be at least as long as
    /// levelPassives, and both arrays must be set. For levels {3,1} with rarities EPIC and COMMON:
    /// 3+5 + 1+0 = 9.
    /// </summary>
    public int totalPassive
    {
        get
        {
            if (levelPassives.Count() <= 0) return 0;
            int p = 0;
            for (int i = 0; i < levelPassives.Count(); i++)
            {
                var pass = GameDB.Instance.passiveStatManager.GetPassiveById(idPassives[i]);
                p += levelPassives[i]+GetLevelBonus(pass.Rarity);
            }
            return p;
        }
    }
    public float totalSkill
    {
        get
        {
            if (levelSkills.Count() <= 0) return 0;
            float p = 0;
            for (int i = 0; i < levelSkills.Count(); i++)
            {
                var skill = GameDB.Instance.skillStatManager.GetSkillByID(idSkills[i]);
                p += (levelSkills[i] + GetLevelBonus(skill.Rarity));
            }
            return p;
        }
    }
    /// <summary>
    /// Average skill level over the skills owned. Zero skills gives 0 instead of dividing by zero.
    /// </summary>
    public float levelSkillAvg
    {
        get
        {
            if (levelSkills.Count() == 0) return 0;
            return totalSkill/levelSkills.Count();
        }
    }
    /// <summary>
    /// With the totalPassive example, 9 over 2 passives gives 4.5.
    /// </summary>
    public float levelPassivesAvg
    {
        get
        {
            if (levelPassives.Count() == 0) return 0;
            return ((float)totalPassive / (float)levelPassives.Count());
        }
    }

    /// <summary>
    /// Divides by a fixed 2 whatever the number of skills, so a player with fewer skills gets a
    /// lower value.
    /// </summary>
    public float levelSkillAvgAll
    {

        get
        {
            return totalSkill / 2;
        }
    }
    /// <summary>
    /// Divides by a fixed 4 whatever the number of passives; the totalPassive example gives 9 / 4 =
    /// 2.25.
    /// </summary>
    public float levelPassivesAvgAll
    {

        get
        {
            return ((float)totalPassive / (float)4);
        }
    }
    /// <summary>
    /// Extra levels for rarity: COMMON 0, RARE 2, EPIC 5, LEGENDARY 8; any other value gives 0.
    /// </summary>
    public int GetLevelBonus(RARITY rarity)
    {
        int newLevel = 0;
        switch (rarity)
        {
            case RARITY.COMMON:
                newLevel = 0;
                break;
            case RARITY.RARE:
                newLevel = 2;
                break;
            case RARITY.EPIC:
                newLevel = 5;
                break;
            case RARITY.LEGENDARY:
                newLevel = 8;
                break;
        }
        return newLevel;
    }
    public override string ToString()
    {
        return "Name" + PlayerName  +"_online ID "+ OnlineID+" select character "+ SelectCharacter+"_trophy: "+ UserTrophy;
    }

    /// <summary>
    /// Copies most fields from newInfor, but keeps isBot, PlayerName, OnlineViewID and
    /// GradeCharacter. The four arrays are assigned by reference, so both objects then share them.
    /// </summary>
    public void Resync(PlayerOnlineInfor newInfor)
    {
        this.UserTrophy = newInfor.UserTrophy;
        this.OnlineID = newInfor.OnlineID;
        this.SelectCharacter = newInfor.SelectCharacter;
        this.TeamIndex = newInfor.TeamIndex;
        this.TeamCode = newInfor.TeamCode;
        this.Owner_ID = newInfor.Owner_ID;
        this.Owner_TeamCode = newInfor.Owner_TeamCode;
        this.DisplayName = newInfor.DisplayName;
        this.idPassives = newInfor.idPassives;
        this.idSkills = newInfor.idSkills;
        this.idSkin = newInfor.idSkin;
        this.idWeapon = newInfor.idWeapon;
        this.LevelCharacter = newInfor.LevelCharacter;
        this.levelPassives = newInfor.levelPassives;
        this.levelSkills = newInfor.levelSkills;
        this.levelWeapon = newInfor.levelWeapon;
        this.UserLevel = newInfor.UserLevel;
    }
}
[System.Serializable]
public class PvPMatchData
{

}
