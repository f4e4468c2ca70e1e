/*
 * Drives a bot that fights with three skill slots: attack, movement and special. Start sets HP and
 * speed from data, targets the player, spawns a pooled skill for every entry in each of the three
 * action-stat lists, and picks one skill per slot by weighted chance. Each frame, Update counts
 * down each slot's cooldown and marks the slot ready when MzU.ManualCountdown returns 1. A ready
 * slot fires only if no skill is running, the post-skill delay has run out and its range or path
 * checks pass. When a fired skill completes, it rolls a new skill for its slot and OnSkillDone
 * restores movement.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BotAIMainController : CharacterAIMainController {

    public BotAIAction actions;
    public Mob_MobStat data;

    /// <summary>
    /// The skill chosen for each slot right now; each is replaced by UpdateAttackment,
    /// UpdateMovement or UpdateSpecial after it completes.
    /// </summary>
    private BaseBOTSkill _skill_current_attack;
    private BaseBOTSkill _skill_current_movement;
    private BaseBOTSkill _skill_current_special;

    /// <summary>
    /// The skill fired most recently. It is not cleared when that skill completes.
    /// </summary>
    [HideInInspector] public BaseBOTSkill _skill_current = null;

    [InfoBox("Attack target if target on range")]
    [SerializeField]
    private float attackRange = 5;

    /// <summary>
    /// The ready flags are set when a slot's countdown returns 1 and cleared when the slot fires or
    /// rolls a new skill. _isActiveSkill is shared by all three slots, so none of them fires while
    /// another skill is running.
    /// </summary>
    private bool _canActiveSkillAttack = false;
    private bool _canActiveSkillMove = false;
    private bool _canActiveSkillSpecial = false;
    private bool _isActiveSkill = false;
    /// <summary>
    /// These lists hold every spawned skill for a slot and stay filled, so the same skill can be
    /// rolled again.
    /// </summary>
    private List<BaseBOTSkill> skills_attackment = new List<BaseBOTSkill>();
    private List<BaseBOTSkill> skills_movement = new List<BaseBOTSkill>();
    private List<BaseBOTSkill> skills_special = new List<BaseBOTSkill>();

    /// <summary>
    /// Returns -1 when there is no target, and -1 passes any "distance &lt;= range" test with a
    /// non-negative range.
    /// </summary>
    private float DistanceToTarget {
        get {
            if(currentAttackTarget == null) return -1;
            return Vector2.Distance(currentAttackTarget.position, transform.position);
        }
    }

    /// <summary>
    /// A negative Sight turns sight off entirely.
    /// </summary>
    private bool CheckOnSight {
        get {
            if(data != null) {
                if(data.Sight < 0) return false;
                if(DistanceToTarget <= data.Sight) {
                    return true;
                } else {
                    return false;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Uses the cast range of the current attack skill. It returns false if there is no target, no
    /// data or no attack skill.
    /// </summary>
    private bool CheckOnAttackRange {
        get {
            if(currentAttackTarget == null || data == null || _skill_current_attack == null) return false;
            if(DistanceToTarget <= _skill_current_attack.skillData.castRange) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// CastInAttackRange -1 allows movement with no checks. Any other value needs the target in
    /// sight. Inside attack range, only the value 1 allows movement; outside it, movement is always
    /// allowed. For example, with value 0, a target at distance 3, Sight 10 and castRange 5,
    /// movement is refused.
    /// </summary>
    private bool CheckCanMovement {
        get {
            if(data != null && _skill_current_movement != null) {
                if(_skill_current_movement.mobActionStat.CastInAttackRange == -1) {
                    return true;
                } else if(CheckOnSight) {
                    if(CheckOnAttackRange) {
                        if(_skill_current_movement.mobActionStat.CastInAttackRange == 1) {
                            return true;
                        } else {
                            return false;
                        }
                    } else {
                        return true;
                    }
                } else {
                    return false;
                }
            } else {
                return false;
            }
        }
    }

    protected override void Start() {
        base.Start();
        // Turns off reacting to damage by moving away and drops the damage callback, so only the
        // skills below drive the bot.
        CanAutoMoveAwayFromDamage = false;
        CharacterController.OnTakeDamageCallBack = null;
        // The cast drops any fraction of the HP stat.
        CharacterController.SetHP((int) data.HP);
        CharacterController.SetMoveSpeed(data.MoveSpeed);

        GameUtils.AddHandler<GameEvent.SetMainCharacterEvent>(OnSetMainCharacterEvent);
        // Called directly so the player becomes the target now, without waiting for the event.
        OnSetMainCharacterEvent(null);

        // CanAttackTarget compares against this value, so the "attack" check is really a sight
        // check.
        autoMoveToAttackTargetRange = data.Sight;
        Debug.Log(data.ActionStats.Length);

        foreach(var att in data.ActionStats_Attackment) {
            if(att.skillStat.skillPrefab != null) {
                var skill = (BaseBOTSkill)SimplePool.Spawn(att.skillStat.skillPrefab);
                skill.mobActionStat = att;
                skill.InitData(CharacterController, att.skillStat);
                Debug.Log(att.skillStat);
                skills_attackment.Add(skill);
            } else {
                Debug.LogError("Cant load SkillPrefab");
            }
        }

        foreach(var move in data.ActionStats_Movement) {
            if(move.skillStat.skillPrefab != null) {
                var skill = (BaseBOTSkill)SimplePool.Spawn(move.skillStat.skillPrefab);
                skill.mobActionStat = move;
                Debug.Log(gameObject.name + "==========" + move.name);
                skill.InitData(CharacterController, move.skillStat);
                Debug.Log(move.skillStat);
                skills_movement.Add(skill);
            } else {
                Debug.LogError("Cant load SkillPrefab");
            }
        }

        foreach(var special in data.ActionStats_Special) {
            if(special.skillStat.skillPrefab != null) {
                var skill = (BaseBOTSkill)SimplePool.Spawn(special.skillStat.skillPrefab);
                skill.mobActionStat = special;
                skill.InitData(CharacterController, special.skillStat);
                Debug.Log(special.skillStat);
                skills_special.Add(skill);
            } else {
                Debug.LogError("Cant load SkillPrefab");
            }
        }

        // Runs after all three lists are filled so each slot gets a first skill and cooldown. A
        // slot with an empty list keeps a null skill and never becomes ready.
        UpdateAttackment();
        UpdateMovement();
        UpdateSpecial();
    }

    /// <summary>
    /// Despawns the previous attack skill, rolls a new one, and parents it to the bot at zero
    /// offset so it follows the bot. The cooldown starts from the new skill's coolDown, and the
    /// slot is not ready until that countdown ends.
    /// </summary>
    private void UpdateAttackment()
    {
        if (_skill_current_attack != null) {
            _skill_current_attack.DeSpawn();
        }
        if (skills_attackment.Count > 0) {
            _skill_current_attack = GetRandomSkill(skills_attackment);
            _skill_current_attack.transform.parent = transform;
            _skill_current_attack.transform.localPosition = Vector3.zero;
            _temp_count_skillAttack = _skill_current_attack.skillData.coolDown;
            Debug.Log(_skill_current_attack.skillStat.name);
        } 
        _canActiveSkillAttack = false;
    }

    private void UpdateMovement()
    {
        if (_skill_current_movement != null) {
            _skill_current_movement.DeSpawn();
        }
        if (skills_movement.Count > 0) {
            _skill_current_movement = GetRandomSkill(skills_movement);
            _skill_current_movement.transform.parent = transform;
            _skill_current_movement.transform.localPosition = Vector3.zero;
            _temp_count_skillMovement = _skill_current_movement.skillData.coolDown;
        }
        _canActiveSkillMove = false;
    }

    private void UpdateSpecial()
    {
        if (_skill_current_special != null) {
            _skill_current_special.DeSpawn();
        }
        if (skills_special.Count > 0) {
            _skill_current_special = GetRandomSkill(skills_special);
            _skill_current_special.transform.parent = transform;
            _skill_current_special.transform.localPosition = Vector3.zero;
            _temp_count_skillSpecial = _skill_current_special.skillData.coolDown;
        }
        _canActiveSkillSpecial = false;
    }

    /// <summary>
    /// Weighted pick. Chances are rescaled to percentages and summed until the total reaches a roll
    /// from 1 to 100. Example: chances 1 and 3 give 25 and 75. A roll of 30 passes 25 and stops at
    /// 100, so the second skill is picked. Returning the last skill covers float rounding that
    /// leaves the total just under the roll.
    /// </summary>
    private BaseBOTSkill GetRandomSkill(List<BaseBOTSkill> skills) {
        if(skills.Count == 0) {
            return null;
        } else if(skills.Count == 1) {
            return skills[0];
        } else {
            float sumChance = 0;
            foreach(var s in skills) {
                sumChance += s.mobActionStat.Chance;
            }
            foreach(var s in skills) {
                // The percentage is stored on the shared action stat, so it is overwritten by
                // every pick.
                s.mobActionStat._temp_change = 100 * s.mobActionStat.Chance / sumChance;
            }

            int r = Random.Range(1, 101);
            sumChance = 0;

            for (int i = 0; i < skills.Count; i++)
            {
                sumChance += skills[i].mobActionStat._temp_change;
                if (sumChance >= r)
                {
                    return skills[i];
                }
            }
            return skills[skills.Count - 1];
        }
    }

    void OnSetMainCharacterEvent(GameEvent.SetMainCharacterEvent obj) {
        // The event argument is ignored; the target always comes from GameManager's player.
        SetAttackTargets(new Transform[] { Singleton<GameManager>.Instance.player });
    }

    protected override void Update()
    {
        base.Update();
        // Decremented directly every frame, so the delay keeps going negative after it runs out.
        // Only "<= 0" is checked.
        _temp_delayAfterSkill -= Time.deltaTime;

        if(MzU.ManualCountdown(ref _temp_count_skillAttack) == 1) {
            _canActiveSkillAttack = true;
        }
        if(MzU.ManualCountdown(ref _temp_count_skillMovement) == 1) {
            _canActiveSkillMove = true;
        }
        if(MzU.ManualCountdown(ref _temp_count_skillSpecial) == 1) {
            _canActiveSkillSpecial = true;
        }

        if(_canActiveSkillAttack) {
            Debug.Log("_skill_current_attack.skillData.castRange " + _skill_current_attack.skillData.castRange);
            if(!_isActiveSkill && _temp_delayAfterSkill <= 0) {
                // A negative castRange means no range limit. CheckCanShot must also pass for the
                // target's position.
                if(currentAttackTarget != null && (_skill_current_attack.skillData.castRange < 0 || DistanceToTarget <= _skill_current_attack.skillData.castRange)) {
                    if(CharacterController.CheckCanShot(currentAttackTarget.position)) {
                        ActiveSkillAttack();
                    }
                }
            }
        }

        // Movement is checked after attack. If attack fired on this frame, _isActiveSkill is
        // already true and movement waits.
        if(_canActiveSkillMove && !_isActiveSkill && _temp_delayAfterSkill <= 0) {
            if(currentAttackTarget != null && CheckCanMovement && CharacterController.CheckCanMove(currentAttackTarget.position)) {
                ActiveSkillMovent();
            }
        }

        // The special slot checks for a null skill itself and also asks the skill whether it can
        // spawn.
        if (_canActiveSkillSpecial && !_isActiveSkill && _temp_delayAfterSkill <= 0 && _skill_current_special != null) {
            if (currentAttackTarget != null && _skill_current_special.CanSpawn()) {
                ActiveSkillSpecial();
            }
        }
    }

    private void ActiveSkillAttack() {
        Debug.Log("<color=yellow>ACTIVE SkillAtt</color>");
        if(_skill_current_attack != null) {
            CanMove = false;
            _isActiveSkill = true;
            // The completion callback is set before Spawn so it is in place when the skill runs.
            // On completion it rolls the next attack skill and then releases the bot.
            _skill_current_attack.OnCompleteAction = () => {
                UpdateAttackment();
                OnSkillDone();
            };
            _skill_current_attack.Spawn(Vector2.zero, currentAttackTarget.position, currentAttackTarget.gameObject);
            _skill_current = _skill_current_attack;
        }
        // The ready flag is cleared even when there is no skill, so the slot waits for its next
        // countdown.
        _canActiveSkillAttack = false;
    }

    private void ActiveSkillMovent() {
        Debug.Log("<color=yellow>ACTIVE SkillMove</color>");
        if(_skill_current_movement != null) {
            CanMove = false;
            _isActiveSkill = true;
            _skill_current_movement.OnCompleteAction = () => {
                UpdateMovement();
                OnSkillDone();
            };
            _skill_current_movement.Spawn(Vector2.zero, currentAttackTarget.position, currentAttackTarget.gameObject);
            _skill_current = _skill_current_movement;
        }
        _canActiveSkillMove = false;
    }

    private void ActiveSkillSpecial() {
        Debug.Log("<color=yellow>ACTIVE SkillSpecial</color>");
        if(_skill_current_special != null) {
            CanMove = false;
            _isActiveSkill = true;
            _skill_current_special.OnCompleteAction = () => {
                UpdateSpecial();
                OnSkillDone();
            };
            _skill_current_special.Spawn(Vector2.zero, currentAttackTarget.position, currentAttackTarget.gameObject);
            _skill_current = _skill_current_special;
        }
        _canActiveSkillSpecial = false;
    }

    /// <summary>
    /// These counters hold MzU.StopValue until UpdateAttackment, UpdateMovement or UpdateSpecial
    /// loads a cooldown.
    /// </summary>
    private float _temp_count_skillAttack = MzU.StopValue;
    private float _temp_count_skillMovement = MzU.StopValue;
    private float _temp_count_skillSpecial = MzU.StopValue;
    private float _temp_delayAfterSkill = MzU.StopValue;

    /// <summary>
    /// Shared end step for all three slots. It lets the bot move again and blocks any new skill for
    /// 1 second of deltaTime.
    /// </summary>
    private void OnSkillDone() {
        CanMove = true;
        _temp_delayAfterSkill = 1;
        _isActiveSkill = false;
        // If the bot chases in SIMPLE mode, cannot move toward the target and wanders inside an
        // area, its wander centre is moved to where it stands now.
        if(currentAttackTarget != null)
            if(canAutoMoveToAttackTarget)
                if(autoMoveToAttackTargetType == AutoMoveToAttackTargetType.SIMPLE)
                    if(!CharacterController.CheckCanMove(currentAttackTarget.transform.position) && canMoveRandom)
                        if(randomMoveType == RandomMoveType.IN_AREA) {
                            position_Init = transform.position;
                        }
    }

    /// <summary>
    /// Attack range is the current attack skill's cast range, or 0 when that slot has no skill.
    /// </summary>
    protected override float GetAttackRange() {
        if(_skill_current_attack != null) {
            return _skill_current_attack.skillData.castRange;
        } else {
            return 0;
        }
    }

    protected override float GetVisionRange() {
        if(data != null) {
            return data.Sight;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Distances ignore z, and the limit is autoMoveToAttackTargetRange, which Start set to
    /// data.Sight.
    /// </summary>
    protected override bool CanAttackTarget() {
        return Vector3.Distance(MzU.GetVector3WithoutZ(transform.position), MzU.GetVector3WithoutZ(currentAttackTarget.position)) <= autoMoveToAttackTargetRange;
    }

    /// <summary>
    /// Attacks come from the skill slots in Update, so the base attack step does nothing here.
    /// </summary>
    protected override void AttackTarget() {
       
    }
}
