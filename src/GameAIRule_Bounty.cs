/*
 * Drives online bot AI around a single rune item in a PvP match. InitAIRule subscribes to
 * rune-taker, death, spawn and process-change events, and StartGameAIRule collects the bots and
 * splits them into the two team lists from GetCharacterByTeam. OnRuneSpawn stores the rune, gives
 * every bot a circle path, and lets each team pick one bot to capture while the other eligible
 * bots move to the rune. When someone takes the rune, the side judged against pvpManager.MyTeamID
 * chases the taker. When the rune has no taker, a coroutine repeats the capture choice every 10
 * seconds while the rune stays active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAIRule_Bounty : GameAIRule
{
    /// <summary>
    /// Bot controllers found among PvPManager.OtherPlayer in StartGameAIRule; they get the capture
    /// checks and the rune circle paths.
    /// </summary>
    List<OnlineBotAIMainController> AIs;
    /// <summary>
    /// Scratch list reused by CheckAndCaptureRune and cleared on each call, so bots picked for one
    /// team never carry over to the other.
    /// </summary>
    List<OnlineBotAIMainController> _bot_selected = new List<OnlineBotAIMainController>();

    /// <summary>
    /// Bots from the first and second lists of GetCharacterByTeam; they stay null until
    /// StartGameAIRule runs.
    /// </summary>
    List<OnlineBotAIMainController> team_my;
    List<OnlineBotAIMainController> team_other;

    /// <summary>
    /// Aliases of team_my and team_other, reassigned whenever the rune taker changes.
    /// </summary>
    List<OnlineBotAIMainController> team_attack;
    List<OnlineBotAIMainController> team_defend;

    /// <summary>
    /// The current rune, set by OnRuneSpawn and set to null by OnRuneDispawn.
    /// </summary>
    ItemRune item_rune;

    /// <summary>
    /// Handle to the running DoCheckRule, kept so a restart can stop the old loop first.
    /// </summary>
    IEnumerator IEDoCheckRule;
    /// <summary>
    /// AIs is created here, so this must run before StartGameAIRule, which fills it.
    /// </summary>
    public override void InitAIRule(PvPManager pvpManager)
    {
        base.InitAIRule(pvpManager);
        AIs = new List<OnlineBotAIMainController>();

        GameUtils.AddHandler<GameEvent.PvPEvent.ItemRuneUpdateTaker>(OnItemRuneUpdateTakerEvent);
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterDie>(OnCharacterDieEvent);
        GameUtils.AddHandler<GameEvent.PvPEvent.CharacterSpawn>(OnCharacterSpawnEvent);
        GameUtils.AddHandler<GameEvent.PvPEvent.GameAIChangeProcess>(OnGameAIChangeProcessEvent);
    }

    /// <summary>
    /// Spawn events are received but change nothing.
    /// </summary>
    void OnCharacterSpawnEvent(GameEvent.PvPEvent.CharacterSpawn obj)
    {
        
    }

    void OnGameAIChangeProcessEvent(GameEvent.PvPEvent.GameAIChangeProcess obj)
    {
        UpdateAndNewCapture(obj.character);
    }

    void OnCharacterDieEvent(GameEvent.PvPEvent.CharacterDie obj)
    {
        UpdateAndNewCapture(obj.character);

    }

    /// <summary>
    /// Characters without a bot controller are ignored. The bot leaves capture mode, and while the
    /// rune is active its team picks a capturer again. A bot not in team_my is treated as
    /// team_other.
    /// </summary>
    private void UpdateAndNewCapture(CharacterMainController character)
    {
        OnlineBotAIMainController botAI = character.GetComponent<OnlineBotAIMainController>();
        if (botAI != null)
        {
            botAI.SetCaptureMode(false);
            if (item_rune != null && item_rune.gameObject.activeSelf)
            {
                if (team_my.Contains(botAI))
                {
                    CheckAndCaptureRune(team_my);
                }
                else
                {
                    CheckAndCaptureRune(team_other);
                }
            }
        }
    }

    /// <summary>
    /// Reacts to a change of rune holder: with a taker, bots chase or drop capture; with none, the
    /// periodic capture check restarts.
    /// </summary>
    void OnItemRuneUpdateTakerEvent(GameEvent.PvPEvent.ItemRuneUpdateTaker obj)
    {
        if (item_rune != null)
        {
            if (item_rune.CurrentTaker != null)
            {
                // If the taker's team code matches pvpManager.MyTeamID, team_other attacks and
                // team_my defends; otherwise the roles swap.
                if (item_rune.CurrentTaker.OnlineController.playerData.PlayerInfor.TeamCode == pvpManager.MyTeamID)
                {
                    team_attack = team_other;
                    team_defend = team_my;
                }
                else
                {
                    team_attack = team_my;
                    team_defend = team_other;
                }

                // Low-HP attackers are skipped, leaving them to CanAutoMoveAwayWhenLowHP; the
                // others drop their capture point and target the taker.
                foreach (OnlineBotAIMainController b in team_attack)
                {
                    if (b != null)
                    {
                        if (!b.IsLowHP())
                        {
                            b.DiscapturePoint();
                            b.SetCurentAttackTarget(item_rune.CurrentTaker.transform);
                        }
                    }
                }

                // Defenders drop their capture point, except the bot that is the taker itself.
                foreach (OnlineBotAIMainController b in team_defend)
                {
                    if (b != null)
                    {
                        if (b.CharacterController != item_rune.CurrentTaker)
                        {
                            b.DiscapturePoint();
                        }
                    }
                }
            }
            else
            {
                // Unity will not start a coroutine on an inactive GameObject, hence the check.
                if (gameObject.activeSelf)
                {
                    if (IEDoCheckRule != null) StopCoroutine(IEDoCheckRule);
                    IEDoCheckRule = DoCheckRule();
                    StartCoroutine(IEDoCheckRule);
                }
            }
        }
    }

    /// <summary>
    /// Waits 10 seconds before each check, then checks the rune again, since it may have been
    /// despawned or deactivated during the wait.
    /// </summary>
    IEnumerator DoCheckRule()
    {
        while (item_rune != null && item_rune.gameObject.activeInHierarchy)
        {
            yield return Yielders.Get(10f);
            if (item_rune != null && item_rune.gameObject.activeInHierarchy)
            {
                CheckAndCaptureRune(team_my);
                CheckAndCaptureRune(team_other);
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Any bot can belong to AIs and also to one of the team lists, so the capture checks and the
    /// team roles apply to the same controllers.
    /// </summary>
    public override void StartGameAIRule()
    {
        base.StartGameAIRule();

        foreach (CharacterMainController b in PvPManager.OtherPlayer)
        {
            OnlineBotAIMainController ai = b.GetComponent<OnlineBotAIMainController>();
            if (ai != null)
            {
                AIs.Add(ai);
            }
        }

        foreach (OnlineBotAIMainController ai in AIs)
        {
            ai.CanAutoMoveAwayWhenLowHP = true;
            // Both lambdas read item_rune when called, so they follow later spawns and despawns;
            // for example, after OnRuneDispawn the end check returns true.
            ai.BoolAction_CaptureStartCheck = () =>
            {
                if (item_rune != null && item_rune.gameObject.activeSelf)
                {
                    return true;
                }
                return false;
            };
            ai.BoolAction_CaptureEndCheck = () =>
            {
                if (item_rune == null || !item_rune.gameObject.activeSelf)
                {
                    return true;
                }
                return false;
            };
        }
        if (AIs.Count == 0)
        {
            Debug.Log("<color=red>No AI</color>");
        }

        // Characters without a bot controller are skipped, so a team made only of human players
        // gives an empty list, which CheckAndCaptureRune returns on at once.
        List<CharacterMainController> pA, pB;
        pvpManager.GetCharacterByTeam(out pA, out pB);
        team_my = new List<OnlineBotAIMainController>();
        team_other = new List<OnlineBotAIMainController>();
        foreach (CharacterMainController b in pA)
        {
            OnlineBotAIMainController ai = b.GetComponent<OnlineBotAIMainController>();
            if (ai != null)
            {
                team_my.Add(ai);
            }
        }
        foreach (CharacterMainController b in pB)
        {
            OnlineBotAIMainController ai = b.GetComponent<OnlineBotAIMainController>();
            if (ai != null)
            {
                team_other.Add(ai);
            }
        }

    }
    public override void UpdateAIRule()
    {
        base.UpdateAIRule();
        
    }

    /// <summary>
    /// The team code comes from the first bot. If the team must take the rune, every bot loses
    /// CanCaptureObject, and bots that are not low HP, whose target is missing or not low HP, are
    /// picked. If not, nothing changes.
    /// </summary>
    void CheckAndCaptureRune(List<OnlineBotAIMainController> _team)
    {
        if (_team.Count <= 0) return;

        int my_team_code = _team[0].CharacterController.OnlineController.playerData.PlayerInfor.TeamCode;

        // add to list 
        _bot_selected.Clear();
        if (HaveToTakeRune(my_team_code))
        {
            foreach (OnlineBotAIMainController ai in _team)
            {
                if (!ai.IsLowHP())
                {
                    if (ai.GetCurrentAttackTargetCharacter() == null
                        || (ai.GetCurrentAttackTargetCharacter() != null
                        && !ai.GetCurrentAttackTargetCharacter().isLowHP()))
                    {
                        _bot_selected.Add(ai);
                    }
                }
                ai.CanCaptureObject = false;
            }

            // sort list
            if (_bot_selected.Count > 0)
            {
                // Ascending current health, so the weakest eligible bot captures: healths 80, 35,
                // 60 give the 35 bot the capture, and the 60 and 80 bots move to the rune.
                _bot_selected.Sort((OnlineBotAIMainController a1, OnlineBotAIMainController a2) =>
                {
                    return a1.CharacterController.CurrentHealth.CompareTo(a2.CharacterController.CurrentHealth);
                });
                OnlineBotAIMainController ai = _bot_selected[0];
                ai.CanCaptureObject = true;
                ai.CaptureObject = item_rune.gameObject;

                // go to rune point
                for (int i = 1; i < _bot_selected.Count; i++)
                {

                    // Each non-capturing selected bot moves to a zone of size (2, 2) at the rune's
                    // position.
                    _bot_selected[i].AutoMoveToZone(item_rune.transform.position, new Vector2(2, 2));
                }
            }
        }
    }

    /// <summary>
    /// Needs the team lists from StartGameAIRule, because both capture checks read them right away.
    /// </summary>
    public void OnRuneSpawn(ItemRune itemRule)
    {
        item_rune = itemRule;


        foreach (OnlineBotAIMainController ai in AIs)
        {
            ai.SetMoveAroundPath(itemRule.GetCirclePoints());
        }

        CheckAndCaptureRune(team_my);
        CheckAndCaptureRune(team_other);

        
    }

    /// <summary>
    /// True when the rune is active and either held by nobody or held by a player whose team code
    /// differs from teamCode. False when the team already holds it or the rune is gone.
    /// </summary>
    bool HaveToTakeRune(int teamCode)
    {
        if (item_rune != null && item_rune.gameObject.activeInHierarchy)
        {
            if (item_rune.CurrentTaker == null)
            {
                return true;
            }
            else if (item_rune.CurrentTaker.OnlineController.playerData.PlayerInfor.TeamCode != teamCode)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clearing the reference ends the DoCheckRule loop and makes the capture start check return
    /// false.
    /// </summary>
    public void OnRuneDispawn()
    {
        item_rune = null;
    }
}
