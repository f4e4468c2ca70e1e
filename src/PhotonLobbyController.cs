/*
 * Lobby screen controller. Awake registers a custom serializer for PlayerOnlineInfor, loads a
 * game-mode rule and restores the last character choice. Start wires the buttons. Pressing login
 * connects to Photon, and OnConnectedToMaster then reveals the matchmaking button. Matchmaking
 * switches panels and searches for a room; a failed random join falls back to creating one. On
 * joining, the player publishes its own properties as ReadyToPlay. Every property change re-checks
 * the room: once two players are present and all are ready, the master client loads the game
 * scene. DoShowPing separately pings the regions and fills the region dropdown. All player and
 * mode state lives in the static PvPGameConfig.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotonLobbyController : Photon.PunBehaviour {
    /// <summary>
    /// Indexed by the selected character id, so its length also sets the selectable range.
    /// </summary>
    public Color[] colors;

    public Image CharPreview;
    public GameObject Panel_SelectHero;
    public GameObject Panel_Finding;

    public InputField inputField_playerName;
    public Dropdown ui_dropdown_selectregion;
    public Text connectionStatus;
    public Text text_playMode;
    public Button loginBttn;
    public Button matchmakingBttn;
    public Button startGameBttn;
    public Button cancelmakingBtn;

    int searchStep;
    TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);

    protected virtual void Awake()
    {
        // Registers PlayerOnlineInfor under type code 'A' so it can travel inside player
        // properties. This must happen before any such property is sent or received.
        ExitGames.Client.Photon.PhotonPeer.RegisterType(typeof(PlayerOnlineInfor), (byte)'A', SerializePlayerInfor, DeserializePlayerInfor);
        // With this on, the master client's PhotonNetwork.LoadLevel call also moves every other
        // client in the room to that scene.
        PhotonNetwork.automaticallySyncScene = true;

        // Copies rule index 1 into the current mode, whose name is then shown and whose
        // RequireInternet flag other code reads.
        PvPGameConfig.PvP_current_gameMode.Clone(GameDB.Instance.gameModeRuleManager.gameModeRules[1]);
        text_playMode.text = PvPGameConfig.PvP_current_gameMode.GameModeName;
        // The stored last selection must be a valid index into colors, because SelectCharacter
        // indexes that array directly.
        SelectCharacter(PvPGameConfig.PvP_Last_PlayerSelect);

        Panel_SelectHero.SetActive(true);
        Panel_Finding.SetActive(false);

        connectionStatus.text = "No Connection...";
    }

    // Use this for initialization
    protected virtual void Start()
    {
        // Both buttons stay hidden until OnConnectedToMaster shows the matchmaking one.
        matchmakingBttn.gameObject.SetActive(false);
        startGameBttn.gameObject.SetActive(false);

        loginBttn.onClick.AddListener(() =>
        {
            OnLoginClickEvent();            
        });

        matchmakingBttn.onClick.AddListener(() =>
        {
            connectionStatus.text = "Searching For Players...";
            Panel_SelectHero.SetActive(false);
            Panel_Finding.SetActive(true);

            OnMatchingClickEvent();
        });

        // Returns to hero selection and drops the connection, so the player has to log in again.
        cancelmakingBtn.onClick.AddListener(() =>
        {
            Panel_SelectHero.SetActive(true);
            Panel_Finding.SetActive(false);

            OnCancelMatchingClickEvent();
        });

        startGameBttn.onClick.AddListener(() =>
        {
            // Hidden before the call so the button cannot trigger a second start.
            startGameBttn.gameObject.SetActive(false);
            OnStartGameClickEvent();
        });
    }

    #region Event_Function

    /// <summary>
    /// The id must be a valid index into colors. ButtonSelectCharacterPressEvent clamps it, and
    /// Awake passes the stored value as is.
    /// </summary>
    void SelectCharacter(int id)
    {
        PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter = id;
        CharPreview.color = colors[id];
    }

    public void PlayOffine()
    {
        SceneManager.LoadScene("PvP_Play");
    }

    /// <summary>
    /// Steps the selection and clamps it into the colors range. Example: with 4 colors, pressing +1
    /// at 3 gives 4, clamped back to 3; pressing −1 at 0 gives −1, clamped to 0.
    /// </summary>
    public void ButtonSelectCharacterPressEvent(int pressValue)
    {
        PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter += pressValue;
        PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter = Mathf.Clamp(PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter, 0, colors.Length - 1); ;
        SelectCharacter(PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter);        
    }

    /// <summary>
    /// chọn mode hiện tại
    /// </summary>
    public void ButtonSelectModeEvent()
    {        
    }

    //=========ONLINE EVENT
    
    public void OnLoginClickEvent()
    {        
        // The version string includes the scene build index, and Photon only matches clients that
        // use the same version string.
        PhotonNetwork.ConnectUsingSettings("Photon" + SceneManagerHelper.ActiveSceneBuildIndex);
        loginBttn.gameObject.SetActive(false);
    }

    public void OnMatchingClickEvent()
    {        
        matchmakingBttn.gameObject.SetActive(false);
        // The name is copied in before the search so it is already set when the player joins a
        // room.
        PvPGameConfig.PlayerProperties_Me.infor.PlayerName = DataManager.PlayerName;
        PvPGameConfig.PlayerProperties_Me.infor.DisplayName = DataManager.PlayerName;

        SearchRoom(0);        
    }

    public void OnCancelMatchingClickEvent()
    {
        // Leaves matchmaking by disconnecting entirely. The login button reappears so the player
        // can reconnect.
        PhotonNetwork.Disconnect();
        loginBttn.gameObject.SetActive(true);
        connectionStatus.text = "No Connection...";
    }

    public void OnStartGameClickEvent()
    {

    }

    private void SearchRoom(int searchStep, bool useFilter = true)
    {                
    }

    private void CreateNewRoom()
    {        
    }

    void ShowPing()
    {
        Debug.Log("show ping");
        StartCoroutine(DoShowPing(false));
    }

    /// <summary>
    /// Connects to the name server and requests the region list. If no regions are available, the
    /// coroutine stops. Otherwise it pings each region and polls every 0.1 s until the ping manager
    /// is done. It then stores the best region code, connects to that region only when
    /// connectToBest is true, and lists every region as "code_ping" in the dropdown. Example: code
    /// X with ping 40 becomes "X_40".
    /// </summary>
    IEnumerator DoShowPing(bool connectToBest)
    {        
        PhotonNetwork.networkingPeer.ConnectToNameServer();
        PhotonNetwork.networkingPeer.GetRegions();        

        if (PhotonNetwork.networkingPeer.AvailableRegions == null || PhotonNetwork.networkingPeer.AvailableRegions.Count == 0)
        {
            Debug.Log("PhotonNetwork.networkingPeer.AvailableRegions == null");
            yield break;
        }

        PhotonPingManager pingManager = new PhotonPingManager();

        foreach (Region reg in PhotonNetwork.networkingPeer.AvailableRegions)
        {
            // The ping coroutines run on PhotonHandler's object rather than on this one.
            PhotonHandler.SP.StartCoroutine(pingManager.PingSocket(reg));
        }

        while (!pingManager.Done)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // obtain the region with the best ping
        Region best = pingManager.BestRegion;
        PhotonHandler.BestRegionCodeInPreferences = best.Code;

        Debug.Log(string.Format("Found best region: '{0}' ping: {1}. Calling ConnectToRegionMaster() is: {2}", best.Code, best.Ping, connectToBest));

        if (connectToBest)
        {
            PhotonNetwork.networkingPeer.ConnectToRegionMaster(best.Code);
        }        

        // Existing options are cleared, so the dropdown holds only the latest ping results.
        ui_dropdown_selectregion.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        
        if (PhotonNetwork.networkingPeer.AvailableRegions == null)
        {
            Debug.Log("nooooo");
            yield break;
        }
        foreach (Region reg in PhotonNetwork.networkingPeer.AvailableRegions)
        {
            Debug.Log(reg.Code + "_Ping_" + reg.Ping);

            options.Add(new Dropdown.OptionData(reg.Code+"_" + reg.Ping));
        }

        ui_dropdown_selectregion.AddOptions(options);
    }

    /// <summary>
    /// Half of the pair registered in Awake. Through `as`, bytes that do not yield a
    /// PlayerOnlineInfor come back as null.
    /// </summary>
    object DeserializePlayerInfor(byte[] serializedCustomObject)
    {        
        return MzU.ByteArrayToObject(serializedCustomObject) as PlayerOnlineInfor;        
    }

    /// <summary>
    /// Any object that is not a PlayerOnlineInfor is passed to MzU as null.
    /// </summary>
    byte[] SerializePlayerInfor(object customObject)
    {        
        return MzU.ObjectToByteArray(customObject as PlayerOnlineInfor);        
    }
    #endregion

    #region ON_MONITORING ROOM

    /// <summary>
    /// Moves the UI to the connected state: login is hidden and matchmaking is offered. It also
    /// logs each available region.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();

        connectionStatus.text = "Connected";
        loginBttn.gameObject.SetActive(false);
        matchmakingBttn.gameObject.SetActive(true);
        Debug.Log("ƯTF");
        foreach (Region reg in PhotonNetwork.networkingPeer.AvailableRegions)
        {
            Debug.Log("BestRegion checks region: " + reg);
        }
    }

    /// <summary>
    /// When no room fits the search, the controller falls back to creating its own room.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Debug.Log("OnPhotonRandomJoinFailed");
        base.OnPhotonRandomJoinFailed(codeAndMsg);
        CreateNewRoom();
    }

    /// <summary>
    /// Publishes this player's name, actor ID and ReadyToPlay status. SetPlayerProperties
    /// propagates them, which raises OnPhotonPlayerPropertiesChanged on the clients.
    /// </summary>
    public override void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom " + PhotonNetwork.room.PlayerCount);
        connectionStatus.text = "Waiting For Players...";

        base.OnJoinedRoom();

        PvPGameConfig.PlayerProperties_Me.infor.PlayerName = DataManager.PlayerName;
        PvPGameConfig.PlayerProperties_Me.infor.OnlineID = PhotonNetwork.player.ID;
        PvPGameConfig.PlayerProperties_Me.infor.DisplayName = DataManager.PlayerName;
        PvPGameConfig.PlayerProperties_Me.status = PlayerOnlineStatus.ReadyToPlay;
        PvPGameConfig.SetPlayerProperties(PhotonNetwork.player, PvPGameConfig.PlayerProperties_Me);
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("===============>OnPhotonPlayerConnected");
        base.OnPhotonPlayerConnected(newPlayer);
    }

    /// <summary>
    /// First merges the change into PvPGameConfig, then checks the start condition. The room must
    /// hold exactly 2 players, this player must be ready, and at least one other player must be
    /// known. Any other player who is not ready ends the check early. Only the master client loads
    /// "MainGame", and automaticallySyncScene brings the others along. Example: 2 players with the
    /// other still not ready means nothing loads until that player's next property change.
    /// </summary>
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        base.OnPhotonPlayerPropertiesChanged(playerAndUpdatedProps);

        PvPGameConfig.UpdatePlayerPropertiesOnChange(playerAndUpdatedProps);

        if (PhotonNetwork.room.PlayerCount == 2 && PvPGameConfig.PlayerProperties_Me.status == PlayerOnlineStatus.ReadyToPlay
            && PvPGameConfig.PlayerProperties_Others != null && PvPGameConfig.PlayerProperties_Others.Count > 0)
        {
            foreach (OnlinePlayerProperties property in PvPGameConfig.PlayerProperties_Others)
            {
                Debug.Log("<color=yellow>++++Other Player Name =</color>" + property.infor.PlayerName);

                if (property.status != PlayerOnlineStatus.ReadyToPlay)
                {                    
                    return;                    
                }
            }

            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.LoadLevel("MainGame");
            }

        }
    }
    #endregion
}
