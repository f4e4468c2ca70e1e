/*
 * Runs the networked flow of a PvP match on top of Photon. A polling coroutine waits until every
 * expected player is in the room, then publishes the local player as ready. Each later
 * player-property update pushes a shared status through Ready, Init and Start, once all players
 * report the needed status. Other methods wrap RPCs that reach every instance of this component,
 * and most of them flush the send queue at once. A dictionary keyed by player ID keeps at most one
 * delayed emotion pending per player.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System.Linq;
using System.Collections.Generic;

public class PhotonPvPManager : Photon.PunBehaviour
{

    /// <summary>
    /// Set in Awake to the newest instance, so static callers such as SendEmotionNow reach
    /// whichever manager woke last.
    /// </summary>
    public static PhotonPvPManager Instance;
    public PhotonView photonView;
    private Room photonRoom;
    /// <summary>
    /// Match phase: Ready, then Init, then Start as players report progress; EndGame sets End. Only
    /// Ready and Init lead anywhere in OnPhotonPlayerPropertiesChanged.
    /// </summary>
    private GameStatus gameStatus;

    /// <summary>
    /// Pending delayed-emotion coroutine for each player ID, kept so a newer request can stop the
    /// older one.
    /// </summary>
    Dictionary<int, IEnumerator> IEDoSendEmotion = new Dictionary<int, IEnumerator>();

    private void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(WaitForFullPlayer());
    }

    /// <summary>
    /// Checks once per second. The room is full when its player list holds every known other player
    /// plus the local one. For example, 3 entries against 2 others ends the loop.
    /// </summary>
    IEnumerator WaitForFullPlayer()
    {
        while (true)
        {
            if (PhotonNetwork.playerList.Length == PvPGameConfig.PlayerProperties_Others.Count + 1)
            {

                Debug.LogError("GAME READY!!!!!!!!!!");
                gameStatus = GameStatus.Ready;
                // Publishing ReadyToStartLevel through custom properties fires
                // OnPhotonPlayerPropertiesChanged on every client, and that callback moves the
                // match forward from Ready.
                PvPGameConfig.PlayerProperties_Me.status = PlayerOnlineStatus.ReadyToStartLevel;
                PvPGameConfig.SetPlayerProperties(PhotonNetwork.player, PvPGameConfig.PlayerProperties_Me);
                photonRoom = PhotonNetwork.room;
                break;
            }
            Debug.LogError("PhotonNetwork.playerList=" + PhotonNetwork.playerList.Length + "PvPGameConfig.PlayerProperties_Others___" + PvPGameConfig.PlayerProperties_Others.Count);
            yield return Yielders.Get(1f);
        }
       
    }

    /// <summary>
    /// During a running match this freezes time, blocks the lobby button and shows a box whose two
    /// buttons both disconnect and load the lobby scene. Whatever the phase, it then hands the
    /// local player's network view to a remote player still in the list.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        Debug.LogError("On Disconnected fr Photon " + gameStatus);
        if (gameStatus==GameStatus.Start)
        {
            Singleton<GUIManager>.Instance.Permission_CanBackToLobby = false;
            Time.timeScale = 0f;
            ConfirmBox.Init(false).AddMessageYes("Can't connect server." + "Check your internet connection", (object o) =>
            {
                PhotonNetwork.Disconnect();
                GameContext.LoadLevelAsyn(PvPGameConfig.PVP_SCENENAME_LOBBY);
            }, null,"Ok", (object o) =>
            {
                PhotonNetwork.Disconnect();
                GameContext.LoadLevelAsyn(PvPGameConfig.PVP_SCENENAME_LOBBY);
            }, null, "ERROR");
        }
        base.OnDisconnectedFromPhoton();
        PhotonPlayer newOwner = null;
        Debug.Log(PhotonNetwork.playerList.Length);
        // Each non-local player overwrites the last one, so the last remote entry in the list
        // becomes the new owner.
        foreach (var item in PhotonNetwork.playerList)
        {
            if (item.IsLocal==false)
            {
                newOwner = item;
            }
        }
        Debug.Log("yo");
        if (newOwner!=null)
        {
            PvPManager.MyPlayer.OnlineController.photonView.TransferOwnership(newOwner);
            Debug.Log("new Guy" + newOwner.name);
        }
    }


    /// <summary>
    /// The cache is updated only when the payload is not null, but the phase check below runs on
    /// every call, so it always reads the latest cached statuses.
    /// </summary>
    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        if (playerAndUpdatedProps != null)
        {
            base.OnPhotonPlayerPropertiesChanged(playerAndUpdatedProps);
            Debug.Log("OnPhotonPlayerPropertiesChanged");
            PvPGameConfig.UpdatePlayerPropertiesOnChange(playerAndUpdatedProps);
            
        }

        switch (gameStatus)
        {
            case GameStatus.Ready:
                // Moves to Init only once the local player and every other player report
                // ReadyToStartLevel.
                if (CheckStartGame())
                {
                    gameStatus = GameStatus.Init;
                    PvPManager.Instance.InitGame();
                }
                break;
            case GameStatus.Init:
                // Moves to Start once all players report PlayGame; StartGame then sends the actual
                // start time.
                if (CheckPlayGame())
                {
                    gameStatus = GameStatus.Start;
                    StartGame();
                }
                break;
            case GameStatus.Start:
                break;
            case GameStatus.End:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns true only if the local status and each other player's status equal
    /// ReadyToStartLevel. With no other players, the local status alone decides.
    /// </summary>
    private bool CheckStartGame()
    {
        if (PvPGameConfig.PlayerProperties_Me.status == PlayerOnlineStatus.ReadyToStartLevel)
        {
            foreach (OnlinePlayerProperties player in PvPGameConfig.PlayerProperties_Others)
            {
                if (player.status != PlayerOnlineStatus.ReadyToStartLevel) return false;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Same test as CheckStartGame, but for PlayGame.
    /// </summary>
    private bool CheckPlayGame()
    {
        if (PvPGameConfig.PlayerProperties_Me.status == PlayerOnlineStatus.PlayGame)
        {
            foreach (OnlinePlayerProperties player in PvPGameConfig.PlayerProperties_Others)
            {
                if (player.status != PlayerOnlineStatus.PlayGame) return false;
            }
            return true;
        }
        return false;
    }

    public void SpawnBot(int receiverID, PlayerOnlineInfor[] infors, PlayerOnlineInfor[] receiverInfor)
    {
        // Goes to all clients, but DoSpawnBot acts only on the client whose player ID equals
        // receiverID.
        photonView.RPC("DoSpawnBot", PhotonTargets.All, receiverID, infors, receiverInfor);
        // Sends the queued RPC right away instead of waiting for the next regular send.
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }
    public void EndGame()
    {
        gameStatus = GameStatus.End;
    }
    public void SpawnOtherPlayer(int playerID, bool isBot, PlayerOnlineInfor infor)
    {
        if (PhotonNetwork.connected)
        {
            photonView.RPC("DoSpawnOtherPlayer", PhotonTargets.Others, playerID, isBot, infor);
            PhotonNetwork.networkingPeer.SendOutgoingCommands();
        }
    }
    /// <summary>
    /// Only the master client broadcasts the start, so players get one start time set 5 seconds
    /// ahead on the shared network clock. Offline, it starts locally 5 seconds past server time,
    /// and only when the mode allows no player.
    /// </summary>
    public void StartGame()
    {
        if (PhotonNetwork.connected)
        {
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("DoStartGame", PhotonTargets.All, PhotonNetwork.time + 5);
                PhotonNetwork.networkingPeer.SendOutgoingCommands();
            }
        }
        else
        {
           if(PvPGameConfig.PvP_current_gameMode.AllowPlayer == false)
            {
                DoStartGame(DataManager.ServerTime + 5);
            }
        }
    }

    

    public void RespawnCharacter(int playerID, double time)
    {
        photonView.RPC("DoRespawnCharacter", PhotonTargets.Others, playerID, time);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }
    public void Notif_ShowText(NotifTextID textID, string[] strings)
    {
        string mess = string.Empty;
        mess = MzU.ConvertString_StringArray_Send(strings);
        // The send time is included so receivers can drop late notifications in DoNotifShow.
        photonView.RPC("DoNotifShow", PhotonTargets.All, (int)textID, mess, DataManager.ServerTime);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }
    public void SyncRuleID()
    {
        // The master allocates a fresh view ID and all clients, itself included, get the same
        // value.
        photonView.RPC("DoSyncRuleID", PhotonTargets.All, PhotonNetwork.AllocateViewID());
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }
    public void SendEmotion(int id, int playerID)
    {
        photonView.RPC("DoSendEmotion", PhotonTargets.All, id, playerID);
    }

    /// <summary>
    /// Weighted random pick. r is drawn from 0 to the weight total, inclusive, and the first index
    /// whose running sum reaches r wins. For weights {1,3}, the total is 4; r of 0 or 1 picks index
    /// 0, and r from 2 to 4 picks index 1. If all weights are zero, r is 0 and index 0 is chosen.
    /// </summary>
    void SendEmotionNow(int playerID, EmotionID[] emotionID, int[] emotionValue)
    {
        int totalP = 0;
        int emotionid = 0;
        for (int i = 0; i < emotionValue.Length; i++)
        {
            totalP += emotionValue[i];
        }
        int r = UnityEngine.Random.Range(0, totalP + 1);
        totalP = 0;
        for (int i = 0; i < emotionValue.Length; i++)
        {
            totalP += emotionValue[i];
            if (r <= totalP)
            {
                emotionid = i;
                break;
            }
        }

        Instance.SendEmotion((int)emotionID[emotionid], playerID);
    }

    /// <summary>
    /// A delay of exactly zero sends now. Otherwise any pending delayed emotion for the same player
    /// is stopped first, so only the newest request is sent.
    /// </summary>
    public void SendEmotion(int playerID, EmotionID[] emotionID, int[] emotionValue, float delayTime)
    {
        if (delayTime == 0)
        {
            SendEmotionNow(playerID, emotionID, emotionValue);
        }
        else
        {
            IEnumerator IEa = null;

            if(IEDoSendEmotion!=null && IEDoSendEmotion.TryGetValue(playerID, out IEa))
            {
                if(IEa != null)
                    StopCoroutine(IEa);
            }

            var ienum = DoSendEmotion(playerID, emotionID, emotionValue, delayTime);
            StartCoroutine(ienum);

            // Storing the new coroutine lets the next call for this player find and stop it.
            if (IEDoSendEmotion.TryGetValue(playerID, out IEa))
            {
                    IEDoSendEmotion[playerID] = ienum;
            }
            else
            {
                IEDoSendEmotion.Add(playerID, ienum);
            }

        }
    }
    IEnumerator DoSendEmotion(int playerID, EmotionID[] emotionID, int[] emotionValue, float delayTime)
    {
        yield return Yielders.Get(delayTime);
        SendEmotionNow(playerID, emotionID, emotionValue);
    }
    #region RPC

    [PunRPC]
    void DoStartGame(double startTime)
    {
        PvPManager.Instance.PublicStartGame(startTime);
    }
    [PunRPC]
    void DoSpawnBot(int receiverID, PlayerOnlineInfor[] ids, PlayerOnlineInfor[] receiverInfor)
    {
        Debug.LogError("<color=yellow> RRRReciver Spawn bot to </color>" + receiverID + "_my ID =" + PhotonNetwork.player.ID + "_ids length =" + ids.Length);
        // Sent to all clients, but only the one named by receiverID spawns the bots.
        if (PhotonNetwork.player.ID == receiverID)
        {
            PvPManager.Instance.SpawnBotAndUpdateInfor(ids, receiverInfor);
        }
    }

    [PunRPC]
    void DoRespawnCharacter(int playerID, double time)
    {
        Debug.LogError("Do reSpawn character");
        Debug.LogError("MY ID" + PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID);
        foreach (var item in PvPManager.OtherPlayer)
        {
            Debug.LogError("other ID " + item.OnlineController.playerData.PlayerInfor.OnlineID);
        }

        Debug.LogError("GET PLAYER " + playerID);
        // Nothing happens when no other character matches the ID.
        var character = PvPManager.Instance.GetOtherCharacterByID(playerID);
        if (character != null)
        {
            Debug.LogError("GET " + character.gameObject.name);
            PvPManager.Instance.RespawnCharacter(character, time);
        }

    }
    [PunRPC]
    void DoNotifShow(int messID, string mess, double time)
    {
        // Notifications that arrive 2 or more seconds after they were sent, measured in server
        // time, are dropped.
        if (DataManager.ServerTime - time < 2)
        {
            PvPManager.Instance.Notif_ShowMess((NotifTextID)messID, MzU.ConvertString_StringArray_Receiver(mess));
        }
    }
    [PunRPC]
    void DoSyncRuleID(int ID)
    {
        PvPManager.Instance.SyncRuleID(ID);
    }

    [PunRPC]
    void DoSpawnOtherPlayer(int playerID, bool isBot, PlayerOnlineInfor infor)
    {
        Debug.LogError("<color=yellow>AAAAAAAAAAAAAAAA RPC DoSpawnOtherPlayer </color>" + playerID + "______" + infor.PlayerName);
        PvPManager.Instance.SpawnOtherPlayer(playerID, isBot, infor);
    }

    [PunRPC]
    public void DoSendEmotion(int id, int playerID)
    {
        Singleton<GUIManager>.Instance.panelAvatarController.ShowEmotion(id, playerID);
    }
    #endregion
}
