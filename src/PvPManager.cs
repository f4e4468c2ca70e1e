/*
 * Runs one PvP match scene. Awake picks the game mode rule, builds the map and creates the rule
 * controller. InitGame then creates the local character and, on the master, the bots, or it falls
 * back to a single-device offline setup when no networked players are listed. Remote players and
 * bots arrive through SpawnOtherPlayer and UpdateOtherPlayer, which collect them in the static
 * OtherPlayer list and mark the local player ready once it is full. PublicStartGame spawns
 * everyone, sorts them into team_me and team_other and plays the intro; deaths arrive as
 * CharacterDie events and go through timed respawn coroutines; EndGame works out experience and
 * shows the result panel. The static Instance, MyPlayer and OtherPlayer are shared with other
 * code, and PlayersTeam groups characters by team code as GetSpawnPoint assigns them.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene component that owns the match flow. Awake publishes it through the static Instance and
/// hands it to the game rule's Init, so rule code can reach back into it.
/// </summary>
public class PvPManager : MonoBehaviour {
    //==============DATA===============
    public enum PvPGameMode {
        /// <summary>
        /// TRAINING and TUT respawn dead characters on local Time.time with no network traffic.
        /// PLAY and PLAY_SOLO go on to kill credit, kill notices and server-time respawns in
        /// CharacterDieEvent. TRAINING also changes how SpawnCharacter positions characters.
        /// </summary>
        TRAINING, PLAY, PLAY_SOLO, TUT
    }

    /// <summary>
    /// Copied in Awake from PvPGameConfig's current game mode. The die handler and SpawnCharacter
    /// read it to pick their branch, and this class never changes it afterwards.
    /// </summary>
    public PvPGameMode MyPvPGameMode;
    /// <summary>
    /// Rule looked up by game mode in Awake. It supplies the map file, the GameRule prefab to
    /// instantiate and the MaxPlayer count the master uses to build teams.
    /// </summary>
    private GameModeRule MyGameModeRule;
    public static PvPManager Instance;
    /// <summary>
    /// Created from MyGameModeRule.GameRule in Awake, and every use checks it for null. A rule
    /// prefab that is not a GameRule therefore leaves the match running with no rule updates,
    /// scores of 0 and no kill notices from CharacterDieEvent.
    /// </summary>
    public GameRule GameRuleController;
    /// <summary>
    /// Network counterpart. This class calls it to broadcast spawned characters, bots, respawns,
    /// kill notices, the rule ID sync and the end of the match.
    /// </summary>
    public PhotonPvPManager photonPvPManager;
    public ObjectMoveController ObjectMoveController;

    [BoxGroup("UI")] public NotifPanelController notiMyTeam;
    [BoxGroup("UI")] public NotifPanelController notiEnemyTeam;
    [BoxGroup("UI")] public GameObject Panel_cd;
    [BoxGroup("UI")] public PanelIntroIngame Panel_introIngame;
    [BoxGroup("UI")] public Text Text_cd;

    [BoxGroup("UI")]
    [SerializeField]
    private Text Text_scoreL;

    [BoxGroup("UI")]
    [SerializeField]
    private Text Text_scoreR;

    [SerializeField] public Text textCountDown;
    [SerializeField] private Transform transform_endGame_characterStand;
    [SerializeField] private GameObject[] circleLevel;

    /// <summary>
    /// Seconds from a kill to the respawn; LoadGameModeConfig replaces the default of 3. Respawn
    /// coroutines read it once, when they start.
    /// </summary>
    private float _config_respawnTime = 3;
    /// <summary>
    /// Seconds of damage immunity. DoSpawnCharacter waits this long only when it gets no end time;
    /// online respawns pass kill time plus this value as an end time instead.
    /// </summary>
    private float _config_immunityTime = 3;

    /// <summary>
    /// Scratch state for GetDifferentEnemy, overwritten on every call: the best distance so far,
    /// the current candidate's distance, the best candidate and the three team lists.
    /// </summary>
    private float distanceEnemy;
    private float currentDistance;
    private CharacterMainController enemyTarget;
    private List<CharacterMainController> myTeam;
    private List<CharacterMainController> enemyTeam;
    private List<CharacterMainController> targetTeam;

    /// <summary>
    /// Bots created by this client in SpawnBotAndUpdateInfor. DoStartGame pauses their AI during
    /// the intro, and the intro callback resumes it.
    /// </summary>
    private List<CharacterMainController> botPlayers = new List<CharacterMainController>();
    /// <summary>
    /// Local player's team code, copied in DoStartGame.
    /// </summary>
    public int myTeamCode;

    public GameModeConfigData gameModeData;

    /// <summary>
    /// Ally and enemy lists relative to the local player, filled in DoStartGame or
    /// ActiveOfflineMode. EndControllerAndPlayEmotion animates them, and EndGame sums their levels
    /// for the experience bonus.
    /// </summary>
    private List<CharacterMainController> team_me = new List<CharacterMainController>();
    private List<CharacterMainController> team_other = new List<CharacterMainController>();

    /// <summary>
    /// Maps a team code to its characters. GetSpawnPoint adds a character on each call for it, and
    /// SpawnOfflineBot files offline bots under code -1. GetCharacterByTeam reads this map to build
    /// team lists and AI targets.
    /// </summary>
    private Dictionary<int, List<CharacterMainController>> PlayersTeam =
        new Dictionary<int, List<CharacterMainController>>();

    //===============================
    private int _gameRuleID = -1;
    /// <summary>
    /// Match clock. PublicStartGame gives it the same start time as the intro.
    /// </summary>
    [BoxGroup("UI")] public ClockUIController UI_clock;

    [BoxGroup("UI")] [SerializeField] private Text Text_mainText;
    [BoxGroup("UI")] [SerializeField] private Text Text_mainText2;
    [BoxGroup("UI")] [SerializeField] private GameObject Text_Ingame_Object;
    /// <summary>
    /// Remaining show time of the first main text. Update passes it to MzU.ManualCountdown each
    /// frame and hides the text when that call reports END. Hiding the text through SetMainText
    /// stores MzU.StopValue here.
    /// </summary>
    private float _temp_MainText_timeShow = MzU.StopValue;
    /// <summary>
    /// Same countdown for the second main text, which the respawn countdown uses.
    /// </summary>
    private float _temp_MainText_timeShow2 = MzU.StopValue;
    /// <summary>
    /// Start timeout. Awake sets it to 20, and DoStartGame stores MzU.StopValue once the match
    /// starts. If Update sees END first in a mode that requires internet, the match is abandoned.
    /// </summary>
    private float _temp_startTimeOut = MzU.StopValue;

    /// <summary>
    /// Spawn points indexed by TeamIndex. GetSpawnPoint uses the left set for the local player's
    /// team code and the right set for any other code. Their middle entries also feed the Position_
    /// helpers.
    /// </summary>
    public Transform[] SpawnPosLefts;
    public Transform[] SpawnPosRights;
    /// <summary>
    /// Fixed spots for offline bots, indexed by the spawnID passed to SpawnOfflineBot; training
    /// mode reads indexes 0 to 2.
    /// </summary>
    public Transform[] SpawnPosSolo;
    public CharacterMainController CharacterPrefab;
    /// <summary>
    /// Local character, static so other code can reach it. Almost every team comparison here reads
    /// its TeamCode, so it must be set before deaths, spawn points or team lookups happen.
    /// </summary>
    public static CharacterMainController MyPlayer;
    /// <summary>
    /// Every non-local character this client knows, humans and bots alike. Awake recreates it
    /// because a static list outlives the scene, and UpdateOtherPlayer's ready check counts it.
    /// </summary>
    public static List<CharacterMainController> OtherPlayer;
    /// <summary>
    /// Players present at scene start. Awake copies them from Photon and Start replaces them with
    /// the networking controller's list; InitGame switches to offline mode when the list is empty.
    /// </summary>
    private List<PhotonPlayer> ListPlayer;
    public Transform FakeTarget;

    /// <summary>
    /// Copies the respawn and immunity times from the mode config over the defaults. Respawns
    /// already counting down keep the values they read when they began.
    /// </summary>
    public void LoadGameModeConfig(GameModeConfigData gameModeData)
    {
        this.gameModeData = gameModeData;
        _config_respawnTime = gameModeData.RespawnTime;
        _config_immunityTime = gameModeData.ImmunityTime;
    }

    /// <summary>
    /// Returns the nearest character, by 2D distance, on the given character's side and not in
    /// listCharacter. If the character is on MyPlayer's team the search covers that team; otherwise
    /// it covers every other team. The character itself is a candidate at distance 0 unless it is
    /// listed. Characters 1000 or more away are never picked, and null is returned when nothing
    /// qualifies.
    /// </summary>
    public CharacterMainController GetDifferentEnemy(List<CharacterMainController> listCharacter,
        CharacterMainController character)
    {
        distanceEnemy = 1000;
        enemyTarget = null;
        GetCharacterByTeam(out myTeam, out enemyTeam);
        if (!myTeam.Contains(character))
        {
            targetTeam = enemyTeam;
        }
        else
        {
            targetTeam = myTeam;
        }

        for (int i = 0; i < targetTeam.Count; i++)
        {
            if (!listCharacter.Contains(targetTeam[i]))
            {
                // Casting to Vector2 drops z, so depth offsets such as the spawn offset don't
                // affect the distance.
                currentDistance = ((Vector2) targetTeam[i].transform.position - (Vector2) character.transform.position).magnitude;
                if (currentDistance < distanceEnemy)
                {
                    enemyTarget = targetTeam[i];
                    distanceEnemy = currentDistance;
                }
            }
        }

        return enemyTarget;
    }

    /// <summary>
    /// Picks the middle left spawn by integer division: five points give index 2, and four points
    /// also give index 2. An empty array throws.
    /// </summary>
    Vector3 Position_Mid_Left {
        get {
            var i = SpawnPosLefts.Length / 2;
            return SpawnPosLefts[i].position;
        }
    }

    Vector3 Position_Mid_Right {
        get {
            var i = SpawnPosRights.Length / 2;
            return SpawnPosRights[i].position;
        }
    }

    /// <summary>
    /// The world origin.
    /// </summary>
    Vector3 Position_Mid {
        get { return Vector3.zero; }
    }

    /// <summary>
    /// Returns whichever middle spawn point, left or right, is nearer in 2D; a tie returns the left
    /// one. Example: from (1,0), with the left middle at (-5,0) and the right at (5,0), the
    /// distances are 6 and 4, so the right point is returned.
    /// </summary>
    public Vector3 Position_MySide(Vector3 myPosition)
    {
        if (Vector2.Distance(myPosition, Position_Mid_Left) > Vector2.Distance(myPosition, Position_Mid_Right))
        {
            return Position_Mid_Right;
        }
        else
        {
            return Position_Mid_Left;
        }
    }

    /// <summary>
    /// Returns the farther middle spawn point. On a tie it also returns the left one, so this and
    /// Position_MySide give the same point only at equal distance.
    /// </summary>
    public Vector3 Position_OtherSide(Vector3 myPosition)
    {
        if (Vector2.Distance(myPosition, Position_Mid_Left) < Vector2.Distance(myPosition, Position_Mid_Right))
        {
            return Position_Mid_Right;
        }
        else
        {
            return Position_Mid_Left;
        }
    }

    /// <summary>
    /// Ignores its argument and always returns the origin.
    /// </summary>
    public Vector3 Position_MidSide(Vector3 myPosition)
    {
        return Position_Mid;
    }

    /// <summary>
    /// Both properties hand out the live lists. DoStartGame replaces those lists with new ones, so
    /// references taken before the match starts stop tracking them.
    /// </summary>
    public List<CharacterMainController> Team_me { get { return team_me; } }
    public List<CharacterMainController> Team_other { get { return team_other; } }

    /// <summary>
    /// A negative score leaves that side's text untouched, so one side can be updated alone. The
    /// "00" format pads to two digits: 7 shows as 07, and 123 stays 123.
    /// </summary>
    public void SetTeamScore(int score1, int score2)
    {
        if (score1 >= 0)
            Text_scoreL.text = score1.ToString("00");
        if (score2 >= 0)
            Text_scoreR.text = score2.ToString("00");
    }

    public void SetTextInGame(bool active)
    {
        Text_Ingame_Object.SetActive(active);
    }

    /// <summary>
    /// With isActive, the text, colour and show time are set, and Update hides the text when the
    /// countdown ends. Otherwise the text is cleared and the countdown stopped.
    /// </summary>
    public void SetMainText(string text, Color color, float timeShow, bool isActive = true)
    {
        if (isActive)
        {
            Text_mainText.text = text;
            Text_mainText.color = color;
            _temp_MainText_timeShow = timeShow;
        }
        else
        {
            _temp_MainText_timeShow = MzU.StopValue;
            Text_mainText.text = string.Empty;
        }

        Text_mainText.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Scales the text rect by the float but the two font sizes by its truncated int, and the
    /// changes compound on repeated calls. Example: size 2 doubles all three, while size 1.5 scales
    /// the rect by 1.5 and leaves the font sizes as they were.
    /// </summary>
    public void SetMainTextSize(float size)
    {
        Text_mainText.rectTransform.sizeDelta *= size;
        Text_mainText.fontSize *= (int) size;
        Text_mainText.resizeTextMaxSize *= (int) size;
    }

    /// <summary>
    /// Second main text, used by the respawn countdown; it follows the same rules as SetMainText.
    /// </summary>
    public void SetMainText2(string text, Color color, float timeShow, bool isActive = true)
    {
        if (isActive)
        {
            Text_mainText2.text = text;
            Text_mainText2.color = color;
            _temp_MainText_timeShow2 = timeShow;
        }
        else
        {
            _temp_MainText_timeShow2 = MzU.StopValue;
            Text_mainText2.text = string.Empty;
        }

        Text_mainText2.gameObject.SetActive(isActive);
    }

    //===================GAME================================
    void Awake()
    {
        // If the lobby has not been loaded first, the lobby scene is requested; the rest of Awake
        // still runs in this frame.
        if (!GameContext.isLoadLoobyGame)
        {
            UnityEngine.Application.LoadLevel("LobbyGame");
        }

        Debug.Log("<color=red>START PVP</color>");
        // Set before GameRuleController.Init below, which receives this instance.
        Instance = this;
        PvPGameConfig.CheckOtherData();

        //=========================================
        _temp_startTimeOut = 20;
        // Fresh lists for this scene. OtherPlayer is static and would otherwise keep characters
        // from the previous match.
        team_me = new List<CharacterMainController>();
        team_other = new List<CharacterMainController>();
        OtherPlayer = new List<CharacterMainController>();
        //convert player list
        ListPlayer = new List<PhotonPlayer>(PhotonNetwork.playerList);
        //===========================================
        GameUtils.EventHandlerIni();
        // Every character death is routed to CharacterDieEvent; OnDestroy resets the handlers.
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterDie>(CharacterDieEvent);
        //===========GAME MODE=============
        PhotonNetwork.sendRate = 30;
        // Both Photon rates are set to 30 per second, and the screen is kept from sleeping during
        // the match.
        PhotonNetwork.sendRateOnSerialize = 30;
        Screen.sleepTimeout = (int) SleepTimeout.NeverSleep;
        if (Panel_cd != null)
        {
            Panel_cd.gameObject.SetActive(true);
            // Cycles the waiting message through its four dot counts with a duration argument of
            // 4. SetLoops(-1) repeats it without end until DoStartGame kills _tweenTemp.
            _tweenTemp = MzU.TweenUI(Text_cd, new string[] {
                "Waiting for other players",
                "Waiting for other players.",
                "Waiting for other players..",
                "Waiting for other players...",
            }, 4 * 1).SetLoops(-1);
        }

        // The mode comes from the pregame config, and the rule, map and rule controller below all
        // follow from it.
        MyPvPGameMode = PvPGameConfig.PvP_current_gameMode.GameMode;

        int id = -1;
        MyGameModeRule = GameDB.Instance.gameModeRuleManager.GetGameModeByEnum(MyPvPGameMode, out id);
        // The map is built from the rule's map file before the rule controller is created.
        Singleton<MapBuilderController>.Instance.Init(MyGameModeRule.mapFile);
        // The as cast yields null when the prefab is not a GameRule, which is why the controller
        // is checked before Init.
        GameRuleController = Instantiate(MyGameModeRule.GameRule, Vector3.zero, Quaternion.identity) as GameRule;
        if (GameRuleController != null) {
            GameRuleController.Init(this);
        }

        // Applies a rule ID that SyncRuleID stored before the controller existed; -1 means none
        // has arrived.
        if (GameRuleController != null && _gameRuleID != -1) {
            GameRuleController.SyncOnlineID(_gameRuleID);
        }
    }

    /// <summary>
    /// Plays an ally or enemy death effect by comparing the dead character's team with MyPlayer's,
    /// then branches on mode. Training and tutorial respawn on local time and stop there. Online
    /// modes credit the killer, may send a kill notice, respawn the character here and pass the
    /// same kill time to the other clients.
    /// </summary>
    void CharacterDieEvent(GameEvent.PvPEvent.CharacterDie obj)
    {
        if (obj.character.OnlineController.playerData.PlayerInfor.TeamCode ==
            MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode)
        {
            //Ally die
            SimplePool.Spawn(Singleton<IngamePoolObject>.Instance.effectAllyDie, obj.character.transform.position,
                Quaternion.identity);
        }
        else
        {
            //Enemy die
            SimplePool.Spawn(Singleton<IngamePoolObject>.Instance.effectEnemyDie, obj.character.transform.position,
                                  Quaternion.identity);
        }

        // In TUT only the main player respawns; other characters stay inactive.
        switch (MyPvPGameMode)
        {
            case PvPGameMode.TRAINING:
                RespawnCharacterOffline(obj.character, Time.time);
                return;
            case PvPGameMode.TUT:
                if (obj.character.isMainPlayer)
                {
                    RespawnCharacterOffline(obj.character, Time.time);
                }
                Debug.Log("EnemyDie");
                return;
            case  PvPGameMode.PLAY:
                break;
            case PvPGameMode.PLAY_SOLO:
                break;
        }

        // In modes that allow players, a character whose HP this client doesn't control gets no
        // kill credit, notice or respawn from this client.
        if (obj.character.OnlineController != null && !obj.character.OnlineController.CanControlHP &&
            PvPGameConfig.PvP_current_gameMode.AllowPlayer) {
            Debug.Log("not online support");
            return;
        }

        // Reached only past the guard above.
        obj.killer.OnKillOtherPlayer();

        var killerInfo = obj.killer.OnlineController.playerData.PlayerInfor;
        var deathInfo = obj.character.OnlineController.playerData.PlayerInfor;

        // The notice is sent only when a rule exists and doesn't show notices itself.
        // Notif_ShowMess reads the seven strings back by index: killer name, team and character,
        // then the dead player's name, team and character, and a trailing 0. Their order must
        // match.
        if (GameRuleController != null && !GameRuleController.CanControlShowNotif) {
            photonPvPManager.Notif_ShowText(NotifTextID.CHARACTER_KILLED, new string[] {
                killerInfo.DisplayName,
                killerInfo.TeamCode.ToString(),
                killerInfo.SelectCharacter + string.Empty,
                deathInfo.DisplayName,
                deathInfo.TeamCode.ToString(),
                deathInfo.SelectCharacter + string.Empty,
                0 + string.Empty,
            });
        }

        // Server time serves as the kill time both locally and in the broadcast, so each respawn
        // counts down to the same server moment: kill time plus respawn time.
        RespawnCharacter(obj.character, DataManager.ServerTime);
        photonPvPManager.RespawnCharacter(obj.character.OnlineController.playerData.PlayerInfor.OnlineID,
            DataManager.ServerTime);
    }

    void Start() {
        // When networking is up, the player list is replaced with the networking controller's
        // list, and the master client pushes the rule ID to the others.
        if (Singleton<INetworkingController>.Instance.IsGameNetworkInit()) {
            ListPlayer = Singleton<INetworkingController>.Instance.GetPlayerList();
            Debug.Log("<color=yellow>List PLayer =</color>" + ListPlayer.Count);
            if (PhotonNetwork.isMasterClient) {
                photonPvPManager.SyncRuleID();
            }
        }

        if (notiEnemyTeam != null) {
            // Both notification panels get the same Init argument.
            notiEnemyTeam.Init(5);
        }

        if (notiMyTeam != null) {
            notiMyTeam.Init(5);
        }

        // Hidden until the intro callback in DoStartGame shows it.
        SetTextInGame(false);
    }

    /// <summary>
    /// Copies of MyPlayer and OtherPlayer, refreshed in Update each frame. As serialized fields
    /// they show the static values in the Inspector.
    /// </summary>
    [SerializeField] private List<CharacterMainController> charOther;
    [SerializeField] private CharacterMainController charMai;

    void Update() {
        charMai = MyPlayer;
        charOther = OtherPlayer;
        if (GameRuleController != null) {
            // The rule gets its per-frame update before the text countdowns and the start timeout
            // are checked.
            GameRuleController.UpdateRule();
        }

        // Each main text is hidden when its countdown reports END.
        if (MzU.ManualCountdown(ref _temp_MainText_timeShow) == (int) MzU.ManualCountDownState.END) {
            Text_mainText.gameObject.SetActive(false);
        }

        if (MzU.ManualCountdown(ref _temp_MainText_timeShow2) == (int) MzU.ManualCountDownState.END) {
            Text_mainText2.gameObject.SetActive(false);
        }

        // The start timeout is checked only in modes that require internet, and DoStartGame stops
        // it once the match starts.
        if (PvPGameConfig.PvP_current_gameMode.RequireInternet &&
        MzU.ManualCountdown(ref _temp_startTimeOut) == (int) MzU.ManualCountDownState.END ) {//time out for start game
            // Freezes game time behind the error dialog; OnDestroy restores a time scale of 1.
            Time.timeScale = 0;
            Singleton<GUIManager>.Instance.Permission_CanBackToLobby = false;
            // Both buttons of the dialog disconnect from Photon and load the lobby asynchronously.
            ConfirmBox.Init(false).AddMessageYes("Someone could not connect, returning to main menu", o => {
                PhotonNetwork.Disconnect();
                GameContext.LoadLevelAsyn("LobbyGame");
            }, null, "Ok", o => {
                PhotonNetwork.Disconnect();
                GameContext.LoadLevelAsyn("LobbyGame");
            }, null, "ERROR");
        }
    }

    void OnDestroy() {
        // Undoes the scene's global changes: timeScale goes back to 1, MzU.PlayersName is cleared
        // and the event handlers registered in Awake are reset.
        Time.timeScale = 1;
        MzU.PlayersName.Clear();
        GameUtils.EventHandlerReset();
    }

    /// <summary>
    /// Looping waiting-text tween started in Awake and killed by DoStartGame.
    /// </summary>
    private Tween _tweenTemp;

    /// <summary>
    /// With networking up, this preloads pools, hides the HUD and logs analytics, and switches to
    /// offline mode when no players are listed. Otherwise it creates only the local character from
    /// the selected hero, gives it a new Photon view ID, keeps it inactive and broadcasts it. The
    /// master then builds teams, sends every other human its bots and the full info list, and
    /// spawns its own bots directly. Without networking it goes straight to offline mode.
    /// </summary>
    public void InitGame() {
        Debug.Log("============================START GAME==========================\n" + PvPGameConfig.ToString() +
                  "_list player " + ListPlayer.Count);
        if (Singleton<INetworkingController>.Instance.IsGameNetworkInit()) {
            // Pools are sized for the mode's MaxPlayer.
            Singleton<IngamePoolObject>.Instance.Preload(PvPGameConfig.PvP_current_gameMode.MaxPlayer);
            // The HUD stays off until the intro callback in DoStartGame.
            Singleton<GUIManager>.Instance.HUD_Cotroller.SetActive(false);
            int len = 0;
            Debug.LogError("================>" + PvPGameConfig.PvP_current_gameMode.AllowPlayer + "MODE=" +
                           PvPGameConfig.PvP_current_gameMode.GameMode + "_real player=" + ListPlayer.Count);
            // Analytics are logged only in modes that allow players, keyed by the number of listed
            // players.
            if (PvPGameConfig.PvP_current_gameMode.AllowPlayer) {
                if (PvPGameConfig.PvP_current_gameMode.GameMode == PvPGameMode.PLAY_SOLO) {
                    FirebaseManager.LogEventPlaySolo(ListPlayer.Count);
                }
                else if (PvPGameConfig.PvP_current_gameMode.GameMode == PvPGameMode.PLAY) {
                    FirebaseManager.LogEventPlayBattle(ListPlayer.Count);
                }
            }

            if (ListPlayer.Count <= 0) {
                ActiveOfflineMode();
                return;
            }

            // Only the entry whose ID matches this peer creates a character here; other humans'
            // characters arrive later through SpawnOtherPlayer.
            for (int i = 0; i < ListPlayer.Count; i++) {
                CharacterMainController mainController = null;
                if (ListPlayer[i].ID == Singleton<INetworkingController>.Instance.CurrentPeerID()) {
                    //Load characterdb
                    int id = PvPGameConfig.PlayerProperties_Me.infor.SelectCharacter;
                    int skin = PvPGameConfig.PlayerProperties_Me.infor.idSkin;
                    // The prefab path is built from the selected hero id, the same scheme used for
                    // bots and remote copies.
                    GameObject chara = Instantiate(Resources.Load<GameObject>("HRs/Hero" + id), Vector3.zero,
                        Quaternion.identity) as GameObject;

                    mainController = chara.GetComponent<CharacterMainController>();
                    MyPlayer = mainController;

                    // The view ID is allocated here and stored in PlayerInfor. SpawnOtherPlayer on
                    // other clients sets its copy's view to infor.OnlineViewID, so both copies
                    // share this ID.
                    var viewId = PhotonNetwork.AllocateViewID();
                    MyPlayer.OnlineController.photonView.viewID = viewId;
                    MyPlayer.OnlineController.playerData.photonPlayer = PhotonNetwork.player;
                    MyPlayer.OnlineController.playerData.PlayerProperties = PvPGameConfig.PlayerProperties_Me;
                    MyPlayer.OnlineController.playerData.PlayerInfor.OnlineViewID = viewId;
                    MyPlayer.name = "Player_Me" + ListPlayer[i].ID;
                    Singleton<GameManager>.Instance.SetPlayer(MyPlayer.gameObject);
                    MyPlayer.OnlineController.playerData.PlayerInfor.isBot = false;
                    MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID = ListPlayer[i].ID;
                    MyPlayer.UpdateDisplayname();
                    MyPlayer.CanTakeDamageFromClient = true;
                    // Kept inactive until DoStartGame spawns it.
                    MyPlayer.gameObject.SetActive(false);
                    MyPlayer.UpdateDisplaynameColor(GameConfigurations.Instance.colorHealthPlayer);
                    PlayerOnlineInfor infor = PvPGameConfig.PlayerProperties_Me.infor;
                    MyPlayer.SetupOnlineData(infor, true);
                    
                    MyPlayer.OnlineController.SyncData();
                    // Sends this character's info to the other clients with isBot false.
                    photonPvPManager.SpawnOtherPlayer(MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID, false,
                        MyPlayer.OnlineController.playerData.PlayerInfor);
                }
            }

            len = PvPGameConfig.PvP_current_gameMode.MaxPlayer - ListPlayer.Count;
            // Only the master decides the team layout and the bots.
            if (DataManager.isMaster) {
                var allPlayer = new List<OnlinePlayerProperties>();
                allPlayer.Add(PvPGameConfig.PlayerProperties_Me);
                foreach (var p in PvPGameConfig.PlayerProperties_Others) {
                    allPlayer.Add(p);
                }
                // Teams are built from the rule's MaxPlayer and every human's properties, the
                // local player first. Each resulting entry carries an Owner_ID, which routes it in
                // the loops below.
                var allteams = MzU.MakePlayerTeam(MyGameModeRule.MaxPlayer, allPlayer);
                var _myPlayer = new List<PlayerOnlineInfor>();
                // Holds every human's info, the others first and the local player last. Each
                // recipient resyncs from this list, and GetSpawnPoint later takes team data from
                // it.
                var playerInforList = new List<PlayerOnlineInfor>();
                foreach (var p in PvPGameConfig.PlayerProperties_Others) {
                    playerInforList.Add(p.infor);
                }
                playerInforList.Add(PvPGameConfig.PlayerProperties_Me.infor);
                // For each other human, the entries that human owns get random display names and
                // are sent to that client as its bots, together with the shared info list.
                // _myPlayer is cleared and reused for each human.
                foreach (var other in PvPGameConfig.PlayerProperties_Others) {
                    _myPlayer.Clear();
                    foreach (var player in allteams) {
                        if (player.infor.Owner_ID == other.infor.OnlineID) {
                            player.infor.DisplayName = MzU.Randomname();
                            _myPlayer.Add(player.infor);
                        }
                    }
                    Debug.Log(_myPlayer.Count);
                
                    photonPvPManager.SpawnBot(other.infor.OnlineID, _myPlayer.ToArray() , playerInforList.ToArray());
                }
                // Entries that are bots owned by the local player are spawned on this client
                // directly, with the same info list.
                _myPlayer.Clear();
                foreach (var player in allteams) {
                    if (player.infor.isBot && player.infor.Owner_ID == PvPGameConfig.PlayerProperties_Me.infor.OnlineID) {
                        player.infor.DisplayName = MzU.Randomname();
                        _myPlayer.Add(player.infor);
                    }
                }
                SpawnBotAndUpdateInfor( _myPlayer.ToArray(), playerInforList.ToArray());
                Debug.Log(allPlayer.Count);
            }
        }
        else {
            Debug.Log("network not init");
            ActiveOfflineMode();
        }
    }

    /// <summary>
    /// Logs when server time is already past the respawn moment, but carries on. It then hides the
    /// character, records the kill time on its online controller, plays the team-coloured death
    /// effect and starts the countdown coroutine.
    /// </summary>
    public void RespawnCharacter(CharacterMainController character, double killTime) {
        if (DataManager.ServerTime > killTime + _config_respawnTime) {
            Debug.LogError("TIME OUT?");
        }

        character.gameObject.SetActive(false);
        character.OnlineController.SetKillTime(killTime);
        if (character.OnlineController.playerData.PlayerInfor.TeamCode ==
            MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode)
        {
            //Ally die
            SimplePool.Spawn(Singleton<IngamePoolObject>.Instance.effectAllyDie, character.transform.position,
                Quaternion.identity);
        }
        else
        {
            //Enemy die
            SimplePool.Spawn(Singleton<IngamePoolObject>.Instance.effectEnemyDie, character.transform.position,
                                  Quaternion.identity);
        }
        StartCoroutine(DoReSpawnCharacter(character, killTime));
    }

    public void RespawnCharacterOffline(CharacterMainController character, double killTime) {
        character.gameObject.SetActive(false);
        StartCoroutine(DoReSpawnCharacterOffline(character, killTime));
    }

    private IEnumerator DoReSpawnCharacter(CharacterMainController character, double killlTime) {
        // The local player loses the HUD while dead and gets it back after spawning.
        if (character == MyPlayer) {
            Singleton<GUIManager>.Instance.HUD_Cotroller.SetActive(false);
        }

        character.gameObject.SetActive(false);
        // The respawn happens at kill time plus respawn time, in server time.
        double spawnTime = killlTime + _config_respawnTime;
        double systemTime = DataManager.ServerTime;
        float cd = (float) (spawnTime - systemTime);
        // Waits in steps of at most one second and re-reads server time after each step, so the
        // countdown text updates every second and follows server time. Example: killed at 100.0
        // with a respawn time of 3, and starting at 100.2: one wait leaves 1.8, shown as 1s;
        // another leaves 0.8, shown as 0s; a wait of 0.8 reaches 0 and hides the text.
        while (cd > 0) {
            if (cd >= 1) {
                yield return Yielders.Get(1f);
            }
            else {
                yield return Yielders.Get(cd);
            }

            systemTime = DataManager.ServerTime;
            cd = (float) (spawnTime - systemTime);
            if (character == MyPlayer) {
                if (cd <= 0) {
                    SetMainText2("RESPAWN IN <color=red>" + ((int) cd).ToString() + "s</color>", Color.white, 1, false);
                }
                else {
                    SetMainText2("RESPAWN IN <color=red>" + ((int) cd).ToString() + "s</color>", Color.white, 1);
                }
            }
        }

        // The immunity end is kill time plus immunity time. With both at 3, it equals the respawn
        // moment, so DoSpawnCharacter waits nothing; immunity lasts only when ImmunityTime exceeds
        // RespawnTime.
        SpawnCharacter(character, true, killlTime + _config_immunityTime);
        if (character == MyPlayer) {
            Singleton<GUIManager>.Instance.HUD_Cotroller.SetActive(true);
        }
    }

    /// <summary>
    /// Offline version: a single wait on local Time.time, then a spawn with no end time, so
    /// DoSpawnCharacter applies the full immunity time.
    /// </summary>
    private IEnumerator DoReSpawnCharacterOffline(CharacterMainController character, double killlTime) {
        character.gameObject.SetActive(false);
        double spawnTime = killlTime + _config_respawnTime;
        double systemTime = Time.time;
        float cd = (float) (spawnTime - systemTime);
        if (cd > 0) {
            yield return Yielders.Get(cd);
        }

        SpawnCharacter(character, true);
    }

    /// <summary>
    /// Places, resets and optionally activates a character. In TRAINING, only characters carrying
    /// the bot AI component go back to their stored spawn point, and the others stay where they
    /// are. In other modes the position comes from GetSpawnPoint, is stored as the spawn point, and
    /// the online sync is reset. HP is always reset and damage switched off, and ActiveCharacter
    /// switches damage back on after the immunity wait.
    /// </summary>
    public void SpawnCharacter(CharacterMainController character, bool active = true,
        double SpawnEndTimeInput = double.NegativeInfinity) {
        if (MyPvPGameMode == PvPGameMode.TRAINING)
        {
            if (character.GetComponent<OnlineBotAIMainController>() != null)
            {
                character.SpawnPoint_Get();
            }
        }
        else
        {
            // The spawn point is shifted down by GameConst.OFFSET_CHARACTER on both y and z.
            character.transform.position = GetSpawnPoint(character) - new Vector3(0, GameConst.OFFSET_CHARACTER, GameConst.OFFSET_CHARACTER);
            character.SpawnPoint_set();
            character.SetDirectionStart();
            character.OnlineController.ResetSync();
        }

        character.ResetHP();
        character.SetCanTakeDamage(false);
        if (active) {
            ActiveCharacter(character, SpawnEndTimeInput);
        }
        else {
            character.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The coroutine runs on this manager, not on the character. It keeps running if the character
    /// is deactivated meanwhile, as DoStartGame does, and it reactivates the character when it
    /// finishes.
    /// </summary>
    public void ActiveCharacter(CharacterMainController character, double SpawnEndTimeInput = double.NegativeInfinity) {
        character.gameObject.SetActive(true);
        StartCoroutine(DoSpawnCharacter(character, SpawnEndTimeInput));
    }

    /// <summary>
    /// With no end time the full immunity time is waited. With one, the wait is EndTimeInput minus
    /// server time, and nothing is waited once that is zero or below.
    /// </summary>
    private IEnumerator DoSpawnCharacter(CharacterMainController character,
        double EndTimeInput = double.NegativeInfinity) {
        if (EndTimeInput == double.NegativeInfinity) {
            yield return Yielders.Get(_config_immunityTime);
        }
        else {
            // Example: an end time of 103 and a server time of 100 give a wait of 3.
            double _waitTime = EndTimeInput - DataManager.ServerTime;
            if (_waitTime > 0) {
                yield return Yielders.Get((float) _waitTime);
            }
        }

        // A character destroyed during the wait compares equal to null in Unity, so nothing is
        // touched in that case.
        if (character != null) {
            character.gameObject.SetActive(true);
            character.SetCanTakeDamage(true);
            // The event object is a shared instance whose character field is overwritten before
            // each raise, so handlers must read it during the call.
            GameEvent.PvPEvent.CharacterSpawn.Instance.character = character;
            GameUtils.RaiseMessage(GameEvent.PvPEvent.CharacterSpawn.Instance);
            // The kill time stored by RespawnCharacter is replaced with MzU.StopValue.
            character.OnlineController.SetKillTime(MzU.StopValue);
        }
    }

    /// <summary>
    /// Copy of the latest player info list. GetSpawnPoint copies team data from the matching entry
    /// and then removes it, so each entry is applied at most once.
    /// </summary>
    private List<PlayerOnlineInfor> NewInfor;

    /// <summary>
    /// Works in two passes. First, each received info is resynced into the local player and its
    /// stored properties when its OnlineID is ours; otherwise it goes into matching characters in
    /// OtherPlayer and matching entries of PlayerProperties_Others. Second, each bot info gets a
    /// new character built from its SelectCharacter, with a new view ID, bot AI and a broadcast to
    /// the other clients.
    /// </summary>
    public void SpawnBotAndUpdateInfor(PlayerOnlineInfor[] bot_infors, PlayerOnlineInfor[] newInfor) {
        NewInfor = new List<PlayerOnlineInfor>(newInfor);
        foreach (var infor in newInfor) {
            if (MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == infor.OnlineID) {
                MyPlayer.OnlineController.playerData.PlayerInfor.Resync(infor);
                PvPGameConfig.PlayerProperties_Me.infor.Resync(infor);
            }
            else {
                foreach (var character in OtherPlayer) {
                    if (character.OnlineController.playerData.PlayerInfor.OnlineID == infor.OnlineID) {
                        character.OnlineController.playerData.PlayerInfor.Resync(infor);
                        continue;
                    }
                }

                foreach (var bot in PvPGameConfig.PlayerProperties_Others) {
                    if (bot.infor.OnlineID == infor.OnlineID) {
                        bot.infor.Resync(infor);
                        continue;
                    }
                }
            }
        }
        // Each bot's info starts from the local player's character, level and grade and is then
        // resynced from the received entry, so whatever Resync copies overrides those starting
        // values.
        for (int i = 0; i < bot_infors.Length; i++) {
            PlayerOnlineInfor infor = bot_infors[i];
            PlayerOnlineInfor bot_infor = new PlayerOnlineInfor();
            PlayerOnlineInfor _myInfor = MyPlayer.OnlineController.playerData.PlayerInfor;
            CharacterMainController bot = Instantiate(
                Resources.Load<GameObject>("HRs/Hero" + infor.SelectCharacter), Vector3.zero,
                Quaternion.identity).GetComponent<CharacterMainController>();
            bot.gameObject.name = "BOT" + i;
            bot_infor.SelectCharacter = _myInfor.SelectCharacter;
            bot_infor.OnlineID = infor.OnlineID;
            bot_infor.LevelCharacter = _myInfor.LevelCharacter;
            bot_infor.GradeCharacter = _myInfor.GradeCharacter;
            bot_infor.Resync(infor);
            // A fresh view ID is stored in the bot's info so that remote copies created by
            // SpawnOtherPlayer can take the same ID.
            bot.OnlineController.photonView.viewID = PhotonNetwork.AllocateViewID();
            bot.OnlineController.playerData.PlayerInfor = bot_infor;
            bot.OnlineController.playerData.PlayerInfor.OnlineViewID = bot.OnlineController.photonView.viewID;
            bot.OnlineController.playerData.PlayerInfor = bot_infor;
            AddComponentBot(bot);
            bot.UpdateCharacterColor(Color.black);
            bot.OnlineController.SyncData();
            // Tracked so DoStartGame can pause and resume its AI around the intro.
            botPlayers.Add(bot);
            photonPvPManager.SpawnOtherPlayer(bot_infor.OnlineID, true, bot.OnlineController.playerData.PlayerInfor);
        }
    }

    /// <summary>
    /// Builds this client's copy of a remote human or bot from its SelectCharacter prefab and
    /// registers it through UpdateOtherPlayer, which can also trigger the ready check. The view ID
    /// is copied from the info only while connected to Photon.
    /// </summary>
    public void SpawnOtherPlayer(int playerID, bool isBot, PlayerOnlineInfor infor) {
        Debug.LogError("Spawn Other Player...");
        GameObject sample = Resources.Load<GameObject>("HRs/Hero" + infor.SelectCharacter);
        CharacterMainController character
            = Instantiate(sample, Vector3.zero, Quaternion.identity).GetComponent<CharacterMainController>();
        UpdateOtherPlayer(character, playerID, isBot, infor);
        if (PhotonNetwork.connected) {
            character.OnlineController.photonView.viewID = infor.OnlineViewID;
        }
        character.gameObject.name = "OTHER" + character.gameObject.name;
        character.isRealPlayer = false;
    }
    
    /// <summary>
    /// Bot AI for networked bots: random moves when free, using the origin as the random move
    /// target, and moving away from damage.
    /// </summary>
    public void AddComponentBot(CharacterMainController bot) {
        var botController = bot.gameObject.AddComponent<OnlineBotAIMainController>();
        botController.canMoveRandom = true;
        botController.randomMoveType = CharacterAIMainController.RandomMoveType.OnFree;
        botController.randomMove_useTarget = true;
        botController.randomMove_targetVector = Vector3.zero;
        botController.CanAutoMoveAwayFromDamage = true;
    }

    /// <summary>
    /// Sets up a single-device match. It creates the local player from the saved hero selection at
    /// its team spawn with OnlineID 1, disables its online controller, registers its movement,
    /// avatar and HUD, and hands it to GameManager. In TRAINING it adds three static solo bots and
    /// one chasing bot. The start event and the rule begin at once, with no intro.
    /// </summary>
    private void ActiveOfflineMode() {
        Debug.LogError("active Offline");
        int selectID = DataManager.GetHeroSelected();

        CharacterData _characterData = DataManager.GetCharacterData(selectID);
        Hero _myHero = GameDB.Instance.heroStatManager.GetHeroByID(selectID);

        //load hero
        GameObject heroPrefab = Resources.Load("HRs/Hero" + selectID, typeof(GameObject)) as GameObject;
        GameObject staticCharacter = Instantiate(heroPrefab, Vector3.zero, Quaternion.identity);
        CharacterMainController mainController = staticCharacter.GetComponent<CharacterMainController>();
        MyPlayer = mainController;
        //spawn at team
        MyPlayer.transform.position = GetSpawnPoint(MyPlayer);
        MyPlayer.SetDirectionStart();
        //set ID
        MyPlayer.OnlineController.playerData.PlayerProperties = PvPGameConfig.PlayerProperties_Me;
        MyPlayer.OnlineController.playerData.PlayerInfor.isBot = false;
        MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID = 1;
        MyPlayer.SetCanTakeDamage(true);
        // With the online controller disabled, no Photon sync runs for the offline player.
        MyPlayer.OnlineController.enabled = false;

        var infor = PvPGameConfig.PlayerProperties_Me.infor;
        Debug.Log(infor.idWeapon+ ":"+ infor.SelectCharacter);
        MyPlayer.SetupOnlineData(infor, true);
        MyPlayer.UpdateDisplayname();
        ObjectMoveController.AddObjectMove(MyPlayer.MoveController);
        Singleton<GUIManager>.Instance.panelAvatarController.AddAllyAvatar(infor.DisplayName, MyPlayer, infor.SelectCharacter, infor.idSkills);
        Singleton<GameManager>.Instance.SetPlayer(MyPlayer.gameObject);
        Singleton<GUIManager>.Instance.HUD_Cotroller.SetActive(true);
        if (Panel_cd != null) {
            Panel_cd.gameObject.SetActive(false);
        }

        team_me.Add(MyPlayer);

        Debug.LogError(MyPvPGameMode);
        if (MyPvPGameMode == PvPGameMode.TRAINING) {
            // These bots use hero prefabs 4 to 6 and solo spawn spots 0 to 2, all with the local
            // player's info.
            for (int i = 0; i < 3; i++) {
                SpawnOfflineBot(i + 4, i, infor);
            }

            // An extra bot built from the player's own hero, which moves to and attacks MyPlayer;
            // it ends up with team code 3 and OnlineID 3.
            CharacterMainController bot
                = Instantiate(heroPrefab, Vector3.zero, Quaternion.identity).GetComponent<CharacterMainController>();
            bot.gameObject.name = "BOT";
            bot.OnlineController.playerData.PlayerInfor.isBot = true;
            bot.UpdateCharacterColor(Color.black);
            bot.SetDirectionStart();
            bot.OnlineController.playerData.PlayerInfor.TeamCode = 1;
            bot.OnlineController.playerData.PlayerInfor.TeamCode = 3;
            bot.transform.position = GetSpawnPoint(bot);
            bot.OnlineController.playerData.PlayerInfor.OnlineID = 3;
            bot.UpdateDisplaynameColor(GameConfigurations.Instance.colorHealthEnemy);
            bot.gameObject.layer = (int) Layer.Enemy;
            bot.CanTakeDamageFromClient = false;
            bot.SetCanTakeDamage(true);
            bot.SetupOnlineData(infor, false);
            bot.OnlineController.enabled = false;
            var botcontroller = bot.gameObject.AddComponent<OnlineBotAIMainController>();
            botcontroller.CanMove = true;
            botcontroller.CanUpdateAttack = true;
            botcontroller.SetAttackTargets(new[] {
                MyPlayer.transform
            });
            botcontroller.canAutoMoveToAttackTarget = true;
            team_other.Add(bot);
            ObjectMoveController.AddObjectMove(bot.MoveController);
        }

        // The start event and rule start happen here at once, whereas the networked path waits for
        // the intro callback.
        GameUtils.RaiseMessage(GameEvent.PvPEvent.StartGame.Instance);
        if (GameRuleController != null) {
            GameRuleController.StartGameRule();
        }

        Singleton<GUIManager>.Instance.miniMap.ActiveMap();
        Singleton<GUIManager>.Instance.panelAvatarController.AddEnemyAvatar(infor.DisplayName, null, infor.SelectCharacter, infor.idSkills);
    }

    /// <summary>
    /// Creates a stationary bot for offline play at SpawnPosSolo[spawnID]. It attacks MyPlayer but
    /// doesn't move, use skills, auto-update its config or retreat, and it gets a random AI style.
    /// Each such bot has OnlineID 2 and team code -1 and is added to OtherPlayer, team_other and
    /// PlayersTeam.
    /// </summary>
    public CharacterMainController SpawnOfflineBot(int idHero, int spawnID, PlayerOnlineInfor infor) {
        GameObject heroPrefab = Resources.Load("HRs/Hero" + idHero, typeof(GameObject)) as GameObject;
        CharacterMainController bot = Instantiate(heroPrefab, Vector3.zero, Quaternion.identity).GetComponent<CharacterMainController>();
        bot.gameObject.name = "BOT";
        bot.OnlineController.playerData.PlayerInfor.isBot = true;
        bot.UpdateCharacterColor(Color.black);
        var botcontroller = bot.gameObject.AddComponent<OnlineBotAIMainController>();
        bot.transform.position = SpawnPosSolo[spawnID].position;
        // //set ID

        OtherPlayer.Add(bot);
        bot.OnlineController.playerData.PlayerInfor.OnlineID = 2;
        bot.UpdateDisplaynameColor(GameConfigurations.Instance.colorHealthEnemy);

        bot.gameObject.layer = (int) Layer.Enemy;
        bot.CanTakeDamageFromClient = true;
        bot.SetCanTakeDamage(true);
        bot.SetupOnlineData(infor, false);
        ObjectMoveController.AddObjectMove(bot.MoveController);
        Singleton<GUIManager>.Instance.panelAvatarController.AddEnemyAvatar(infor.DisplayName, bot, infor.SelectCharacter, infor.idSkills);

        if (botcontroller != null) {
            bot.SpawnPoint_set(SpawnPosSolo[spawnID].position);
            botcontroller.SetAttackTargets(new[] {
                MyPlayer.transform
            });
            botcontroller.CanMove = false;
            botcontroller.CanUpdateAttack = true;
            botcontroller.CanUpdateAttack_UseSkill = false;
            botcontroller.canAutoMoveToAttackTarget = false;
            botcontroller.CanAutoUpdateConfig = false;
            botcontroller.CanAutoMoveAwayWhenLowHP = false;
            botcontroller.canMoveRandom = false;
            botcontroller.SetRandomMove(false);
            botcontroller.SetStyle(GameDB.Instance.aiStyleManager.getRandomAIStyle());
        }


        // Team code -1 puts all offline bots under one PlayersTeam key, so a lookup for teams
        // other than the player's finds them whenever the player's code is not -1.
        bot.OnlineController.playerData.PlayerInfor.TeamCode = -1;
        List<CharacterMainController> list;
        if (!PlayersTeam.TryGetValue(bot.OnlineController.playerData.PlayerInfor.TeamCode, out list)) {
            list = new List<CharacterMainController>();
            PlayersTeam[bot.OnlineController.playerData.PlayerInfor.TeamCode] = list;
        }
        // The bot's online controller is disabled, as it is for the offline player.
        bot.OnlineController.enabled = false;
        list.Add(bot);
        team_other.Add(bot);

        return bot;
    }

    /// <summary>
    /// Registers a remote character as a bot or a human. Bots, and characters with an AIController,
    /// take syncInfor as it is, marked as bot. Humans get their stored properties from
    /// PlayerProperties_Others, their Photon player, and syncInfor with OnlineID set to that
    /// player's ID. Without a Photon player the method returns before adding the character or
    /// checking readiness. Both kinds go into OtherPlayer inactive.
    /// </summary>
    public void UpdateOtherPlayer(CharacterMainController character, int i, bool isBot, PlayerOnlineInfor syncInfor) {
        CharacterMainController temp = character;
        if (temp.AIController != null || isBot) {
            temp.OnlineController.playerData.PlayerInfor.OnlineID = i;
            temp.gameObject.SetActive(false);
            temp.OnlineController.playerData.PlayerInfor = syncInfor;
            temp.OnlineController.playerData.PlayerInfor.isBot = true;
            temp.UpdateDisplayname();
            OtherPlayer.Add(temp);
            temp.CanTakeDamageFromClient = true;
            //the local bot
            if (temp.AIController == null) {
                Debug.Log("local bot");
                temp.CanTakeDamageFromClient = true;
            }
        }
        else {
            for (int v = 0; v < PvPGameConfig.PlayerProperties_Others.Count; v++) {
                if (PvPGameConfig.PlayerProperties_Others[v].infor.OnlineID == i) {
                    temp.OnlineController.playerData.PlayerProperties = PvPGameConfig.PlayerProperties_Others[v];
                }
            }
            //Other player
            temp.name = temp.OnlineController.playerData.PlayerInfor.PlayerName;
            var player = Singleton<INetworkingController>.Instance.GetPlayerByID(i);
            if (player == null) {
                Debug.Log("null data");
                return;
            }
            temp.OnlineController.playerData.photonPlayer = player;
            {
                temp.OnlineController.playerData.PlayerInfor.isBot = false;
                temp.CanTakeDamageFromClient = false;
                temp.OnlineController.playerData.PlayerInfor = syncInfor;
                temp.OnlineController.playerData.PlayerInfor.OnlineID = player.ID;
            }
            temp.gameObject.SetActive(false);
            temp.UpdateDisplayname();
            if (OtherPlayer == null) {
                OtherPlayer = new List<CharacterMainController>();
            }

            OtherPlayer.Add(temp);
        }

        PlayerOnlineInfor infor = temp.OnlineController.playerData.PlayerInfor;
        Debug.Log("============>OTHER PLAYER " + OtherPlayer.Count + "/TOTAL PLAYER =" +
                  PvPGameConfig.PvP_current_gameMode.MaxPlayer);
        // Ready check: once OtherPlayer holds exactly MaxPlayer minus one characters, the local
        // status becomes PlayGame and is published in the Photon player properties. Example: with
        // MaxPlayer 6, it fires when the fifth other character arrives.
        if (OtherPlayer.Count == PvPGameConfig.PvP_current_gameMode.MaxPlayer - 1) {
            Debug.Log("======START GAME:READY TO PLAY========");
            PvPGameConfig.PlayerProperties_Me.status = PlayerOnlineStatus.PlayGame;
            PvPGameConfig.SetPlayerProperties(PhotonNetwork.player, PvPGameConfig.PlayerProperties_Me);
            // When offline in a mode that allows no players, the properties handler is called
            // directly with null.
            if (!PhotonNetwork.connected && !PvPGameConfig.PvP_current_gameMode.AllowPlayer) {
                PhotonPvPManager.Instance.OnPhotonPlayerPropertiesChanged(null);
            }
        }
    }

    /// <summary>
    /// Starts the match at a shared start time and gives the clock the same time.
    /// </summary>
    public void PublicStartGame(double startTime) {
        DoStartGame(startTime);
        UI_clock.SetStartTime(startTime);
    }

    /// <summary>
    /// Closes the waiting UI and cancels the start timeout. It then spawns the local player and
    /// every other character, sorts them into team_me or team_other by team code with colours,
    /// layers and avatars, and sets AI targets. Bots stay paused until the intro finishes; the
    /// intro callback shows the HUD, raises StartGame, starts the rule and resumes them.
    /// </summary>
    private void DoStartGame(double startTime) {
        if (Panel_cd != null) {
            Panel_cd.gameObject.SetActive(false);
        }

        if (_tweenTemp != null) {
            _tweenTemp.Kill();
        }

        _temp_startTimeOut = MzU.StopValue;
        Panel_introIngame.Prepare();
        Debug.Log("<color=yellow>=========== START GAME ====================</color>");
        Singleton<GUIManager>.Instance.miniMap.ActiveMap();
        //start game
        team_me = new List<CharacterMainController>();
        team_other = new List<CharacterMainController>();
        // The local player is spawned with no end time, so it gets the full immunity wait.
        SpawnCharacter(MyPlayer);
        team_me.Add(MyPlayer);
        // Online data is set up after spawning: true for the local player here, false for the
        // others below.
        MyPlayer.SetupOnlineData(MyPlayer.OnlineController.playerData.PlayerInfor, true);
        myTeamCode = MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode;
        ObjectMoveController.AddObjectMove(MyPlayer.MoveController);
        Singleton<GUIManager>.Instance.panelAvatarController.AddAllyAvatar(MyPlayer.OnlineController.playerData.PlayerInfor.DisplayName, MyPlayer, MyPlayer.OnlineController.playerData.PlayerInfor.SelectCharacter, MyPlayer.OnlineController.playerData.PlayerInfor.idSkills);
        foreach (CharacterMainController player in OtherPlayer) {
            // Each other character is spawned, which activates it and starts its immunity
            // coroutine, and is then set inactive right away. That coroutine runs on this manager
            // and makes the character active again once the immunity time has passed.
            SpawnCharacter(player);
            if (player.OnlineController.playerData.PlayerInfor.TeamCode ==
                MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode) {
                player.UpdateDisplaynameColor(GameConfigurations.Instance.colorHealthAlly);
                player.gameObject.layer = (int) Layer.Player;
                team_me.Add(player);
                player.gameObject.SetActive(false);
                Singleton<GUIManager>.Instance.panelAvatarController.AddAllyAvatar(player.OnlineController.playerData.PlayerInfor.DisplayName, player, player.OnlineController.playerData.PlayerInfor.SelectCharacter, player.OnlineController.playerData.PlayerInfor.idSkills);
            }
            else {
                player.UpdateDisplaynameColor(GameConfigurations.Instance.colorHealthEnemy);
                player.gameObject.layer = (int) Layer.Enemy;
                team_other.Add(player);
                player.gameObject.SetActive(false);
                Singleton<GUIManager>.Instance.panelAvatarController.AddEnemyAvatar(player.OnlineController.playerData.PlayerInfor.DisplayName, player, player.OnlineController.playerData.PlayerInfor.SelectCharacter, player.OnlineController.playerData.PlayerInfor.idSkills);
            }
            player.SetupOnlineData(player.OnlineController.playerData.PlayerInfor, false);
            ObjectMoveController.AddObjectMove(player.MoveController); 
        }
        //reset Ai after InActive list player
        UpdateAITargets();
        Panel_introIngame.ShowPlayerInfor(team_me, Panel_introIngame.Panel_playerInfors.ToArray());
        Panel_introIngame.ShowPlayerInfor(team_other, Panel_introIngame.Panel_enemiesInfors.ToArray());
        // Bots created by this client are held still during the intro.
        foreach (var p in botPlayers) {
            var bot = p.GetComponent<OnlineBotAIMainController>();
            if (bot != null) {
                bot.CanUpdate = false;
            }
        }
        // The callback given to the intro holds back the HUD, the StartGame event, the rule start
        // and the bot updates.
        Panel_introIngame.ShowIntro(startTime,()=> {
            Singleton<GUIManager>.Instance.HUD_Cotroller.SetActive(true);
            SetTextInGame(true);
            GameUtils.RaiseMessage(GameEvent.PvPEvent.StartGame.Instance);
            if (GameRuleController != null) {
                GameRuleController.StartGameRule();
            }
            foreach (var p in botPlayers) {
                var bot = p.GetComponent<OnlineBotAIMainController>();
                if (bot != null) {
                    bot.CanUpdate = true;
                }
            }
        });
    }

    /// <summary>
    /// For each bot in OtherPlayer that has an AIController, targets every character whose team
    /// code differs from its own, enables movement and attacks, and picks a random AI style. Bots
    /// without an AIController are skipped.
    /// </summary>
    public void UpdateAITargets() {
        foreach (CharacterMainController player in OtherPlayer) {
            if (player.OnlineController.playerData.PlayerInfor.isBot) {
                var Targets = new List<Transform>();
                var team_my =
                GetCharacterByTeam(player.OnlineController.playerData.PlayerInfor.TeamCode , false);
                foreach (var t in team_my) {
                    Targets.Add(t.transform);
                }

                if (player.AIController != null) {
                    player.AIController.SetAttackTargets(Targets.ToArray());
                    player.AIController.CanMove = true;
                    player.AIController.CanUpdateAttack = true;
                    player.AIController.SetStyle(
                        GameDB.Instance.aiStyleManager.getRandomAIStyle()
                    );
                }
            }
        }
    }

    /// <summary>
    /// Finds a character's spawn position and records its team. A matching entry in NewInfor is
    /// copied into its info (team code, index, owner team and owner ID) and then removed.
    /// isSameTeamWithMe compares the owner team, or the team code when the owner team is -1, with
    /// MyPlayer's team. The point comes from the left set for MyPlayer's team code and the right
    /// set otherwise, at TeamIndex, with z set to 0. Example: my team 1, character team 2 and index
    /// 0 give SpawnPosRights[0].
    /// </summary>
    private Vector3 GetSpawnPoint(CharacterMainController character) {
        PlayerOnlineInfor pi = null;
        if (NewInfor != null && NewInfor.Count > 0) {
            foreach (var p in NewInfor) {
                if (character.OnlineController.playerData.PlayerInfor.OnlineID == p.OnlineID) {
                    pi = p;
                    character.OnlineController.playerData.PlayerInfor.TeamCode = p.TeamCode;
                    character.OnlineController.playerData.PlayerInfor.TeamIndex = p.TeamIndex;
                    character.OnlineController.playerData.PlayerInfor.Owner_TeamCode = p.Owner_TeamCode;
                    character.OnlineController.playerData.PlayerInfor.Owner_ID = p.Owner_ID;
                    break;
                }
            }
        }

        // Because the used entry is removed, a later call for the same character keeps the values
        // copied now.
        if (pi != null) {
            NewInfor.Remove(pi);
            pi = null;
        }
        Transform[] arr;
        if (character.OnlineController.playerData.PlayerInfor.Owner_TeamCode != -1) {
            character.OnlineController.isSameTeamWithMe = character.OnlineController.playerData.PlayerInfor.Owner_TeamCode ==
                                                          MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode;
        }
        else {
            character.OnlineController.isSameTeamWithMe = character.OnlineController.playerData.PlayerInfor.TeamCode ==
                                                          MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode;
        }
        if (character.OnlineController.playerData.PlayerInfor.TeamCode == MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode) {
            arr = SpawnPosLefts;
        }
        else {
            arr = SpawnPosRights;
        }
        List<CharacterMainController> list;
        if (!PlayersTeam.TryGetValue(character.OnlineController.playerData.PlayerInfor.TeamCode, out list)) {
            list = new List<CharacterMainController>();
            PlayersTeam[character.OnlineController.playerData.PlayerInfor.TeamCode] = list;
        }
        // The character is added to its team's list on every call, respawns included.
        list.Add(character);
        // TeamIndex must fall within the chosen array, or this throws.
        Vector3 result = arr[character.OnlineController.playerData.PlayerInfor.TeamIndex].position;
        result.z = 0;
        return result;
    }

    /// <summary>
    /// Searches OtherPlayer in order and returns the first character with that OnlineID, skipping
    /// null or destroyed entries, or null if none matches. Offline bots all share OnlineID 2, so
    /// the first of them is returned for 2.
    /// </summary>
    public CharacterMainController GetOtherCharacterByID(int ID) {
        for (int i = 0; i < OtherPlayer.Count; i++) {
            CharacterMainController temp = OtherPlayer[i];
            if (temp != null && temp.OnlineController.playerData.PlayerInfor.OnlineID == ID) {
                return temp;
            }
        }

        return null;
    }

    /// <summary>
    /// With sameTeam, returns the list for teamID alone; otherwise returns every other team's list
    /// joined in dictionary order. Example: keys 1, 2 and -1, with teamID 1 and sameTeam false,
    /// give teams 2 and -1. The result is a new list, empty when nothing matches.
    /// </summary>
    public List<CharacterMainController> GetCharacterByTeam(int teamID, bool sameTeam = true) {
        var result = new List<CharacterMainController>();
        Dictionary<int, List<CharacterMainController>>.KeyCollection keys = PlayersTeam.Keys;
        foreach (int team in keys) {
            bool flag = sameTeam ? team == teamID : !(team == teamID);
            if(flag) {
                List<CharacterMainController> list;
                if (PlayersTeam.TryGetValue(team, out list)) {
                    result.AddRange(list);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Reads MyPlayer, so the local player must exist.
    /// </summary>
    public int MyTeamID {
        get { return MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode; }
    }

    /// <summary>
    /// Allies and everyone else, both relative to MyPlayer's team code.
    /// </summary>
    public void GetCharacterByTeam(out List<CharacterMainController> team_my, out List<CharacterMainController> team_other)
    {
        team_my = GetCharacterByTeam(MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode);
        team_other = GetCharacterByTeam(MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode, false);
    }

    /// <summary>
    /// Calls DoubleDamage on the weapon of the local player and of every character in OtherPlayer,
    /// offline bots included.
    /// </summary>
    public void DoubleDamage()
    {
        MyPlayer.WeaponController.DoubleDamage();
        for (int i = 0; i < OtherPlayer.Count; i++) {
            OtherPlayer[i].WeaponController.DoubleDamage();
        }
    }
    /// <summary>
    /// End-of-round presentation. If the player object is active, camera follow stops and the
    /// camera moves to one unit above the player at orthographic size 2, both over 0.5 s after a
    /// 0.5 s delay. The HUD is hidden, bot AI paused and every character disabled, with win or lose
    /// animations by score; a draw plays the win animation for both teams. Analytics run in
    /// player-enabled modes. EndGame is then raised with both teams and each team's first-member
    /// code, so neither list may be empty.
    /// </summary>
    public void EndControllerAndPlayEmotion(int score_MyTeam, int score_OtherTeam)
    {
        SetMainText2(String.Empty, Color.white, 0, false);
        var team_lose = new List<CharacterMainController>();
        var team_win = new List<CharacterMainController>();
        if (Singleton<GameManager>.Instance.player.gameObject.activeInHierarchy) {
            Singleton<GameManager>.Instance.cam2D.enabled = false;
            var pos = Singleton<GameManager>.Instance.player.position + new Vector3(0, 1, 0);
            pos.z = Singleton<GameManager>.Instance.cam2D.GameCamera.transform.position.z;
            Singleton<GameManager>.Instance.cam2D.GameCamera.transform.DOMove(pos, 0.5f).SetDelay(0.5f);
            Singleton<GameManager>.Instance.cam2D.GameCamera.DOOrthoSize(2f, 0.5f).SetDelay(0.5f);
            Singleton<GameManager>.Instance.player.GetComponent<RendersController>().renderCanDisable.SetActive(false);
        }
        Singleton<GUIManager>.Instance.HUD_Cotroller.SetActive(false);
        if (score_MyTeam != score_OtherTeam) {
            if (PvPGameConfig.PvP_current_gameMode.AllowPlayer) {
                ////Firebase win loss
                if (PvPGameConfig.PvP_current_gameMode.GameMode == PvPGameMode.PLAY_SOLO) {
                    
                    if (score_MyTeam > score_OtherTeam) {
                        FirebaseManager.LogEventWinSolo();
                    }
                    else {
                        FirebaseManager.LogEventLoseSolo();
                    }
                }
                else if (PvPGameConfig.PvP_current_gameMode.GameMode == PvPGameMode.PLAY) {
                    
                    if (score_MyTeam > score_OtherTeam) {
                        FirebaseManager.LogEventWinBattle();
                    }
                    else {
                        FirebaseManager.LogEventLoseBattle();
                    }
                }
            }
            // The winner and loser lists are the live team lists, not copies.
            if (score_MyTeam > score_OtherTeam) {
                team_win = Team_me;
                team_lose = Team_other;
            }
            else {
                team_win = Team_other;
                team_lose = Team_me;
            }
            //do while waiting
            foreach (var c in team_win) {
                var att = c.GetComponent<OnlineBotAIMainController>();
                if (att != null) {
                    att.CanUpdate = false;
                }
                c.DisableAll();
                c.AnimWin();
            }
            foreach (var c in team_lose) {
                var att = c.GetComponent<OnlineBotAIMainController>();
                if (att != null) {
                    att.CanUpdate = false;
                }
                c.DisableAll();
                c.AnimLose();
            }
        }
        else {
            // A draw still puts the allies in team_win and the enemies in team_lose for the event.
            team_win = Team_me;
            team_lose = Team_other;
            foreach (var c in team_me) {
                var att = c.GetComponent<OnlineBotAIMainController>();
                if (att != null) {
                    att.CanUpdate = false;
                }
                c.DisableAll();
                c.AnimWin();
            }
            foreach (var c in team_other) {
                var att = c.GetComponent<OnlineBotAIMainController>();
                if (att != null) {
                    att.CanUpdate = false;
                }
                c.DisableAll();
                c.AnimWin();
            }

            if (PvPGameConfig.PvP_current_gameMode.AllowPlayer) {
                ////Firebase win loss
                if (PvPGameConfig.PvP_current_gameMode.GameMode == PvPGameMode.PLAY_SOLO) {
                    FirebaseManager.LogEventDrawSolo();
                }
                else if (PvPGameConfig.PvP_current_gameMode.GameMode == PvPGameMode.PLAY) {
                    FirebaseManager.LogEventDrawBattle();
                }
            }
        }

        GameEvent.PvPEvent.EndGame.Instance.team_lose = team_lose;
        GameEvent.PvPEvent.EndGame.Instance.team_win = team_win;
        GameEvent.PvPEvent.EndGame.Instance.teamID_win = team_win[0].OnlineController.playerData.PlayerInfor.TeamCode;
        GameEvent.PvPEvent.EndGame.Instance.teamID_lose = team_lose[0].OnlineController.playerData.PlayerInfor.TeamCode;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.EndGame.Instance);
    }

    private float GetCurrentCamOffset() {
        return Singleton<GameManager>.Instance.cam2D.OffsetY;
    }

    private void SetCurrentCamOffset(float value) {
        Singleton<GameManager>.Instance.cam2D.OffsetY = value;
    }

    /// <summary>
    /// Scores come from the rule, or 0 without one.
    /// </summary>
    public int GetMyTeamScore() {
        if (GameRuleController != null) {
            return GameRuleController.GetMyTeamScore();
        }

        return 0;
    }

    public int GetOtherTeamScore() {
        if (GameRuleController != null) {
            return GameRuleController.GetOtherTeamScore();
        }

        return 0;
    }

    /// <summary>
    /// Turns an existing character into a bot on this client, unless it already has the bot AI. The
    /// bot targets every character outside its team, moves, attacks, moves away from damage and
    /// takes a random style. Its Photon view is transferred to the master client, and CanControlHP
    /// is set on this client.
    /// </summary>
    public void MakeBOT(CharacterMainController _controller) {
        if (_controller.GetComponent<OnlineBotAIMainController>() != null) {
            return;
        }

        var botcontroller = _controller.gameObject.AddComponent<OnlineBotAIMainController>();
        botcontroller.randomMoveType = CharacterAIMainController.RandomMoveType.OnFree;
        var Targets = new List<Transform>();
        var team_my = Instance.GetCharacterByTeam(botcontroller.CharacterController.OnlineController.playerData.PlayerInfor.TeamCode, false);
        foreach (var t in team_my) {
            Targets.Add(t.transform);
        }

        botcontroller.SetAttackTargets(Targets.ToArray());
        botcontroller.CanMove = true;
        botcontroller.CanUpdateAttack = true;
        botcontroller.SetStyle(GameDB.Instance.aiStyleManager.getRandomAIStyle());
        botcontroller.CanAutoMoveAwayFromDamage = true;
        botcontroller.CharacterController.CanTakeDamageFromClient = true;
        
        _controller.OnlineController.photonView.TransferOwnership(PhotonNetwork.masterClient);
        _controller.OnlineController.CanControlHP = true;
    }

    /// <summary>
    /// Shows the end of the match. The local hero model is set up on the stand with its grade
    /// circle, skin and weapon, all characters are disabled, and the model plays win or lose.
    /// Experience is then worked out, the network side is told, and the outro is given the
    /// end-panel callback. The room is left and Photon disconnected right after the outro call.
    /// </summary>
    public void EndGame(int score_MyTeam, int score_OtherTeam, int trophyEarn) {
        SetTextInGame(false);
        Panel_introIngame.Prepare();

        var _myHero = GameDB.Instance.heroStatManager.GetHeroByID(MyPlayer.OnlineController.playerData.PlayerInfor.SelectCharacter);
        int _heroGrade = DataManager.GetHeroGrade(_myHero.ID);
        for (int i = 0; i < circleLevel.Length; i++) {
            // Only the circle at grade minus GameConst.GRADE_DEFAULT is shown: a grade two above
            // the default lights circle 2, and a grade outside the array lights none.
            circleLevel[i].SetActive(i == (_heroGrade - GameConst.GRADE_DEFAULT));
        }

        HE_HeroModel modelInstance = SimplePool.Spawn(_myHero.heroModel);
        modelInstance.transform.parent = transform_endGame_characterStand;
        modelInstance.transform.localPosition = Vector3.zero;
        modelInstance.transform.localScale = Vector3.one;
        modelInstance.transform.localEulerAngles = Vector3.zero;
        HeroSkin skin = _myHero.heroSkinCollection.GetSkinByID(MyPlayer.OnlineController.playerData.PlayerInfor.idSkin);
        modelInstance.SetSkin(skin);
        WeaponStat stat = GameDB.Instance.weaponStatManager.GetWeaponByID(MyPlayer.OnlineController.playerData.PlayerInfor.idWeapon);
        modelInstance.ApplyGun(stat);

        MyPlayer.DisableAll();
        foreach (var c in OtherPlayer) {
            if (c != null) {
                c.DisableAll();
            }
        }

        // A draw counts as a loss for the animation and for the base experience.
        if (score_MyTeam > score_OtherTeam) {
            modelInstance.PlayAnimWin();
        }
        else {
            modelInstance.PlayAnimLose();
        }

        int _expEarn = 0;
        int _expEarn_bonus = 0;
        float _enemyLevel = 0, _enemyLevelPassives = 0, _enemyLevelSkills = 0, _enemyLevelWeapon = 0;
        float _allyLevel = 0, _allyLevelPassives = 0, _allyLevelSkills = 0, _allyLevelWeapon = 0;


        // These are team sums, not averages, of level, passive, skill and weapon values, so team
        // sizes affect the comparison.
        foreach (var c in team_other) {
            _enemyLevel += c.OnlineController.playerData.PlayerInfor.LevelCharacter;
            _enemyLevelPassives += c.OnlineController.playerData.PlayerInfor.levelPassivesAvg;
            _enemyLevelSkills += c.OnlineController.playerData.PlayerInfor.levelSkillAvg;
            _enemyLevelWeapon += c.OnlineController.playerData.PlayerInfor.levelWeapon;
        }

        foreach (var c in team_me) {
            _allyLevel += c.OnlineController.playerData.PlayerInfor.LevelCharacter;
            _allyLevelPassives += c.OnlineController.playerData.PlayerInfor.levelPassivesAvg;
            _allyLevelSkills += c.OnlineController.playerData.PlayerInfor.levelSkillAvg;
            _allyLevelWeapon += c.OnlineController.playerData.PlayerInfor.levelWeapon;
        }

        _expEarn_bonus = 0;
        //hero level diff
        if (_allyLevel != _enemyLevel) {
            _expEarn_bonus += _allyLevel < _enemyLevel
                ? (int) GameConst.ExpGain_LevelHeroDiff
                : -1 * (int) GameConst.ExpGain_LevelHeroDiff;
        }

        //gear (passive level) diff
        if (_allyLevelPassives != _enemyLevelPassives) {
            _expEarn_bonus += _allyLevelPassives < _enemyLevelPassives
                ? (int) GameConst.ExpGain_LevelGearDiff
                : -1 * (int) GameConst.ExpGain_LevelGearDiff;
        }

        //skill level diff
        if (_allyLevelSkills != _enemyLevelSkills) {
            _expEarn_bonus += _allyLevelSkills < _enemyLevelSkills
                ? (int) GameConst.ExpGain_LevelSkillDiff
                : -1 * (int) GameConst.ExpGain_LevelSkillDiff;
        }

        //weapon level diff
        if (_allyLevelWeapon != _enemyLevelWeapon) {
            _expEarn_bonus += _allyLevelWeapon < _enemyLevelWeapon
                ? (int) GameConst.ExpGain_LevelWeaponDiff
                : -1 * (int) GameConst.ExpGain_LevelWeaponDiff;
        }

        // The bonus is clamped to plus or minus ExpGain_MaxDiff.
        if (_expEarn_bonus < 0) {
            if (_expEarn_bonus < -1 * GameConst.ExpGain_MaxDiff) {
                _expEarn_bonus = -1 * (int) GameConst.ExpGain_MaxDiff;
            }
        }
        else if (_expEarn_bonus > GameConst.ExpGain_MaxDiff) {
            _expEarn_bonus = (int) GameConst.ExpGain_MaxDiff;
        }

        // Base experience is earned only on a win; a loss or a draw earns only the bonus.
        if (score_MyTeam > score_OtherTeam) {
            _expEarn = (int) GameConst.ExpGain_Base;
        }
        else {
            _expEarn = 0;
        }

        photonPvPManager.EndGame();

        Panel_introIngame.ShowOutro(score_MyTeam, score_OtherTeam,()=> {
            Debug.Log("ZO");
            // The total is clamped at 0 in the outro callback, so a negative bonus can't take
            // experience away. Example: a loss with a bonus of minus MaxDiff gives 0.
            int _totalExpEarn = _expEarn + _expEarn_bonus;
            if (_totalExpEarn < 0) {
                _totalExpEarn = 0;
            }
            //========Panel end game show==========
            //set status
            PanelEndGameBox.Instance().SetStatus(score_MyTeam, score_OtherTeam,
                trophyEarn);
            //active panel
            PanelEndGameBox.Instance().Show();
            //update hero
            PanelEndGameBox.Instance().UpdateHero(_myHero, _totalExpEarn);
        });
        // Scene sync is switched off before leaving the room and disconnecting.
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
    }

    private bool _isReplay;

    /// <summary>
    /// Only the first call sets _isReplay; later calls return at once.
    /// </summary>
    public void EndGame_Replay() {
        if (_isReplay) {
            return;
        }

        _isReplay = true;
    }

    /// <summary>
    /// Quits the application.
    /// </summary>
    public void EndGame_End() {
        Application.Quit();
    }

    /// <summary>
    /// Stores the rule ID from the network and applies it if the controller exists. If the
    /// controller isn't there yet, Awake applies the stored ID when it creates one.
    /// </summary>
    public void SyncRuleID(int ID) {
        _gameRuleID = ID;
        if (GameRuleController != null && _gameRuleID != -1) {
            GameRuleController.SyncOnlineID(_gameRuleID);
        }
    }

    /// <summary>
    /// Shows a kill line from the array built in CharacterDieEvent. Indexes 1, 2, 4, 5 and 6 must
    /// hold integers, or int.Parse throws. The killer's team picks the panel and colour: blue in
    /// the local team's panel for an ally killer, red in the enemy panel otherwise. The line joins
    /// the killer name, killer character, dead player's name, dead player's character and the last
    /// value with colons.
    /// </summary>
    public void Notif_ShowMess(NotifTextID notifID, string[] mess) {
        switch (notifID) {
            case NotifTextID.CHARACTER_KILLED:
                string messModel = mess[0];
                int messSelectCharacterOwnerKillerTeam = int.Parse(mess[1]);
                int messSelectCharacterOwnerKiller = int.Parse(mess[2]);
                string messSelectCharacterOwnerDeath = mess[3];
                int messSelectCharacterOwnerDeathTeam = int.Parse(mess[4]);
                int messSelectCharacterOwnerDeath2 = int.Parse(mess[5]);
                int messSelectCharacterOwnerDeath3 = int.Parse(mess[6]);
                var mess2 = string.Format(
                    messModel + ":" + messSelectCharacterOwnerKiller + ":" + messSelectCharacterOwnerDeath + ":" +
                    messSelectCharacterOwnerDeath2 + ":" + messSelectCharacterOwnerDeath3);
                NotifPanelController notif;
                if (messSelectCharacterOwnerKillerTeam == MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode) {
                    notif = notiMyTeam;
                }
                else {
                    notif = notiEnemyTeam;
                }

                notif.AddTextLine(mess2,
                    messSelectCharacterOwnerKillerTeam == MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode
                        ? Color.blue
                        : Color.red);
                break;
        }
    }
}
