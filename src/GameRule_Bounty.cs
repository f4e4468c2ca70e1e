/*
 * Runs a team bounty mode over Photon, where each character carries a shown bounty that starts at
 * config_score_startShowScore, rises by one per kill and resets on death, while kill, death and
 * rune totals feed the team scores. Init loads the 3vs3 mode settings, registers event handlers
 * and starts the countdown clock. StartGameRule seeds a fresh GameScore for the local and other
 * players and enables rune spawning. UpdateRule then ticks the clock and, on the master client,
 * spawns a rune after a delay. Score changes are applied locally in DoSetPlayerScore and mirrored
 * to other clients by RPC. A tie at the end of play time starts overtime before End works out
 * trophies and the MVP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class GameRule_Bounty : GameRule
{
    public GameAIRule_Bounty GameRuleController;
    public float Time_RuneShowUp = 5;
    /// <summary>
    /// Seconds accumulated since rune spawning was last enabled; reset to 0 after each spawn.
    /// </summary>
    private float _temp_Time_RuneShowUp = 0;

    /// <summary>
    /// Gates the rune timer: true from game start and after a rune is taken, false while a rune is
    /// in play.
    /// </summary>
    private bool bool_canShowRune = false;
    public Sprite Score_Sprite;
    public Sprite Rule_Sprite;

    public ItemRune Item_Rune;
    private ItemRune _temp_itemRune;
    private string _temp_string;

    private Transform spawnPoint;
    private bool _isEnd;
    /// <summary>
    /// Per-character score records, created on first lookup with the starting bounty so that reads
    /// never miss.
    /// </summary>
    Dictionary<CharacterMainController, GameScore> list_playerBounty;
    /// <summary>
    /// Starting shown bounty, and also the value a character's bounty drops back to when they die.
    /// </summary>
    private int config_score_startShowScore = 2;

    /// <summary>
    /// Overwrites both team totals directly; the next DoSetPlayerScore recomputes them from player
    /// scores.
    /// </summary>
    public override void SetScore(int sa, int sb)
    {
        this._score_myTeam = sa;
        this._score_otherTeam = sb;
    }
 

    public override void Init(PvPManager pvpManager)
    {
        base.Init(pvpManager);

        this.CanControlShowNotif = true;

        _isEnd = false;
        // Mode settings replace the inspector defaults, so RuneSpawnTime, GameDuration and
        // OvertimeDuration come from online config.
        gameModeData = DataManager.OnlineConfig.JSONData.Instance.Mode3vs3.GameModeData;
        pvpManager.LoadGameModeConfig(gameModeData);

        this.Time_RuneShowUp = gameModeData.RuneSpawnTime;
        this.TimeRule_PlayTime = gameModeData.GameDuration;
        this.TimeRule_OverTime = gameModeData.OvertimeDuration;

        LoadOnlineData();


        // The clock counts down TimeRule_PlayTime and calls OnTimePlayEndEvent when it reaches
        // zero.
        pvpManager.UI_clock.Init(ClockUIController.ClockMode.COUNTDOWN, this.TimeRule_PlayTime, string.Empty, OnTimePlayEndEvent);

        GameUtils.AddHandler<GameEvent.ItemTouchPlayer>(OnItemTouchPlayerEvent);
        GameUtils.AddHandler<GameEvent.ItemChangeValue>(OnItemChangeEvent);

        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterDie>(OnCharacterDieEvent);

        // Requires a scene object named SpawnPoint; every rune spawns at its position.
        this.spawnPoint = GameObject.Find("SpawnPoint").transform;

        list_playerBounty = new Dictionary<CharacterMainController, GameScore>();

        SimplePool.Preload(Item_Rune, 1);

        pvpManager.SetTeamScore(0, 0);

        GameRuleController.InitAIRule(pvpManager);

        Singleton<GUIManager>.Instance.SetCountDownObject(false, true, true, string.Empty, Rule_Sprite);
    }

    public override void StartGameRule()
    {
        base.StartGameRule();

        this.pvpManager.UI_clock.StartClock();

        Debug.Log(this.list_playerBounty.Count);

        // Any entry already created by lazy lookups is replaced with a fresh GameScore, so points
        // from before the start are dropped.
        if (!list_playerBounty.ContainsKey(PvPManager.MyPlayer))
            this.list_playerBounty.Add(PvPManager.MyPlayer, new GameScore(config_score_startShowScore));

        list_playerBounty[PvPManager.MyPlayer] = new GameScore(config_score_startShowScore);

        foreach (var _char in PvPManager.OtherPlayer)
        {
            if (!list_playerBounty.ContainsKey(_char))
                this.list_playerBounty.Add(_char, new GameScore(config_score_startShowScore));
            list_playerBounty[_char] = new GameScore(config_score_startShowScore);

            // Shows the starting bounty badge with the score sprite on each other player.
            _char.UpdateScore(true, config_score_startShowScore.ToString(), this.Score_Sprite);
        }

        PvPManager.MyPlayer.UpdateScore(true, config_score_startShowScore.ToString(), this.Score_Sprite);

        bool_canShowRune = true;

        this.GameRuleController.StartGameAIRule();
    }

    public override void UpdateRule()
    {
        // Once End has run, the clock, AI and rune timer stop updating.
        if (_isEnd)
            return;

        base.UpdateRule();
        this.pvpManager.UI_clock.UpdateClock();

        this.GameRuleController.UpdateAIRule();

        // Only the master client counts time and requests spawns, and RPC_SpawnRune then runs on
        // all clients. A Time_RuneShowUp of zero or less disables spawning. With RuneSpawnTime 5,
        // the first rune appears once 5 seconds of deltaTime have accumulated.
        if (PhotonNetwork.isMasterClient && bool_canShowRune)
        {
            _temp_Time_RuneShowUp += Time.deltaTime;
            if (this.Time_RuneShowUp > 0 && _temp_Time_RuneShowUp >= this.Time_RuneShowUp)
            {
                SpawnRune(spawnPoint.transform.position, true);
                // The timer stays off until RPC_DispawnRune re-enables it after a capture.
                this.bool_canShowRune = false;
                _temp_Time_RuneShowUp = 0;
            }
        }
    }

    public override void End()
    {
        // Set first so UpdateRule stops at once, while the end sequence runs in a coroutine.
        _isEnd = true;

        this.pvpManager.SetMainText("TIME OUT", Color.white, 3, true);
        this.pvpManager.SetMainTextSize(2);

        this.pvpManager.EndControllerAndPlayEmotion(_score_myTeam, _score_otherTeam);

        StartCoroutine(DoEndGame());
    }

    IEnumerator DoEndGame()
    {
        // Waits 3 seconds, the duration of the TIME OUT text shown in End, before showing results.
        yield return Yielders.Get(3);
        this.pvpManager.SetMainText("TIME OUT", Color.white, 5, false);

        float _myTrophy = PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.UserTrophy;

        float _trophy_me = 0, _trophy_other = 0;

        foreach (var ch in this.pvpManager.Team_me)
        {
            _trophy_me += ch.OnlineController.playerData.PlayerInfor.UserTrophy;
        }
        foreach (var ch in this.pvpManager.Team_other)
        {
            _trophy_other += ch.OnlineController.playerData.PlayerInfor.UserTrophy;
        }

        int _newRank = -1;

        // Trophies change only when the scores differ; on a tie _newRank stays -1.
        if (_score_otherTeam != _score_myTeam)
        {

            // Team totals are averaged over three players, matching the 3vs3 config loaded in
            // Init.
            float trophy_me = _trophy_me / 3;
            float trophy_other = _trophy_other / 3;


            // Elo-style expected win rate on a base-10, 1500-point scale. With equal averages
            // beatRate1 is 0.5, so a win adds 60 × 0.5 = 30 to the local player's trophies and a
            // loss removes 30. If my team averages 1500 more, etre1/etre2 = 10 and beatRate1 ≈
            // 0.909, so a win adds only about 5.
            float etre1 = Mathf.Pow(10, (trophy_me / 1500));
            float etre2 = Mathf.Pow(10, (trophy_other / 1500));
            float beatRate1 = etre1 / (etre1 + etre2);
            float beatRate2 = etre2 / (etre1 + etre2);

            float k = 60;

            float winScore1 = (_score_myTeam > _score_otherTeam) ? 1 : 0;
            float winScore2 = (_score_myTeam < _score_otherTeam) ? 1 : 0;

            float newRankA = _myTrophy + k * (winScore1 - beatRate1);
            float newRankB = trophy_other + k * (winScore2 - beatRate2);

            // The new rank is truncated to an int and clamped at 0.
            if (newRankA > 0)
            {
                _newRank = (int)(newRankA);
            }
            else
            {
                _newRank = 0;
            }


            //Infusion
            if ((_newRank < _myTrophy) && (_myTrophy < DataManager.gameGlobaleSetting.Trophie_InfusionPoint))
            {

                // Below the infusion point, the InfusionSave fraction of a loss is refunded. For
                // example, 100 trophies dropping to 70 with a save of 0.5 loses 30 × 0.5 = 15,
                // ending at 85.
                float numLost = _myTrophy - _newRank;
                numLost = (1 - DataManager.gameGlobaleSetting.Trophie_InfusionSave) * numLost;

                _newRank = (int)(_myTrophy - numLost);
            }
        }


        CharacterMainController MVPChar = null;

        // Both teams are searched, and only characters with EarnScore above 0 qualify. The strict
        // comparison keeps the first character found on a tie, so the local team wins ties.
        float MVP = float.NegativeInfinity;
        foreach (var ch in pvpManager.Team_me)
        {
            if ((MVP < this.GetPlayerScore(ch).MVPScore) && this.GetPlayerScore(ch).EarnScore > 0)
            {

                MVP = this.GetPlayerScore(ch).MVPScore;
                MVPChar = ch;
            }
        }

        foreach (var ch in pvpManager.Team_other)
        {
            if ((MVP < this.GetPlayerScore(ch).MVPScore) && this.GetPlayerScore(ch).EarnScore > 0)
            {
                MVP = this.GetPlayerScore(ch).MVPScore;
                MVPChar = ch;
            }
        }

        if (MVPChar != null && this.GetPlayerScore(MVPChar).EarnScore > 0)
        {
            this.GetPlayerScore(MVPChar).isMVP = true;
        }

        // _newRank is -1 when the scores were tied.
        pvpManager.EndGame(_score_myTeam, _score_otherTeam, _newRank);

        this.GameRuleController.End();
    }

    private void OnTimePlayEndEvent()
    {
        // A tie extends the clock's start time by the play time and restarts it as a red overtime
        // countdown. That countdown ends the game through OnTimeCountdownEndEvent whatever the
        // score then is.
        if (_score_myTeam == _score_otherTeam)
        {
            pvpManager.UI_clock.SetStartTime(pvpManager.UI_clock.GetStartTime() + TimeRule_PlayTime);
            pvpManager.UI_clock.Init(ClockUIController.ClockMode.COUNTDOWN, TimeRule_OverTime, "COUNTDOWN",
                this.OnTimeCountdownEndEvent);
            pvpManager.UI_clock.SetTextColor(Color.red);
            pvpManager.UI_clock.StartClock();
        }
        else
        {
            End();
        }
    }

    private void OnTimeCountdownEndEvent()
    {
        End();
    }

    private void OnItemChangeEvent(GameEvent.ItemChangeValue obj)
    {
        // Only value changes from the current rune are relayed, and they go to Others because the
        // local rune already shows the text.
        if (_temp_itemRune == null || obj.item != _temp_itemRune)
        {
            return;
        }

        this.photonView.RPC("RPC_UpdateRuneText", PhotonTargets.Others, obj.stringValue);
    }

    private void OnPlayerTakeChangeEvent(int playerID)
    {

        // Assigned to the rune in RPC_SpawnRune; relays a player starting to capture the rune to
        // the other clients.
        UpdateRuneTaker(playerID);
    }

    private void OnPlayerExitEvent(int playerID)
    {
        UpdateRuneExit(playerID);
    }

    private void OnCharacterDieEvent(GameEvent.PvPEvent.CharacterDie obj)
    {
        // Deaths are skipped unless this client controls the dead character's HP; the handling
        // client then broadcasts the new scores through SetPlayerScore.
        if (obj.character.OnlineController == null || !obj.character.OnlineController.CanControlHP)
        {
            return;
        }

        CharacterMainController Deader = obj.character;  // Nguoi` bi giet
        CharacterMainController Killer = null; // Kẻ giết 

        Killer = obj.killer;



        // Read before any SetPlayerScore call, so these values reflect the state before the death.
        // Example: victim bounty 4 and totalDieScore 3 give deadTotalScore 7. Killer bounty 2
        // becomes 3, and killer totalKillScore 5 becomes 5 + 4 = 9. The victim's bounty then
        // resets to 2.
        int deadScore = this.GetPlayerScore(Deader).showScore; // Số điểm hiện tại bi mất
        int deadTotalScore = this.GetPlayerScore(Deader).totalDieScore + this.GetPlayerScore(Deader).showScore; // Số điểm hiện tại bi mất

        int killScore = this.GetPlayerScore(Killer).showScore + 1;
        int killTotalScore = this.GetPlayerScore(Killer).totalKillScore + this.GetPlayerScore(Deader).showScore;

        SetPlayerScore(Deader, config_score_startShowScore, ScoreMode.SCORE_SHOW);

        SetPlayerScore(Deader, deadTotalScore, ScoreMode.SCORE_DIE);  //Setweb điểm bị giết 
        SetPlayerScore(Killer, killScore, ScoreMode.SCORE_SHOW);


        PlayerOnlineInfor KillerInfor = obj.killer.OnlineController.playerData.PlayerInfor;
        PlayerOnlineInfor DeadInfor = obj.character.OnlineController.playerData.PlayerInfor;


        SetPlayerScore(Killer, killTotalScore, ScoreMode.SCORE_KILL);  // Setweb điểm giết người 



        // The kill notice carries both players' names, teams and characters plus the bounty the
        // victim lost.
        PhotonPvPManager.Instance.Notif_ShowText(NotifTextID.CHARACTER_KILLED,
            new string[]{
                KillerInfor.DisplayName,
                KillerInfor.TeamCode.ToString(),
                KillerInfor.SelectCharacter + string.Empty,
                DeadInfor.DisplayName,
                DeadInfor.TeamCode.ToString(),
                DeadInfor.SelectCharacter + string.Empty,
                deadScore.ToString(),
            }
        );
    }

    private void OnItemTouchPlayerEvent(GameEvent.ItemTouchPlayer obj)
    {
        Debug.LogError("OnItemTouchPlayerEvent "+obj.item.itemType);

        // Only runes trigger a capture, and the capture is sent to all clients with the toucher's
        // OnlineID.
        if (obj.item.itemType != ItemType.RUNE)
        {
            return;
        }

        DispawnRune(obj.player.OnlineController.playerData.PlayerInfor.OnlineID);
    }

    public override GameScore GetPlayerScore(CharacterMainController _char)
    {
        // Creates a missing entry with the starting bounty, so callers always get a record.
        if (!list_playerBounty.ContainsKey(_char))
            this.list_playerBounty.Add(_char, new GameScore(config_score_startShowScore));

        return list_playerBounty[_char];
    }


    void SetPlayerScore(CharacterMainController _char, int newScore, ScoreMode updateMode)
    {
        // The change is applied locally, then sent to others as OnlineID, value and mode as an
        // int. SendOutgoingCommands flushes the message at once rather than waiting for the next
        // send tick.
        DoSetPlayerScore(_char, newScore, updateMode);

        photonView.RPC("RPC_UpdateCharacterScore", PhotonTargets.Others, _char.OnlineController.playerData.PlayerInfor.OnlineID,
            newScore, (int)updateMode);
        PhotonNetwork.networkingPeer.SendOutgoingCommands();
    }

    void DoSetPlayerScore(CharacterMainController _char, int newScore, ScoreMode updateMode)
    {
        if (!list_playerBounty.ContainsKey(_char))
            this.list_playerBounty.Add(_char, new GameScore(config_score_startShowScore));

        var _tempScore = list_playerBounty[_char];

        // SCORE_SHOW overwrites the bounty, while the three totals only ever rise, so a repeated
        // or stale RPC with a smaller value is ignored.
        switch (updateMode)
        {
            case ScoreMode.SCORE_SHOW:
                {
                    _tempScore.showScore = newScore;
                    break;
                }
            case ScoreMode.SCORE_KILL:
                {
                    if (_tempScore.totalKillScore < newScore)
                        _tempScore.totalKillScore = newScore;
                    break;
                }
            case ScoreMode.SCORE_RUNE:
                {
                    if (_tempScore.totalRuneScore < newScore)
                        _tempScore.totalRuneScore = newScore;
                    break;
                }
            case ScoreMode.SCORE_DIE:
                {
                    if (_tempScore.totalDieScore < newScore)
                        _tempScore.totalDieScore = newScore;
                    break;
                }
            default:
                break;
        }

        // Every change recomputes both team totals and refreshes each player's badge.
        UpdateTeamScore();
    }

    private void UpdateTeamScore()
    {
        // Team sides are judged against the local player's TeamCode, so _score_myTeam is always
        // the local player's side.
        int myTeamCode = PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode;

        this._score_myTeam = this.GetPlayerScore(PvPManager.MyPlayer).Score;
        this._score_otherTeam = 0;

        UpdatePlayerScore(PvPManager.MyPlayer);

        foreach (var ch in PvPManager.OtherPlayer)
        {
            if (ch.OnlineController.playerData.PlayerInfor.TeamCode == myTeamCode)
            {
                this._score_myTeam += this.GetPlayerScore(ch).Score;
            }
            else
            {
                this._score_otherTeam += this.GetPlayerScore(ch).Score;
            }

            UpdatePlayerScore(ch);
        }

        this.pvpManager.SetTeamScore(_score_myTeam, _score_otherTeam);
    }

    private void UpdatePlayerScore(CharacterMainController character)
    {
        // The badge shows the current bounty, not the total Score.
        character.UpdateScore(true, GetPlayerScore(character).showScore.ToString(), null);
    }

    void UpdateRuneTaker(int playerID)
    {
        photonView.RPC("RPC_UpdateRuneTaker", PhotonTargets.Others, playerID);
    }

    void UpdateRuneExit(int playerID)
    {
        photonView.RPC("RPC_UpdateRuneExit", PhotonTargets.Others, playerID);
    }

    private void SpawnRune(Vector3 postion, bool showNotif)
    {
        // Sent to All, the master included, so every client spawns its own pooled rune.
        photonView.RPC("RPC_SpawnRune", PhotonTargets.All, postion, showNotif);
    }

    private void DispawnRune(int playerID)
    {
        Debug.LogError("RPC_DispawnRune " + playerID);
        photonView.RPC("RPC_DispawnRune", PhotonTargets.All, playerID);
    }

    [PunRPC]
    void RPC_SpawnRune(Vector3 position, bool showNotif)
    {
        this._temp_itemRune = SimplePool.Spawn(this.Item_Rune, position, Quaternion.identity);
        // Capture time, area, delay, reset and action restrictions all come from gameModeData.
        _temp_itemRune.Init(gameModeData.RuneCaptureTime, gameModeData.RuneCaptureArea, gameModeData.RuneCaptureDelay,
            gameModeData.RuneCaptureReset, gameModeData.RuneCaptureRestrictWeapon, gameModeData.RuneCaptureRestrictSkill,
            gameModeData.RuneCaptureRestrictAbility, gameModeData.RuneCaptureRestrictHitting);

        _temp_itemRune.onPlayerTakeEvent = OnPlayerTakeChangeEvent;

        _temp_itemRune.onPlayerExitEvent = OnPlayerExitEvent;

        // Every rune after the first waits RuneDelay instead of RuneSpawnTime.
        this.Time_RuneShowUp = gameModeData.RuneDelay;
        if (showNotif)
            this.pvpManager.SetMainText("<color=yellow>THE RUNE</color> APPEARS", Color.white, 1, true);

        GameEvent.PvPEvent.RuneAppear.Instance.Rune = _temp_itemRune;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.RuneAppear.Instance);

        // Also cleared here on non-master clients, so every client holds the flag false while a
        // rune is up.
        bool_canShowRune = false;

        this.GameRuleController.OnRuneSpawn(this._temp_itemRune);
    }

    [PunRPC]
    void RPC_DispawnRune(int playerID)
    {
        // Only the first despawn of an active rune continues; a repeated RPC returns early, so a
        // capture is processed once per client.
        if (this._temp_itemRune != null && this._temp_itemRune.gameObject.activeSelf)
        {
            SimplePool.Despawn(this._temp_itemRune.gameObject);
        }
        else
        {
            return;
        }

        bool_canShowRune = true;

        CharacterMainController characterTake = null;

        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            characterTake = PvPManager.MyPlayer;
        }
        else
        {
            characterTake = pvpManager.GetOtherCharacterByID(playerID);
        }

        if (characterTake == null)
        {
            return;
        }

        // The capturer is stored in ItemRune's static CharacterOwner.
        ItemRune.CharacterOwner = characterTake;


        // The colour is relative to the local player: the local team is always BLUE and the other
        // RED.
        this.pvpManager.SetMainText(
            String.Format("{0} TEAM HAS CAPTURED  <color=yellow>THE RUNE</color>",
            (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.TeamCode == characterTake.OnlineController.playerData.PlayerInfor.TeamCode)
            ? "<color=blue>BLUE</color>" : "<color=red>RED</color>"
            ), Color.white, 3, true);

        // Only the client that owns the capturer adds RuneValue and broadcasts it, so the points
        // are added once. Example: totalRuneScore 0 with RuneValue 3 becomes 3.
        if (characterTake.OnlineController.IsMine)
        {
            int totalRuneScore = this.GetPlayerScore(characterTake).totalRuneScore + (int)gameModeData.RuneValue;
            SetPlayerScore(characterTake, totalRuneScore, ScoreMode.SCORE_RUNE);
        }



        GameEvent.PvPEvent.RuneDisappear.Instance.Rune = _temp_itemRune;
        GameUtils.RaiseMessage(GameEvent.PvPEvent.RuneDisappear.Instance);

        // Hides the GUI countdown object.
        Singleton<GUIManager>.Instance.SetCountDownObject(false, false, false, null, null);

        this.GameRuleController.OnRuneDispawn();
    }

    [PunRPC]
    void RPC_UpdateCharacterScore(int playerID, int score, int mode)
    {
        // The mode arrives as an int and is cast back; an unknown value falls through to default
        // and changes no score.
        ScoreMode updateMode = (ScoreMode)mode;

        CharacterMainController _character = null;

        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            _character = PvPManager.MyPlayer;
        }
        else
        {
            _character = PvPManager.Instance.GetOtherCharacterByID(playerID);
        }

        if (!list_playerBounty.ContainsKey(_character))
            this.list_playerBounty.Add(_character, new GameScore(config_score_startShowScore));

        DoSetPlayerScore(_character, score, updateMode);
    }

    [PunRPC]
    void RPC_UpdateRuneText(string text)
    {
        // Text that arrives before any rune has spawned is ignored.
        if (_temp_itemRune != null)
            _temp_itemRune.TextView = text;
    }

    [PunRPC]
    void RPC_UpdateRuneTaker(int playerID)
    {
        CharacterMainController character = null;

        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            character = PvPManager.MyPlayer;
        }
        else
        {
            character = PvPManager.Instance.GetOtherCharacterByID(playerID);
        }

        // Taker changes are applied only while the rune is active in the scene.
        if (_temp_itemRune != null && _temp_itemRune.gameObject.activeSelf)
        {
            this._temp_itemRune.UpdateTaker(character);
        }
    }

    [PunRPC]
    void RPC_UpdateRuneExit(int playerID)
    {
        CharacterMainController character = null;

        if (PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID == playerID)
        {
            character = PvPManager.MyPlayer;
        }
        else
        {
            character = PvPManager.Instance.GetOtherCharacterByID(playerID);
        }

        if (_temp_itemRune != null && _temp_itemRune.gameObject.activeSelf)
        {
            this._temp_itemRune.RemoveTaker(character);
        }
    }
}
