/*
 * Keeps one networked character consistent across Photon clients. The owning client streams its
 * position through OnPhotonSerializeView, and every other client buffers those samples with
 * timestamps and, each frame, replays the position about InterpolationDelay seconds in the past,
 * mirroring coordinates when the character is on the opposing team. Moves, shots, skills, emotions
 * and HP changes go out as RPCs and are replayed on the other copies. Authority over HP is a
 * separate flag, CanControlHP, that the owner hands to another client when its app pauses and
 * takes back on resume; the client giving authority back returns its position, HP and kill time so
 * the owner resumes from that state. When an owner disconnects, the master client turns the
 * characters it owned into bots.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Linq;

public class CharacterNetworkViewSync : Photon.PunBehaviour, IPunObservable
{


    /// <summary>
    /// Whether this client applies incoming HP updates for the character; the owner takes it in
    /// Start and it moves between clients through the permission RPCs.
    /// </summary>
    public bool CanControlHP
    {
        get { return _canControlHP; }
        set { _canControlHP = value; }
    }
    private bool _canControlHP;



    CharacterMainController characterController;
    /// lag TIME
    [Range(0.9f, 1.1f)]    
     public float Factor = 0.98f;
    private Vector3 latestCorrectPos = Vector3.zero;
    private Vector3 movementVector = Vector3.zero;
    private Vector3 errorVector = Vector3.zero;
    /// <summary>
    /// When false, incoming positions, directions and targets are negated so the opposing team
    /// appears mirrored on this client.
    /// </summary>
    public bool isSameTeamWithMe = true;
    public CharacterNetworkViewSyncData playerData;
    private PhotonView _photonView;
    bool isInit = false;
    PhotonPlayer photonPlayer;
    double lastTime;

    /// <summary>
    /// Fetches the PhotonView component on first read and caches it.
    /// </summary>
    public PhotonView PhotonView
    {
        get
        {
            if (_photonView == null)
            {
                _photonView = gameObject.GetComponent<PhotonView>();
            }
            return _photonView;
        }
        set
        {
            _photonView = value;
        }
    }

    public bool IsMine
    {
        get
        {
            return PhotonView.isMine;
        }
    }

    /// <summary>
    /// body must be cached here because every serialization write reads body.velocity.
    /// </summary>
    public void Awake()
    {
        characterController = GetComponent<CharacterMainController>();
        latestCorrectPos = transform.position;
        if (PhotonView == null)
        {
            PhotonView = GetComponent<PhotonView>();
        }
        body = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        if (this.PhotonView.isMine)
        {
            CanControlHP = true;
        }
       
    }



    #region SYNC HP

    /// <summary>
    /// A paused owner gives up HP authority so another client keeps resolving damage, and reclaims
    /// it on resume; pause on a non-owner does nothing.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        Debug.LogError("PAUSE");
        if (this.PhotonView.isMine)
        {
            if (pause)
            {
                SendPermission();

            }
            else
            {
                TakePermission();
            }
        }
    }

    [PunRPC]
    void RPC_UpdateWhenBack(Vector3 position, float HP, double killTime)
    {
        if (this.PhotonView.isMine)
        {
            ResetSync();
            Debug.LogError("GET NEW POSTIOION WHEN BACK " + position + "_ " + HP);
            transform.position = position - new Vector3(0, GameConst.OFFSET_CHARACTER, GameConst.OFFSET_CHARACTER);
            characterController.CurrentHealth = HP;
            // MzU.StopValue means no kill was recorded; any other value is the time the character
            // died while another client held authority.
            if (killTime != MzU.StopValue)
            {
                PvPManager.Instance.RespawnCharacter(characterController, killTime);
            }
        }
    }

    double time_KillTime = MzU.StopValue;
    /// <summary>
    /// A kill time is kept only while this client holds HP authority; otherwise it is reset to
    /// StopValue, so a handback carries a kill time only from the authority holder.
    /// </summary>
    public void SetKillTime(double killTime)
    {
        if (CanControlHP)
        {
            time_KillTime = killTime;
        }
        else
        {
            time_KillTime = MzU.StopValue;
        }
    }

    /// <summary>
    /// Claims authority and stamps the server time, so HP messages sent before this moment are
    /// dropped in RPCDO_DoUpdateHPToMain, then tells the others to release it. SendOutgoingCommands
    /// pushes the RPC out now rather than at the next regular send.
    /// </summary>
    void TakePermission()
    {
        Debug.LogError("TAKE PERMISSION_");
        CanControlHP = true;
        time_takePermissionTime = DataManager.ServerTime;
        Debug.LogError("TAKE PERMISSION_SET HP=true");
        this.PhotonView.RPC("RPCDo_SetControlHP", PhotonTargets.Others, false);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }

    /// <summary>
    /// Releases authority and hands it to the other player with the lowest ID. The request goes to
    /// all others but carries that ID, so only the chosen client acts. Example: players 1, 3 and 5
    /// with local player 3 pausing picks ID 1.
    /// </summary>
    void SendPermission()
    {
        Debug.LogError("SEND PERMISSION");
        CanControlHP = false;
        time_takePermissionTime = MzU.StopValue;
        Debug.LogError("TAKE PERMISSION_SET HP=false");                
        foreach (var target in PhotonNetwork.playerList.OrderBy(x=>x.ID).ToArray())
        {
            if (target != PhotonNetwork.player)
            {
                this.PhotonView.RPC("RPCDo_RequestPermission", PhotonTargets.Others, target.ID, PhotonNetwork.time);
                PhotonNetwork.networkingPeer.SendOutgoingCommands();
                // Only the first non-local player in ID order receives the hand-off.
                break;
            }
        }        
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }

    /// <summary>
    /// Server time at which authority last changed on this client, or StopValue when none is
    /// recorded.
    /// </summary>
    double time_takePermissionTime = MzU.StopValue;

    [PunRPC]
    void RPCDo_SetControlHP(bool _canControl)
    {
        Debug.LogError("RPCDo_SetControlHP "+ _canControl);
        if (this.PhotonView.isMine)
        {
            return;
        }
        if (CanControlHP)
        {
            Vector3 bot_position = (transform.position + new Vector3(0, GameConst.OFFSET_CHARACTER, GameConst.OFFSET_CHARACTER));
            // On an opposing-team copy x and y were mirrored, so they are negated back before
            // sending; the owner subtracts the offset added above.
            if (!characterController.OnlineController.isSameTeamWithMe)
            {
                bot_position.x = -1 * bot_position.x;
                bot_position.y = -1 * bot_position.y;
            }
            this.PhotonView.RPC("RPC_UpdateWhenBack", PhotonTargets.Others, bot_position, characterController.CurrentHealth, time_KillTime);
            Debug.LogError("SEND BOT DATA TO IT: " + transform.position + "_HP_" + characterController.CurrentHealth);
            PhotonNetwork.networkingPeer.SendOutgoingCommands();
        }

        CanControlHP = _canControl;
        // Losing authority records the time, so damage stamped before the switch is rejected
        // afterwards.
        if (!_canControl)
        {            
            time_takePermissionTime = DataManager.ServerTime;
        }
    }

    [PunRPC]
    void RPCDo_RequestPermission(int requestID, double time_send)
    {
        Debug.LogError("=========>REQUEST PERMISSION,ID= " + requestID);
        // Only the named client accepts, and only while the request is less than 5 seconds old in
        // PhotonNetwork.time, so a late request does not grab authority.
        if(PhotonNetwork.player.ID == requestID && PhotonNetwork.time - time_send < 5)
        {
            TakePermission();
        }
    }

    #endregion 
        
    /// <summary>
    /// A character with an AI controller is registered locally as a bot; the owner then broadcasts
    /// the same ID, bot flag and info so every other client registers it too.
    /// </summary>
    public void SyncData()
    {
        bool isBot = false;
        if (characterController.AIController != null)
        {
            this.gameObject.name = "LOCAL BOT";
            isBot = true;
            PvPManager.Instance.UpdateOtherPlayer(characterController, playerData.PlayerInfor.OnlineID, isBot, playerData.PlayerInfor);
            // send data to my self : offline bot
        }
        if(this.PhotonView.isMine)
        this.PhotonView.RPC("RPCDO_InitData", PhotonTargets.Others, playerData.PlayerInfor.OnlineID, isBot, playerData.PlayerInfor);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        SerializeInterpolation(stream, info);
    }

    /// <summary>
    /// Writes like SerializeInterpolation; on reading it only stores the mirrored position, without
    /// buffering or timestamps.
    /// </summary>
    void SerializeLerp(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            pos = transform.position;
            veloc = body.velocity;
            stream.Serialize(ref pos);

        }
        else
        {
            stream.Serialize(ref updatedLocalPos);
            if (!isSameTeamWithMe)
            {
                updatedLocalPos = -updatedLocalPos - new Vector3(0, 2 * GameConst.OFFSET_CHARACTER, 2 * GameConst.OFFSET_CHARACTER);
                updateLocalVeloc = -updateLocalVeloc;
            }

        }
    }

    Rigidbody2D body;
    Vector3 pos;
    Vector2 veloc;
    /// <summary>
    /// The writer sends position only. The reader mirrors it for opposing teams, keeps the received
    /// z in updatedLastZ, zeroes z and pushes the sample with Photon's send timestamp to the front
    /// of the buffer.
    /// </summary>
    void SerializeInterpolation(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            pos = transform.position;
            veloc = body.velocity;
            stream.Serialize(ref pos);

        }
        else
        {
            updatedLocalPos = Vector3.zero;
            currentHealth = 0;
            stream.Serialize(ref updatedLocalPos);
            if (!isSameTeamWithMe)
            {
                // Mirror example with o = OFFSET_CHARACTER: received (1, 2, 3) becomes (-1, -2 -
                // 2o, -3 - 2o).
                updatedLocalPos = -updatedLocalPos - new Vector3(0, 2 * GameConst.OFFSET_CHARACTER, 2 * GameConst.OFFSET_CHARACTER);
                updateLocalVeloc = -updateLocalVeloc;
            }

            updatedLastZ = updatedLocalPos.z;
            updatedLocalPos.z = 0;

            // Moves every sample one slot older and drops the oldest, so slot 0 is always the
            // newest.
            for (int i = m_BufferedState.Length-1; i >= 1; i--)
            {
                m_BufferedState[i] = m_BufferedState[i - 1];
            }
            State state;
            state.timestamp = info.timestamp;
            state.pos = updatedLocalPos;
            m_BufferedState[0] = state;

            // Counts filled slots, growing to 20 and staying there.
            m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);

            // Check if states are in order, if it is inconsistent you could reshuffel or 
            // drop the out-of-order state. Nothing is done here
            for (int i = 0; i < m_TimestampCount - 1; i++)
            {
                if (m_BufferedState[i].timestamp < m_BufferedState[i + 1].timestamp)
                    Debug.Log("State inconsistent");
            }
        }
    }



    #region VAR TO USE INTERPOLATION

    Vector3 updatedLocalPos;
    Vector2 updateLocalVeloc;

    #endregion


    float updatedLastZ;

    Vector2 v;


    #region In·terpolation BACK IN TIME


    /// <summary>
    /// Number of buffer slots holding received samples; interpolation reads only these.
    /// </summary>
    int m_TimestampCount;
    // We store twenty states with "playback" information
    State[] m_BufferedState = new State[20];
    /// <summary>
    /// Remote copies render this many seconds behind PhotonNetwork.time so that two received
    /// samples usually bracket the render time.
    /// </summary>
    public double InterpolationDelay = 0.3;
    #endregion

    float currentHealth;
    bool activeSelf;

    void OnDrawGizmos()
    {
    }

    public bool isUpdateViaNetwork = false;

    State rhs;
    State lhs;
    State latest;

    double diffBetweenUpdates;
    double currentTime;
    double interpolationTime;
    float t;

    public void Update()
    {
        UpdateInterpolation();
    }

    Vector3 _newPos;
    Vector2 _newVeloc;

    /// <summary>
    /// Skips inactive objects. On the first frame the owner is known, the rigidbody is made
    /// kinematic on non-owners and the owner is stored for the disconnect check; the owner itself
    /// returns before any interpolation.
    /// </summary>
    void UpdateInterpolation()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (!isInit && PhotonView.owner != null)
        {
            this.GetComponent<Rigidbody2D>().isKinematic = !this.PhotonView.isMine;
            photonPlayer = PhotonView.owner;
            isInit = true;
        }
        
        if (this.PhotonView.isMine)
        {
           return;
        }

        isUpdateViaNetwork = true;

        currentTime = PhotonNetwork.time;
        interpolationTime = currentTime - InterpolationDelay;

        // If the newest sample is later than the render time, interpolate inside the buffer;
        // otherwise the data is late and the else branch chases the newest sample.
        if (m_BufferedState[0].timestamp > interpolationTime)
        {

            for (int i = 0; i < m_TimestampCount; i++)
            {
                // Walks from newest to oldest and stops at the first sample at or before the
                // render time, or at the oldest stored one.
                if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount - 1)
                {
                    // The state one slot newer than the best playback state
                    rhs = m_BufferedState[Mathf.Max(i - 1, 0)];
                    // The best playback state (closest to the interpolation delay old)
                    lhs = m_BufferedState[i];
                    // Use the time between the two slots to determine if interpolation is necessary
                    diffBetweenUpdates = (rhs.timestamp - lhs.timestamp);
                    t = 0.0F;
                    // As the time difference gets closer to the delay t gets closer to 1 in 
                    // which case rhs is only used
                    if (diffBetweenUpdates > 0.0001)
                    {
                        // Example: lhs at 10.00, rhs at 10.10, render time 10.05 gives t = 0.5.
                        // With one sample or equal timestamps the gap is not above 0.0001, t stays
                        // 0 and lhs is used.
                        t = (float)((interpolationTime - lhs.timestamp) / diffBetweenUpdates);
                    }
                   

                    _newPos = Vector3.Lerp(lhs.pos, rhs.pos, t);
                    // The controller gets a unit direction only when the gap exceeds 0.05 units;
                    // the position itself is then set directly.
                    if (Vector2.Distance(_newPos, transform.position) > 0.05f)
                        characterController.MoveController.Move((_newPos - transform.position).normalized);
                    // z is copied from y, so z follows vertical position.
                    _newPos.z = _newPos.y;
                    transform.position = _newPos;

                    return;
                }
            }
        }
        else
        {
            latest = m_BufferedState[0];
            // Moves a fraction Time.deltaTime * 20 of the way per frame, about a third of the gap
            // at 60 fps.
            _newPos = Vector3.Lerp(transform.position, latest.pos, Time.deltaTime * 20);
            _newPos.z = _newPos.y;
            transform.position = _newPos;
            characterController.MoveController.Move((latest.pos - transform.position).normalized);
        }
    }
    public Vector2 currentPos;

    /// <summary>
    /// Per-frame variant that lerps position toward latest and rigidbody velocity toward
    /// updateLocalVeloc at the same rate, then moves the controller along the velocity direction.
    /// </summary>
    void UpdateLerp()
    {

        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (!isInit && PhotonView.owner != null)
        {
            photonPlayer = PhotonView.owner;
            this.GetComponent<Rigidbody2D>().isKinematic = this.PhotonView.isMine;
            isInit = true;
        }
        if (this.PhotonView.isMine)
        {
            return;
        }


        ///UPDATE POS
        transform.position = Vector3.Lerp(transform.position, latest.pos, Time.deltaTime * 20);

        ///UPDATE VELO
        currentPos = Vector3.Lerp(body.velocity, updateLocalVeloc, Time.deltaTime * 20);
        body.velocity = currentPos;


        characterController.Move(currentPos.normalized);
    }

    /// <summary>
    /// Replaces the buffer with a fresh 20-slot array whose newest sample is the current position
    /// at the current network time; m_TimestampCount is left as it is.
    /// </summary>
    public void ResetSync()
    {
        State r;
        r.timestamp = PhotonNetwork.time;
        r.pos = this.transform.position;
        m_BufferedState = new State[20];
        m_BufferedState[0] = r;
    }

    #region CHECK PLAYER DISCONNECT

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {

        Debug.LogError("PLayer Disconect " + otherPlayer);
        // photonPlayer is set on the first active Update, so before that no disconnect matches.
        // Only the master client acts, so the bot conversion happens once.
        if (photonPlayer == otherPlayer)
        {
            Debug.LogError("My Owner Disconnect");
            if (PhotonNetwork.isMasterClient)
            {
                int disconnectID = otherPlayer.ID;

                //check for my player
                PvPManager.Instance.MakeBOT(characterController);

                // check for others
                foreach (var item in PvPManager.OtherPlayer)
                {
                    if (item.OnlineController != null)
                    {
                        if (item.OnlineController.playerData.PlayerInfor.Owner_ID == disconnectID)
                        {
                            PvPManager.Instance.MakeBOT(item);
                        }
                    }
                }

                var data = PvPManager.MyPlayer;
                if (data.OnlineController != null)
                {
                    if (data.OnlineController.playerData.PlayerInfor.Owner_ID == disconnectID)
                    {
                        PvPManager.Instance.MakeBOT(data);
                    }
                }



            }
        }
    }
    #endregion

    #region Checj when transfer ownership
    public override void OnOwnershipTransfered(object[] viewAndPlayers)
    {
        // The new owner becomes the real player and switches the rigidbody back to dynamic,
        // undoing the kinematic setting used for remote copies.
        if (((PhotonView)viewAndPlayers[0]).isMine)
        {
            characterController.isRealPlayer = true;
            this.GetComponent<Rigidbody2D>().isKinematic = false;
        }
    }
    #endregion


    #region RPC CALL

    /// <summary>
    /// Most senders act only on the owner and target Others, because the owner has already
    /// performed the action locally.
    /// </summary>
    public void RPC_ResetAll()
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDO_ResetAll", PhotonTargets.Others);
    }
    public void RPC_Move(Vector3 direction)
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDO_Move", PhotonTargets.Others, direction);
    }
    public void RPC_SetGunPos(Vector3 targetPosition)
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDo_SetGunPos", PhotonTargets.Others, targetPosition);
    }
    public void RPC_MoveDash(float time, float speedUp)
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDo_MoveDash", PhotonTargets.Others, time, speedUp);
    }

    /// <summary>
    /// Sent from any client to All, including the sender, and stamped with server time; only the
    /// client holding HP authority applies it.
    /// </summary>
    public void RPC_SetHPToMain(float dam, float currentHP, int attackID = -1)
    {
        this.PhotonView.RPC("RPCDO_DoUpdateHPToMain", PhotonTargets.All, dam, currentHP, attackID, DataManager.ServerTime);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }

    /// <summary>
    /// Sends damage and resulting HP to the other clients for display.
    /// </summary>
    public void RPC_SetHPToAll(float dam, float currentHP, int attackID = -1)
    {
        this.PhotonView.RPC("RPCDO_DoUpdateHP", PhotonTargets.Others, dam, currentHP);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();


    }

    public void RPC_AddHP(float bonusHP, float currentHP)
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDo_AddHP", PhotonTargets.Others, bonusHP, currentHP);
    }

    /// <summary>
    /// The enum is sent as an int and cast back on receipt.
    /// </summary>
    public void RPC_ApplyEffect(int idEffect, int level, int sendID, GIVE_DAMAGE_TYPE typeGiveDam)
    {
        this.PhotonView.RPC("RPCDo_ApplyEffect", PhotonTargets.Others, idEffect, level, sendID, (int)typeGiveDam);
    }

    public void RPC_SendDamageDealt(float dam)
    {
        this.PhotonView.RPC("RPCDo_SendDamageDealt", PhotonTargets.Others, dam);
    }

    public void SetOnlinePosition(Vector3 position)
    {
    }

    /// <summary>
    /// The send time lets receivers compute how long the shot was in transit.
    /// </summary>
    public void RPC_DoShot(Vector3 shotPos, Vector3 targetPos, Vector2 direction, int bulletID, int numberShot)
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDo_DoShot", PhotonTargets.Others, shotPos, targetPos, direction, bulletID, PhotonNetwork.time, numberShot);
    }

    public void RPC_DoSkill(int idSkill, Vector2 direction, Vector3 target)
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDo_DoSkill", PhotonTargets.Others, idSkill, direction, target, PhotonNetwork.time);
    }

    public void RPC_DOAbility(Vector2 direction, Vector3 target)
    {
        if (this.PhotonView.isMine)
            this.PhotonView.RPC("RPCDo_DoAbility", PhotonTargets.Others, direction, target, PhotonNetwork.time);
    }

    public void RPC_Emotion(int id)
    {
        // Targets All, so the sender shows the emotion through the same RPC.
        if (photonView.isMine)
            this.PhotonView.RPC("RPCDo_Emotion", PhotonTargets.All, id);
    }

    #endregion

    #region RPC

    [PunRPC]
    protected void RPCDO_UpdatePosition(Vector3 newPos)
    {
        Debug.Log("===============> UPDATE NEW POS :" + newPos);
        Debug.Log(transform.position);
        // Keeps the previous position in updatedLocalPos and clears the motion vectors before
        // teleporting; the next serialization read overwrites updatedLocalPos.
        updatedLocalPos = transform.position;
        movementVector = Vector3.zero;
        errorVector = Vector3.zero;

        transform.position = newPos;
    }

    [PunRPC]
    protected void RPCDO_ResetAll()
    {
        characterController.ResetAll();
    }

    [PunRPC]
    protected void RPCDO_Move(Vector3 direction)
    {
        // Direction is negated for opposing teams to match the mirrored positions.
        if (isSameTeamWithMe)
        {
            characterController.Move(direction);
        }
        else
        {
            characterController.Move(-direction);
        }
    }

    [PunRPC]
    protected void RPCDo_SetGunPos(Vector3 targetPosition)
    {
        characterController.SetGunPos(targetPosition);
    }

    [PunRPC]
    protected void RPCDo_MoveDash(float time, float speedUp)
    {
        characterController.MoveDash(time, speedUp);
    }

    [PunRPC]
    protected void RPCDo_DoShot(Vector3 shootPos, Vector3 target, Vector2 direction, int bulletID, double sendTime, int numbershot)
    {
        if (!isSameTeamWithMe)
        {
            shootPos = -shootPos;
            target = -target;
            direction = -direction;
        }
        // Elapsed seconds are cast to long, so 1.7 becomes 1 and anything under a second becomes
        // 0.
        characterController.ShootWithDelay(shootPos, direction, target, bulletID, (long)(PhotonNetwork.time - sendTime), numbershot);
    }

    [PunRPC]
    protected void RPCDO_InitData(int playerID, bool isBot, PlayerOnlineInfor infor)
    {
        Debug.Log("<color=yellow>RPC Init Data </color>"+infor.TeamCode);
        PvPManager.Instance.UpdateOtherPlayer(characterController, playerID, isBot, infor);
        characterController.UpdateDisplayname();

    }

    [PunRPC]
    protected void RPCDO_DoUpdateHP(float damage, float currentHP)
    {
        characterController.UpdateHP(damage, currentHP);
    }

    [PunRPC]
    protected void RPCDO_DoUpdateHPToMain(float damage, float currentHP, int attackID, double sendTime)
    {
        // Drops HP messages sent before this client's last authority change, for example authority
        // taken at 100.0 and a message stamped 99.8. Both sides use DataManager.ServerTime.
        if(time_takePermissionTime != MzU.StopValue && time_takePermissionTime > sendTime)
        {
            return;
        }
        if (CanControlHP)
        {
            characterController.UpdateHPToMain(damage, currentHP, attackID);
        }
    }

    [PunRPC]
    protected void RPCDo_AddHP(float bonus, float currentHP)
    {
        characterController.AddHP(bonus, currentHP);
    }

    [PunRPC]
    protected void RPCDo_DoSkill(int id, Vector2 direction, Vector3 target, double sendTime)
    {
        if (!isSameTeamWithMe)
        {
            direction = -direction;
            target = -target;
        }
        characterController.DoSkillOnline(id, direction, target, sendTime);
    }

    [PunRPC]
    protected void RPCDo_DoAbility(Vector2 direction, Vector3 target, double sendTime)
    {
        if (!isSameTeamWithMe)
        {
            direction = -direction;
            target = -target;
        }
        characterController.DoAbilityOnline(direction, target, sendTime);
    }

    [PunRPC]
    void RPCDo_SendDamageDealt(float dam)
    {
        characterController.OnDamageDealt(dam);
    }

    [PunRPC]
    protected void RPCDo_ApplyEffect(int idEffect, int level, int sendID, int typeGiveDam)
    {
        Debug.LogError("Apply Effect: " + idEffect);
        GIVE_DAMAGE_TYPE type = (GIVE_DAMAGE_TYPE)typeGiveDam;
        // Only the SKILL type is applied; the effect runs with a null source.
        if (type == GIVE_DAMAGE_TYPE.SKILL)
        {
            SkillStat skill = GameDB.Instance.skillStatManager.GetSkillByID(idEffect);
            SkillData skillData = skill.GetSkillData(level);
            skill.skillPrefab.ApplyEffect(null, characterController, skillData);
        }
    }

    [PunRPC]
    protected void RPCDo_Emotion(int id)
    {
        characterController.ShowEmotion(id);
    }


    #endregion

    #region STRUC

    /// <summary>
    /// One received sample: Photon send timestamp and position with z zeroed.
    /// </summary>
    struct State
    {
        internal double timestamp;
        internal Vector3 pos;
    }
    #endregion

}

/// <summary>
/// Serializable per-character network data; PlayerInfor reads and writes the infor field of
/// PlayerProperties.
/// </summary>
[System.Serializable]
public class CharacterNetworkViewSyncData
{
    public PlayerOnlineInfor PlayerInfor
    {
        get
        {
            return PlayerProperties.infor;
        }
        set
        {
            this.PlayerProperties.infor = value;
        }
    }

    public PhotonPlayer photonPlayer;

    [SerializeField]
    private OnlinePlayerProperties playerProperties;
    public OnlinePlayerProperties PlayerProperties
    {
        get
        {
            // Creates an empty OnlinePlayerProperties on first access and logs it, so this getter
            // never returns null.
            if (playerProperties == null)
            {
                Debug.Log("<color=red>Player Properties = null</color>");
                playerProperties = new OnlinePlayerProperties();
            }
            return playerProperties;
        }
        set
        {
            playerProperties = value;
        }
    }
}
