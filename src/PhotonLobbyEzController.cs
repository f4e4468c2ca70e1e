/*
 * Drives online matchmaking. A lazily found or created instance is prepared by Init, which sets
 * the PhotonView used for RPCs, registers the PlayerOnlineInfor serializer and resets both flags;
 * Init must run before matching. Action_Matching_Start searches a SQL lobby for an open room of
 * the current mode that this user does not host, optionally within a trophy window. A first failed
 * search retries once, and a second failure creates a room advertising the same properties.
 * Joining publishes the player's loadout as ready. Each property change then either starts the
 * match or broadcasts the can-start flag. _CanStartMatch and _isJoiningMatch are set on every
 * client through RPCs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using static GameUtils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotonLobbyEzController : Photon.PunBehaviour
{
    /// <summary>
    /// Assigned in Init. SetCanStartMatch and SetJoinMatch send their RPCs through it.
    /// </summary>
    public PhotonView photonView;
    
    /// <summary>
    /// Read through CanStartMatch. It is set locally or on every client by RPC_DOCanStartMatch.
    /// </summary>
    bool _CanStartMatch = false;//player đủ điều kiện play chưa
    bool _isJoiningMatch = false;//player được sync điều kiện play chưa   
    
    /// <summary>
    /// Each callback is invoked only when non-null, from the Photon event with the matching name,
    /// and receives no arguments.
    /// </summary>
    public GameActionCallBack CallBack_OnConnectedToMaster;
    public GameActionCallBack CallBack_OnJoinedRoom;
    public GameActionCallBack CallBack_OnPhotonRandomJoinFailed;
    public GameActionCallBack CallBack_OnPhotonSuccessMatching;

    /// <summary>
    /// 0 on the first search and 1 on the retry. OnPhotonRandomJoinFailed reads it to choose
    /// between retrying and creating a room.
    /// </summary>
    int searchIndex;
    /// <summary>
    /// Same name and lobby type as the lobby CreateNewRoom creates rooms in, so rooms made by one
    /// client can be found by another's search.
    /// </summary>
    TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
    private static PhotonLobbyEzController _instance;

    public bool isJoiningMatch { get { return _isJoiningMatch; } }
    public bool CanStartMatch { get { return _CanStartMatch; } }
    /// <summary>
    /// Returns the cached instance. Otherwise it looks for one in the scene, and only if none
    /// exists adds the component to a new GameObject. A newly created instance has no photonView
    /// until Init is called.
    /// </summary>
    public static PhotonLobbyEzController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<PhotonLobbyEzController>();
            }
            if (_instance == null)
            {
                var instanceObject = new GameObject();
                _instance = instanceObject.AddComponent<PhotonLobbyEzController>();
            }
            return _instance;
        }
    }
    #region PUBLIC_ACTION

    public void Init(PhotonView photonView)
    {
        this.photonView = photonView;
        // Uses the same type code as PhotonLobbyController, so both controllers serialize
        // PlayerOnlineInfor the same way.
        ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(PlayerOnlineInfor), (byte)'A', SerializePlayerInfor, DeserializePlayerInfor);
        PhotonNetwork.automaticallySyncScene = true;
        PhotonNetwork.BackgroundTimeout = DataManager.ServerTimeout;

        _CanStartMatch = false;
        _isJoiningMatch = false;
    }

    public void Action_ConnectPT()
    {
        //=> HOme- SelectMode
        PhotonNetwork.ConnectUsingSettings("Photon" + Syvofen.Config.PhotonVersion);
    }

    /// <summary>
    /// Clears the shared player data and both flags. A search starts only when not already in a
    /// room; if a room is held, nothing else happens.
    /// </summary>
    public void Action_Matching_Start()
    {
        Debug.LogError("Start mathchingh " + PvPGameConfig.PlayerProperties_Others.Count);
        PvPGameConfig.ResetAllData();
        _CanStartMatch = false;
        _isJoiningMatch = false;
        if (PhotonNetwork.room == null)
        {
            SearchRoom(0, (int)DataManager.gameGlobaleSetting.Matching_TrophieRange, DataManager.gameGlobaleSetting.Matching_UseTrophieFilter);
        }
    }

    /// <summary>
    /// The room is closed first so it drops out of other players' filtered searches, and only then
    /// does the client leave and disconnect.
    /// </summary>
    public void Action_Matching_Cancel()
    {
        DisableRoom();
        _CanStartMatch = false;
        _isJoiningMatch = false;
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside '...' in a lobby filter. Example: a'b
    /// becomes a''b. Null stays null.
    /// </summary>
    private static string SqlQuote(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// The base filter requires the current mode, a host other than this user (so the player never
    /// lands in its own room) and the OPEN status. With useFilter, it also bounds UserTrophy.
    /// Example: trophy 500 and step 100 give UserTrophy &lt;= 600 AND UserTrophy &gt;= 400.
    /// </summary>
    private void SearchRoom(int searchIndex, int searchStep, bool useFilter = true)
    {
        Debug.Log("Search room,step = " + searchStep + "_" + PhotonNetwork.time + "_LoginName = " + DataManager.UserPlayfabID + ",Room mode =" + PvPGameConfig.PvP_current_gameMode.GameModeName);
        string sqlLobbyFilter = string.Format("{0} = '{1}' AND {2} <> '{3}' AND {4} = '{5}'",
        PvPGameConfig.RoomPropertiesKey.GameMode, SqlQuote(PvPGameConfig.PvP_current_gameMode.GameModeName),
        PvPGameConfig.RoomPropertiesKey.GameHost, SqlQuote(DataManager.UserPlayfabID),
        PvPGameConfig.RoomPropertiesKey.IsOpen, PvPGameConfig.RoomOpenStatus.OPEN.ToString());
        // Stored before the join request so the failure callback can tell which attempt failed.
        this.searchIndex = searchIndex;
        if (useFilter)
        {
            Debug.LogError("C1__" + (DataManager.GetUserTrophy() + searchStep) + "_" + (DataManager.GetUserTrophy() - searchStep));
            sqlLobbyFilter = string.Format("{0} = '{1}' AND {2} <> '{3}' AND {4} <= {5} AND {4} >= {6} AND {7} = '{8}'",
                                               PvPGameConfig.RoomPropertiesKey.GameMode, SqlQuote(PvPGameConfig.PvP_current_gameMode.GameModeName),
                                               PvPGameConfig.RoomPropertiesKey.GameHost, SqlQuote(DataManager.UserPlayfabID),
                                               PvPGameConfig.RoomPropertiesKey.UserTrophy, DataManager.GetUserTrophy() + searchStep,
                                               DataManager.GetUserTrophy() - searchStep,
                                               PvPGameConfig.RoomPropertiesKey.IsOpen, PvPGameConfig.RoomOpenStatus.OPEN.ToString());
        }
        // Joins only rooms whose max player count matches the mode. FillRoom makes Photon fill the
        // oldest matching rooms first.
        PhotonNetwork.JoinRandomRoom(null, (byte)PvPGameConfig.PvP_current_gameMode.MaxPlayer, MatchmakingMode.FillRoom, sqlLobby, sqlLobbyFilter);


    }

    /// <summary>
    /// Listing these keys in CustomRoomPropertiesForLobby exposes them to lobby SQL filters. Their
    /// values are the same mode, trophy, host id and OPEN status that SearchRoom queries for. The
    /// null name lets the server assign one.
    /// </summary>
    private void CreateNewRoom()
    {
        RoomOptions op = new RoomOptions { CustomRoomPropertiesForLobby = new string[] { PvPGameConfig.RoomPropertiesKey.GameMode,
            PvPGameConfig.RoomPropertiesKey.UserTrophy,PvPGameConfig.RoomPropertiesKey.GameHost,
            PvPGameConfig.RoomPropertiesKey.IsOpen } };

        op.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { PvPGameConfig.RoomPropertiesKey.GameMode, PvPGameConfig.PvP_current_gameMode.GameModeName }
        ,{PvPGameConfig.RoomPropertiesKey.UserTrophy,  DataManager.GetUserTrophy()}
        ,{PvPGameConfig.RoomPropertiesKey.GameHost,  DataManager.UserPlayfabID }
        ,{PvPGameConfig.RoomPropertiesKey.IsOpen,   PvPGameConfig.RoomOpenStatus.OPEN.ToString()}};

        Debug.LogError("cr Room C1 __  " + DataManager.GetUserTrophy() + "_mode =" + PvPGameConfig.PvP_current_gameMode.GameModeName + "_player ID= " + DataManager.UserPlayfabID);
        op.MaxPlayers = (byte)PvPGameConfig.PvP_current_gameMode.MaxPlayer;
        TypedLobby typedLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
        PhotonNetwork.CreateRoom(null, op, typedLobby);
    }

    #endregion

    #region ON_MONITORING ROOM

    object DeserializePlayerInfor(byte[] serializedCustomObject)
    {
        return MzU.ByteArrayToObject(serializedCustomObject) as PlayerOnlineInfor;
    }

    byte[] SerializePlayerInfor(object customObject)
    {
        return MzU.ObjectToByteArray(customObject as PlayerOnlineInfor);
    }


    /// <summary>
    /// Only logs. Start decisions wait for the new player's properties to arrive.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("<color=red>new player connected...</color>" + PhotonNetwork.room.playerCount);
    }

    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();
        Debug.Log("On Connected to master");
        if (CallBack_OnConnectedToMaster != null)
        {
            CallBack_OnConnectedToMaster();
        }
    }

    /// <summary>
    /// After the callback runs, SetupData publishes this player's properties, and that triggers the
    /// start checks in OnPhotonPlayerPropertiesChanged.
    /// </summary>
    public override void OnJoinedRoom()
    {
        if (PhotonNetwork.room != null)
        {
            Debug.Log("Join room " + "<color=red>" + PhotonNetwork.room.Name + "</color>" + "_" + PhotonNetwork.time);
            Debug.Log("My ID " + PhotonNetwork.player.ID + "_AND AND_my use ID=" + PhotonNetwork.player.userId);
        }
       
        base.OnJoinedRoom();
        if (CallBack_OnJoinedRoom != null)
        {
            CallBack_OnJoinedRoom();
        }
        SetupData();
    }

    /// <summary>
    /// Example: the first search (index 0) fails, so the search is repeated with index 1 and the
    /// same range and filter setting; if that fails too, a new room is created.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        base.OnPhotonRandomJoinFailed(codeAndMsg);
        if (CallBack_OnPhotonRandomJoinFailed!=null)
        {
            CallBack_OnPhotonRandomJoinFailed();
        }
        if (searchIndex == 0)
        {
            SearchRoom(1, (int)DataManager.gameGlobaleSetting.Matching_TrophieRange, DataManager.gameGlobaleSetting.Matching_UseTrophieFilter);
        }
        else
        {
            CreateNewRoom();
        }
    }

    /// <summary>
    /// Once fewer than 2 players remain, the departed player's data is cleared and every client is
    /// told the match cannot start.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        base.OnPhotonPlayerDisconnected(otherPlayer);
        if (PhotonNetwork.room!=null)
        {
            if (PhotonNetwork.room.playerCount < 2)
            {
                PvPGameConfig.ResetOtherData();
                SetCanStartMatch(false);
            }
        }
        
    }

    /// <summary>
    /// Skips every readiness check and starts at once.
    /// </summary>
    public void Editor_StartGame()
    {
        _CanStartMatch = false;
        StartMatch();
    }

    /// <summary>
    /// Merges the change into PvPGameConfig before deciding. When the mode does not allow players,
    /// the match starts as soon as this player is ready. Otherwise, in a room: solo mode marks the
    /// match startable locally. With 2 or more players, if this player is ready and others are
    /// known, any other player not yet ready clears the flag and stops the check. When all are
    /// ready, a full room starts the match and a partly full room broadcasts can-start. Example:
    /// with MaxPlayer 4 and 3 ready players, can-start becomes true; a fourth ready player starts
    /// the match.
    /// </summary>
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        base.OnPhotonPlayerPropertiesChanged(playerAndUpdatedProps);

        PvPGameConfig.UpdatePlayerPropertiesOnChange(playerAndUpdatedProps);
        if (!PvPGameConfig.PvP_current_gameMode.AllowPlayer)
        {
            if (PvPGameConfig.PlayerProperties_Me.status == PlayerOnlineStatus.ReadyToPlay)
            {
                _CanStartMatch = false;
                StartMatch();
            }         
            return;
        }
        if (PhotonNetwork.room != null )
        {
       
           
            if (!PvPGameConfig.PvP_current_gameMode.AllowPlayer)
            {
                if (PvPGameConfig.PlayerProperties_Me.status == PlayerOnlineStatus.ReadyToPlay)
                {
                    _CanStartMatch = false;
                    StartMatch();
                }           
                return;
            }

            if (PvPGameConfig.PvP_current_gameMode.GameMode == PvPManager.PvPGameMode.PLAY_SOLO)
            { //SOLO
                _CanStartMatch = true;
            }

            if (PhotonNetwork.room.playerCount >= 2)
            {
                if (PvPGameConfig.PlayerProperties_Me.status == PlayerOnlineStatus.ReadyToPlay
                && PvPGameConfig.PlayerProperties_Others != null && PvPGameConfig.PlayerProperties_Others.Count > 0)
                {
                    foreach (OnlinePlayerProperties property in PvPGameConfig.PlayerProperties_Others)
                    {
                        Debug.Log("<color=yellow>++++Other Player Name =</color>" + property.infor.PlayerName + ",status=" + property.status);

                        if (property.status != PlayerOnlineStatus.ReadyToPlay)//đoạn này chỉ đúng với mode 2vs2
                        {
                            _CanStartMatch = false;
                            return;
                        }
                    }

                    if (PhotonNetwork.room.playerCount == PvPGameConfig.PvP_current_gameMode.MaxPlayer)
                    {
                        _CanStartMatch = false;
                        StartMatch();
                    }
                    else
                    {
                        SetCanStartMatch(true);
                    }
                }
            }
            else
            {
                // With fewer than 2 players, every client is told the match can start. This branch
                // is reached even when this player is not ready.
                SetCanStartMatch(true);
            }
        }
    }
    #endregion


    #region On Error

    /// <summary>
    /// Both the Ok action and the second action disconnect and load "LobbyGame".
    /// </summary>
    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);
        ConfirmBox.Init(false).AddMessageYes("Can't connect server.Check your internet connection",
       (o) =>
       {
           PhotonNetwork.Disconnect();
           GameContext.LoadLevelAsyn("LobbyGame", true, true);
       }, null, "Ok", (o) => {
           PhotonNetwork.Disconnect();
           GameContext.LoadLevelAsyn("LobbyGame", true, true);
       }, null, "ERROR");
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        base.OnFailedToConnectToPhoton(cause);
        ConfirmBox.Init(false).AddMessageYes("Can't connect server.Check your internet connection",
       (o) =>
       {
           PhotonNetwork.Disconnect();
           GameContext.LoadLevelAsyn("LobbyGame", true, true);
       }, null, "Ok", (o) => {
           PhotonNetwork.Disconnect();
           GameContext.LoadLevelAsyn("LobbyGame", true, true);
       }, null, "ERROR");
    }
    #endregion

    #region Room
    /// <summary>
    /// Does nothing when not in a room. Setting the IsOpen property to CLOSE makes the room fail
    /// the IsOpen = OPEN lobby filter, and the built-in IsOpen and IsVisible flags stop joins and
    /// listing.
    /// </summary>
    public void DisableRoom()
    {
        if (PhotonNetwork.room == null)
        {
            return;
        }
        Debug.LogError("Kill room " + "<color=red>" + PhotonNetwork.room.Name + "</color>" + "_" + PhotonNetwork.time);

        ExitGames.Client.Photon.Hashtable customProps = new ExitGames.Client.Photon.Hashtable() { { PvPGameConfig.RoomPropertiesKey.IsOpen, PvPGameConfig.RoomOpenStatus.CLOSE.ToString() } };
        PhotonNetwork.room.SetCustomProperties(customProps);        
        PhotonNetwork.room.IsOpen = false;
        PhotonNetwork.room.IsVisible = false;
    }

    #endregion

    /// <summary>
    /// Builds a fresh OnlinePlayerProperties from DataManager, replacing the previous one: name,
    /// actor ID, hero id, level and grade, trophy, skin, skills, passives and weapon. It then marks
    /// the player ReadyToPlay and publishes it as this player's properties. cdata.weapon must not
    /// be null.
    /// </summary>
    public void SetupData()
    {
        PvPGameConfig.PlayerProperties_Me = new OnlinePlayerProperties();
        PvPGameConfig.PlayerProperties_Me.infor.PlayerName = DataManager.PlayerName;

        PvPGameConfig.PlayerProperties_Me.infor.DisplayName = DataManager.PlayerName;
        PvPGameConfig.PlayerProperties_Me.infor.OnlineID = PhotonNetwork.player.ID;

        int id = DataManager.GetHeroSelected();
        PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter = id;
        PvPGameConfig.PlayerProperties_Me.infor.LevelCharacter = DataManager.GetHeroLevel(id);
        PvPGameConfig.PlayerProperties_Me.infor.GradeCharacter = DataManager.GetHeroGrade(id);
        PvPGameConfig.PlayerProperties_Me.infor.UserTrophy = DataManager.GetUserTrophy();

        ///Có thể select vũ khí/item
        CharacterData cdata = DataManager.GetCurrentCharacterData();
        PvPGameConfig.PlayerProperties_Me.infor.idSkin = cdata.heroSkin;

        //this user skill
        List<int> _allSkillUser = new List<int>();
        List<int> _allSkillLevelUser = new List<int>();

        // Null skill slots are skipped, so ids and levels stay parallel. Example: slots [A, null,
        // C] give ids [A.ID, C.ID] and two matching levels.
        for (int i = 0; i < cdata.skills.Length; i++)
        {
            if (cdata.skills[i] != null)
            {
                _allSkillUser.Add(cdata.skills[i].ID);
                _allSkillLevelUser.Add(DataManager.GetSkillLevel(cdata.skills[i].ID));
            }
        }

        PvPGameConfig.PlayerProperties_Me.infor.idSkills = _allSkillUser.ToArray();
        PvPGameConfig.PlayerProperties_Me.infor.levelSkills = _allSkillLevelUser.ToArray();
        PvPGameConfig.PlayerProperties_Me.infor.UserLevel = DataManager.GetUserLevel();

        //this user passive
        List<int> _allPassiveUser = new List<int>();
        List<int> _allPassiveLevelUser = new List<int>();

        for (int i = 0; i < cdata.passives.Length; i++)
        {
            if (cdata.passives[i] != null)
            {
                _allPassiveUser.Add(cdata.passives[i].ID);
                _allPassiveLevelUser.Add(DataManager.GetPassiveLevel(cdata.passives[i].ID));
            }
        }

        PvPGameConfig.PlayerProperties_Me.infor.idPassives = _allPassiveUser.ToArray();
        PvPGameConfig.PlayerProperties_Me.infor.levelPassives = _allPassiveLevelUser.ToArray();

        PvPGameConfig.PlayerProperties_Me.infor.idWeapon = cdata.weapon.ID;
        PvPGameConfig.PlayerProperties_Me.infor.levelWeapon = DataManager.GetWeaponLevel(cdata.weapon.ID);

        PvPGameConfig.PlayerProperties_Me.status = PlayerOnlineStatus.ReadyToPlay;
        PvPGameConfig.SetPlayerProperties(PhotonNetwork.player, PvPGameConfig.PlayerProperties_Me);
    }

    public void StartMatch()
    {
        Debug.Log("Start match");
        StartCoroutine(DoStartMatch());

    }

    /// <summary>
    /// Shows the waiting screen, fires the success callback, then waits 1.5 s. While connected,
    /// only the master client closes the room, loads the map for everyone through
    /// automaticallySyncScene and broadcasts the join flag; other clients do nothing here. When not
    /// connected, the player data is rebuilt and the map is loaded locally.
    /// </summary>
    private IEnumerator DoStartMatch()
    {
        GameContext.Waiting.ShowWaiting(string.Empty);
        if (CallBack_OnPhotonSuccessMatching!=null)
        {
            CallBack_OnPhotonSuccessMatching();
        }
      
        yield return Yielders.Get(1.5f);
        if (PhotonNetwork.connected)
        {
            if (PhotonNetwork.isMasterClient)
            {//Start game trên master => check kết quả trên local=>ngay sau match to room property game start
              
                DisableRoom();
                PhotonNetwork.LoadLevel("PvP_Map1");
                SetJoinMatch(true);
            }
            
        }
        else
        {
            Instance.SetupData();
            SetJoinMatch(true);
            SceneManager.LoadScene("PvP_Map1");
        }       
    }

    private void SetCanStartMatch(bool active)
    {
        // PhotonTargets.All includes the sender, so the local flag is set through the same RPC.
        // SendOutgoingCommands flushes the call immediately instead of waiting for the next send.
        photonView.RPC("RPC_DOCanStartMatch", PhotonTargets.All, active);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }
    private void SetJoinMatch(bool active)
    {
        photonView.RPC("RPC_DOJoinMatch", PhotonTargets.All, active);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }
    /// <summary>
    /// The RPC is found by name, so the string in SetJoinMatch must match this method name exactly.
    /// </summary>
    [PunRPC]
    private void RPC_DOJoinMatch(bool active)
    {
        _isJoiningMatch = active;
    }
    /// <summary>
    /// Called by name from SetCanStartMatch and sets _CanStartMatch on every client.
    /// </summary>
    [PunRPC]
    private void RPC_DOCanStartMatch(bool active)
    {
        _CanStartMatch = active;
    }
}
