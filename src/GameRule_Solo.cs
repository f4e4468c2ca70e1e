/*
 * Runs a solo bounty match. Init loads the solo config, sets up the countdown clock and subscribes
 * to item and death events. StartGameRule gives every player a starting bounty before the clock
 * and AI rule begin. Each frame UpdateRule ticks both, and the master client spawns a rune when
 * its timer expires. Kills move bounty from victim to killer and rune captures add rune value;
 * each change goes into list_playerBounty, is sent by Photon RPC and triggers a team recount. A
 * tie brings overtime; otherwise End shows results.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameRule_Solo : GameRule
{
    #region PROPERTIES

    // timeline
    public float Time_RuneShowUp = 5f;

    /// <summary>
    /// This AI rule runs in step with this rule: it is initialised in Init, started, updated each
    /// frame, told of rune spawns and despawns, and ended after the end delay.
    /// </summary>
    public GameAIRule_Bounty GameRuleController;

    /// <summary>
    /// Seconds counted toward the next rune spawn; it grows only while bool_canShowRune is set and
    /// is zeroed at each spawn.
    /// </summary>
    float _temp_Time_RuneShowUp;
    /// <summary>
    /// True while no rune is out: set at start and on capture, cleared on spawn.
    /// </summary>
    bool bool_canShowRune;
    /// <summary>
    /// Bounty every player starts with and returns to after dying.
    /// </summary>
    int config_score_startShowScore = 2;


    public Sprite Score_Sprite;
    public Sprite Rule_Sprite;
    public ItemRune Item_Rune;
    /// <summary>
    /// The one rune currently tracked; the pool is preloaded with a single rune, and each spawn
    /// replaces this reference.
    /// </summary>
    ItemRune _temp_itemRune;

    string _temp_string;

    Transform spawnPoint;
    /// <summary>
    /// Per-character score records; a missing character is added with the starting bounty wherever
    /// a score is read or written.
    /// </summary>
    Dictionary<CharacterMainController, GameScore> list_playerBounty;
    /// <summary>
    /// Set by End to stop UpdateRule.
    /// </summary>
    bool _isEnd;

    #endregion

    #region PHOTON FUNCTIONS
    public override void Init(PvPManager pvpManager)
    {
        base.Init(pvpManager);
        CanControlShowNotif = true;

        _isEnd = false;

        // Values come from the solo section of the online config; the first rune waits
        // RuneSpawnTime, and RPC_SpawnRune later switches the wait to RuneDelay.
        gameModeData = DataManager.OnlineConfig.JSONData.Instance.ModeSolo.GameModeData;
        pvpManager.LoadGameModeConfig(gameModeData);
        Time_RuneShowUp = gameModeData.RuneSpawnTime;
        this.TimeRule_PlayTime = gameModeData.GameDuration;
        this.TimeRule_OverTime = gameModeData.OvertimeDuration;

        LoadOnlineData();
        pvpManager.UI_clock.Init(ClockUIController.ClockMode.COUNTDOWN, this.TimeRule_PlayTime, string.Empty,
            this.OnTimePlayEndEvent);
        GameUtils.AddHandler<GameEvent.ItemTouchPlayer>(this.OnItemTouchPlayerEvent);
        GameUtils.AddHandler<GameEvent.ItemChangeValue>(this.OnItemChangeEvent);
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterDie>(this.OnCharacterDieEvent);
        // Needs a scene object named SpawnPoint; every rune spawns at its position.
        spawnPoint = GameObject.Find("SpawnPoint").transform;
        list_playerBounty = new Dictionary<CharacterMainController, GameScore>();
        SimplePool.Preload(Item_Rune, 1);
        pvpManager.SetTeamScore(0, 0);
        GameRuleController.InitAIRule(pvpManager);
        Singleton<GUIManager>.Instance.SetCountDownObject(false, true, true, "", Rule_Sprite);
    }
    public override void StartGameRule()
    {
        base.StartGameRule();
        pvpManager.UI_clock.StartClock();

        // Adds or overwrites each entry with a fresh GameScore(2, 0, 0, 0), so a restart clears
        // the kill, rune and die totals as well as the shown bounty.
        if (!list_playerBounty.ContainsKey(PvPManager.MyPlayer))
        {
            list_playerBounty.Add(PvPManager.MyPlayer, new GameScore(config_score_startShowScore, 0, 0, 0));
        }
        list_playerBounty[PvPManager.MyPlayer] = new GameScore(config_score_startShowScore, 0, 0, 0);

        foreach (CharacterMainController _char in PvPManager.OtherPlayer)
        {
            if (!list_playerBounty.ContainsKey(_char))
            {
                list_playerBounty.Add(_char, new GameScore(config_score_startShowScore, 0, 0, 0));
            }
            list_playerBounty[_char] = new GameScore(config_score_startShowScore, 0, 0, 0);
            _char.UpdateScore(true, config_score_startShowScore.ToString(), this.Score_Sprite);
        }
        PvPManager.MyPlayer.UpdateScore(true, config_score_startShowScore.ToString(), this.Score_Sprite);
        // Lets the timer for the first rune spawn start running.
        bool_canShowRune = true;
        GameRuleController.StartGameAIRule();
    }
    public override void UpdateRule()
    {
        if (_isEnd)
            return;

        base.UpdateRule();
        pvpManager.UI_clock.UpdateClock();
        GameRuleController.UpdateAIRule();

        ///  SPAWN RUNE
        if (DataManager.isMaster && bool_canShowRune)
        {
            // Only the master client counts toward a spawn, so one client decides when runes
            // appear. Example: with RuneSpawnTime 5, the first rune spawns after 5 s of play; with
            // RuneDelay 20, the next needs 20 s counted from the capture that re-enabled spawning.
            _temp_Time_RuneShowUp += Time.deltaTime;

            // A zero or negative delay means no rune ever spawns.
            if (this.Time_RuneShowUp > 0 && _temp_Time_RuneShowUp >= this.Time_RuneShowUp)
            {
                SpawnRune(spawnPoint.transform.position, true);
                bool_canShowRune = false;
                _temp_Time_RuneShowUp = 0f;
            }
        }
    }
    public override void End()
    {
        // Setting _isEnd first stops UpdateRule, freezing the clock and rune timer while the end
        // text shows; DoEndGame finishes the match 3 s later.
        _isEnd = true;

        pvpManager.SetMainText("TIME OUT", Color.white, 3f, true);
        pvpManager.SetMainTextSize(2f);
        pvpManager.EndControllerAndPlayEmotion(_score_myTeam, _score_otherTeam);
        StartCoroutine(DoEndGame());
    }
    IEnumerator DoEndGame()
    {
        yield return Yielders.Get(3f);

        pvpManager.SetMainText("TIME OUT", Color.white, 5f, false);
        pvpManager.EndGame(_score_myTeam, _score_otherTeam, -1);

        GameRuleController.End();
    }
    void OnTimePlayEndEvent()
    {
        Debug.LogError("SCORE:" + _score_myTeam + "__" + _score_otherTeam);
        // On a team score tie the clock is reused for overtime. Its start time moves forward by
        // the play time and it counts down TimeRule_OverTime in red. OnTimeCountdownEndEvent then
        // ends the game whatever the score. Any other result ends the game at once.
        if (_score_myTeam == _score_otherTeam)
        {
            Debug.LogError("yolo" + this.TimeRule_OverTime);
            pvpManager.UI_clock.SetStartTime(pvpManager.UI_clock.GetStartTime() + this.TimeRule_PlayTime);
            pvpManager.UI_clock.Init(ClockUIController.ClockMode.COUNTDOWN, this.TimeRule_OverTime, "COUNTDOWN",
                this.OnTimeCountdownEndEvent);
            pvpManager.UI_clock.SetTextColor(Color.red);
            pvpManager.UI_clock.StartClock();
        }
        else
        {
            End();
        }
    }

    void OnTimeCountdownEndEvent()
    {
        End();
    }
    #endregion

    #region ON TRIGGER EVENTS
    void OnItemChangeEvent(GameEvent.ItemChangeValue obj)
    {
        // Relays value changes only from the current rune; other items, and changes made before
        // any rune has spawned, are ignored. The other clients copy the value into their rune's
        // text.
        if (_temp_itemRune == null || obj.item != _temp_itemRune)
            return;
        photonView.RPC("RPC_UpdateRuneText", PhotonTargets.Others, new object[] { obj.stringValue });
    }
    /// <summary>
    /// Set as the rune's onPlayerTakeEvent in RPC_SpawnRune; it forwards the taker's id to the
    /// other clients, which add that taker on their copy of the rune.
    /// </summary>
    void OnPlayerTakeChangeEvent(int playerID)
    {
        Debug.LogError("OnPlayerTakeChangeEvent" + playerID);
        UpdateRuneTaker(playerID);
    }
    void OnPlayerExitEvent(int playerID)
    {
        Debug.LogError("OnPlayerExitEvent" + playerID);
       UpdateRuneExit(playerID);
    }
    void OnCharacterDieEvent(GameEvent.PvPEvent.CharacterDie obj)
    {
        // In a match with players, only the client that controls the victim's HP scores the death,
        // so each kill is counted once and then shared by RPC; offline, every death is scored
        // here.
        if (obj.character.OnlineController != null)
            if (!obj.character.OnlineController.CanControlHP && PvPGameConfig.PvP_current_gameMode.AllowPlayer)
            {
                return;
            }

        CharacterMainController die = obj.character;
        CharacterMainController kill = obj.killer;

        // Bounty moves from victim to killer. Example: the victim shows 3 with a die total of 1,
        // and the killer shows 2 with a kill total of 4. The victim's die total becomes 4 and the
        // bounty resets to 2; the killer shows 3, the kill total becomes 7 and the notice reports
        // 3.
        int score_showScore_die = GetPlayerScore(die).showScore;

        int score_showScore_die_update = GetPlayerScore(die).totalDieScore + GetPlayerScore(die).showScore;
        int score_showScore_kill_update = GetPlayerScore(kill).showScore + 1;
        int score_totalKillScore_kill_update = GetPlayerScore(kill).totalKillScore + GetPlayerScore(die).showScore;

        SetPlayerScore(die, config_score_startShowScore, ScoreMode.SCORE_SHOW);
        SetPlayerScore(die, score_showScore_die_update, ScoreMode.SCORE_DIE);
        SetPlayerScore(kill, score_showScore_kill_update, ScoreMode.SCORE_SHOW);
        SetPlayerScore(kill, score_totalKillScore_kill_update, ScoreMode.SCORE_KILL);

        PlayerOnlineInfor playerProperties_killer = obj.killer.OnlineController.playerData.PlayerInfor;
        PlayerOnlineInfor playerProperties_die = obj.character.OnlineController.playerData.PlayerInfor;

        // Repeats the SCORE_KILL set; the local total stays the same because totals only rise, but
        // the RPC is sent again.
        SetPlayerScore(kill, score_totalKillScore_kill_update, ScoreMode.SCORE_KILL);

        // Text parameters are the killer's name, team code and character, then the victim's name,
        // team code and character, then the victim's bounty before the reset.
        PhotonPvPManager.Instance.Notif_ShowText(NotifTextID.CHARACTER_KILLED, new string[] { playerProperties_killer.DisplayName, playerProperties_killer.TeamCode.ToString(), playerProperties_killer.SelectCharacter + string.Empty, playerProperties_die.DisplayName, playerProperties_die.TeamCode.ToString(), playerProperties_die.SelectCharacter + string.Empty, score_showScore_die.ToString() });
    }

    void OnItemTouchPlayerEvent(GameEvent.ItemTouchPlayer obj)
    {
        // Any rune touch despawns the rune for that player's online id; the capture itself is
        // scored in RPC_DispawnRune.
        if (obj.item.itemType == ItemType.RUNE)
        {
            DispawnRune(obj.player.OnlineController.playerData.PlayerInfor.OnlineID);
        }
    }
    #endregion

    #region SCORE
    public override GameScore GetPlayerScore(CharacterMainController _char)
    {
        // An unknown character never causes a failure here, because the starting record is
        // inserted first.
        if (!list_playerBounty.ContainsKey(_char))
        {
            list_playerBounty.Add(_char, new GameScore(config_score_startShowScore, 0, 0, 0));
        }
        return list_playerBounty[_char];
    }

    void SetPlayerScore(CharacterMainController _char, int newScore, ScoreMode updateMode)
    {
        // Applies the change locally, sends it to the other clients, then flushes Photon's
        // outgoing queue at once instead of waiting for the next regular send. Receivers apply it
        // with DoSetPlayerScore, which sends nothing, so updates do not bounce back.
        DoSetPlayerScore(_char, newScore, updateMode);
        photonView.RPC("RPC_UpdateCharacterScore", PhotonTargets.Others, new object[] { _char.OnlineController.playerData.PlayerInfor.OnlineID, newScore, (int)updateMode });
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }

    void DoSetPlayerScore(CharacterMainController _char, int newScore, ScoreMode updateMode)
    {
        if (!list_playerBounty.ContainsKey(_char))
        {
            list_playerBounty.Add(_char, new GameScore(config_score_startShowScore, 0, 0, 0));
        }

        GameScore score = list_playerBounty[_char];
        // The shown bounty is overwritten, but the kill, rune and die totals only ever rise, so a
        // late or repeated update cannot lower them. Example: a rune total of 10 with newScore 8
        // stays 10, while newScore 12 sets 12.
        switch (updateMode)
        {
            case ScoreMode.SCORE_SHOW:
                score.showScore = newScore;
                break;
            case ScoreMode.SCORE_KILL:
                if (score.totalKillScore < newScore)
                {
                    score.totalKillScore = newScore;
                }
                break;
            case ScoreMode.SCORE_RUNE:
                if (score.totalRuneScore < newScore)
                {
                    score.totalRuneScore = newScore;
                }
                break;
            case ScoreMode.SCORE_DIE:
                if (score.totalDieScore < newScore)
                {
                    score.totalDieScore = newScore;
                }
                break;
            default:
                break;
        }

        UpdateTeamScore();
    }


    void UpdateTeamScore()
    {
        // Recounts both team totals from scratch after every change. My own Score, plus every
        // other player sharing my team code, goes to my team and everyone else to the other team.
        // Each character's shown bounty is refreshed along the way.
        int teamcode_me = PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode;
        _score_myTeam = GetPlayerScore(PvPManager.MyPlayer).Score;
        _score_otherTeam = 0;
        UpdatePlayerScore(PvPManager.MyPlayer);
        foreach (CharacterMainController _char in PvPManager.OtherPlayer)
        {
            if (_char.OnlineController.playerData.PlayerInfor.TeamCode == teamcode_me)
            {
                _score_myTeam += GetPlayerScore(_char).Score;
            }
            else
            {
                _score_otherTeam += GetPlayerScore(_char).Score;
            }
            UpdatePlayerScore(_char);
        }
        pvpManager.SetTeamScore(_score_myTeam, _score_otherTeam);
    }

    void UpdatePlayerScore(CharacterMainController character)
    {
        character.UpdateScore(true, GetPlayerScore(character).showScore + string.Empty);
    }
    #endregion

    #region RUNE

    void UpdateRuneTaker(int playerID)
    {
        photonView.RPC("RPC_UpdateRuneTaker", PhotonTargets.Others, new object[] { playerID });
    }

    void UpdateRuneExit(int playerID)
    {
        photonView.RPC("RPC_UpdateRuneExit", PhotonTargets.Others, new object[] { playerID });
    }

    /// <summary>
    /// Spawns the rune.
    /// </summary>
    /// <param name="postion">The spawn position.</param>
    /// <param name="showNotif">If set to <c>true</c> shows the notification.</param>
    void SpawnRune(Vector3 postion, bool showNotif)
    {
        Debug.LogError("Spawn Rune");
        // With players, the RPC targets All, including this client, so every client spawns the
        // rune through the same method; offline, the RPC method is called directly.
        if (PvPGameConfig.PvP_current_gameMode.AllowPlayer)
        {
            photonView.RPC("RPC_SpawnRune", PhotonTargets.All, new object[] {  postion, showNotif });
        }
        else
        {
            RPC_SpawnRune(postion, showNotif);
        }
    }

    void DispawnRune(int playerID)
    {
        // Uses the same routing as SpawnRune; because any client may report a touch,
        // RPC_DispawnRune ignores calls once the rune is gone.
        if (PvPGameConfig.PvP_current_gameMode.AllowPlayer)
        {
            photonView.RPC("RPC_DispawnRune", PhotonTargets.All, new object[] {  playerID });
        }
        else
        {
            RPC_DispawnRune(playerID);
        }
    }

    #endregion

    #region RUNE RPC
    [PunRPC]
    void RPC_SpawnRune(Vector3 position, bool showNotif)
    {
        _temp_itemRune = SimplePool.Spawn(Item_Rune, position, Quaternion.identity);
        _temp_itemRune.Init(
            gameModeData.RuneCaptureTime,
            gameModeData.RuneCaptureArea,
            gameModeData.RuneCaptureDelay,
            gameModeData.RuneCaptureReset,
            gameModeData.RuneCaptureRestrictWeapon, 
            gameModeData.RuneCaptureRestrictSkill,
            gameModeData.RuneCaptureRestrictAbility,
            gameModeData.RuneCaptureRestrictHitting);
        _temp_itemRune.onPlayerTakeEvent = OnPlayerTakeChangeEvent;
        _temp_itemRune.onPlayerExitEvent = OnPlayerExitEvent;
        // From now on the spawn wait is RuneDelay instead of RuneSpawnTime.
        Time_RuneShowUp = gameModeData.RuneDelay;
        if (showNotif)
        {
            pvpManager.SetMainText("<color=yellow>THE RUNE</color> APPEARS", Color.white, 1f, true);
        }
        // RuneAppear is a shared instance whose Rune is set before the message is raised.
        GameEvent.PvPEvent.RuneAppear.Instance.Rune = _temp_itemRune;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.RuneAppear.Instance);
        this.bool_canShowRune = false;

        GameRuleController.OnRuneSpawn(_temp_itemRune);
    }

    [PunRPC]
    void RPC_DispawnRune(int playerID)
    {
        // Only an active rune is despawned; a second despawn for the same rune returns here, so
        // each client handles a capture once.
        if (_temp_itemRune != null && _temp_itemRune.gameObject.activeSelf)
        {
            SimplePool.Despawn(_temp_itemRune.gameObject);
        }
        else
        {
            return;
        }

        // Spawning is re-enabled before the player lookup, so an unknown id still lets the next
        // rune spawn.
        this.bool_canShowRune = true;
        CharacterMainController charPlayer = null;
        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            charPlayer = PvPManager.MyPlayer;
        }
        else
        {
            charPlayer = pvpManager.GetOtherCharacterByID(playerID);
        }
        if (charPlayer == null)
            return;

        ItemRune.CharacterOwner = charPlayer;

        // The text says blue when the capturer shares my team code and red otherwise, so each
        // client sees its own side as blue.
        pvpManager.SetMainText(
            string.Format("{0} TEAM HAS CAPTURED  <color=yellow>THE RUNE</color>",
                (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode == charPlayer.OnlineController.playerData.PlayerInfor.TeamCode) ? "<color=blue>BLUE</color>" : "<color=red>RED</color>"),
                Color.white, 3f, true);

        // Only the capturer's own client, or the offline game, adds the rune value, and
        // SetPlayerScore then shares it. Example: a rune total of 3 plus a RuneValue of 5 gives 8.
        if (charPlayer.OnlineController.IsMine || !PvPGameConfig.PvP_current_gameMode.AllowPlayer)
        {
            int score_total = GetPlayerScore(charPlayer).totalRuneScore + (int)gameModeData.RuneValue;
            SetPlayerScore(charPlayer, score_total, ScoreMode.SCORE_RUNE);


        }

        GameEvent.PvPEvent.RuneDisappear.Instance.Rune = _temp_itemRune;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.RuneDisappear.Instance);
        Singleton<GUIManager>.Instance.SetCountDownObject(false, false, false, null, null);

        GameRuleController.OnRuneDispawn();
    }

    [PunRPC]
    void RPC_UpdateCharacterScore(int playerID, int score, int mode)
    {
        // Receives SetPlayerScore's broadcast: the mode number is cast back to ScoreMode, and the
        // id is matched against my player first, then the other players.
        ScoreMode _mode = (ScoreMode)mode;
        CharacterMainController _char = null;
        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            _char = PvPManager.MyPlayer;
        }
        else
        {
            _char = PvPManager.Instance.GetOtherCharacterByID(playerID);
        }
        if (!list_playerBounty.ContainsKey(_char))
        {
            list_playerBounty.Add(_char, new GameScore(config_score_startShowScore, 0, 0, 0));
        }

        DoSetPlayerScore(_char, score, _mode);
    }

    [PunRPC]
    void RPC_UpdateRuneText(string text)
    {
        // Applies the rune text relayed by OnItemChangeEvent; it is ignored when no rune has
        // spawned.
        if (_temp_itemRune != null)
        {
            _temp_itemRune.TextView = text;
        }
    }

    [PunRPC]
    void RPC_UpdateRuneTaker(int playerID)
    {
        CharacterMainController charPlayer = null;
        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            charPlayer = PvPManager.MyPlayer;
        }
        else
        {
            charPlayer = PvPManager.Instance.GetOtherCharacterByID(playerID);
        }

        // Taker changes apply only while the rune is active, so messages that arrive after a
        // capture are dropped.
        if (_temp_itemRune != null && _temp_itemRune.gameObject.activeSelf)
        {
            _temp_itemRune.UpdateTaker(charPlayer);
        }
    }

    [PunRPC]
    void RPC_UpdateRuneExit(int playerID)
    {
        CharacterMainController charPlayer = null;
        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            charPlayer = PvPManager.MyPlayer;
        }
        else
        {
            charPlayer = PvPManager.Instance.GetOtherCharacterByID(playerID);
        }

        // Exits are handled like takers: they are dropped once the rune is no longer active.
        if (_temp_itemRune != null && _temp_itemRune.gameObject.activeSelf)
        {
            _temp_itemRune.RemoveTaker(charPlayer);
        }
    }
    #endregion
}
