/*
 * Charges an ability meter over time and from damage dealt, then spends it to cast the hero's
 * ability. ApplyAbility must run first, because it caches the sibling controllers and sets the
 * meter's maximum and gain rates. FixedUpdate and AddDamage both fill the meter and share
 * isAvaible, so OnAbilityAvailable fires once per fill. DoAbility spawns a pooled ability, flags
 * skill use for the ability's duration and calls Reset, which empties the meter. For the player,
 * each meter change is mirrored to the GUI ability button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAbilityController : MonoBehaviour
{
    [SerializeField] Transform abilityAttackmentFront;
    [SerializeField] Transform abilityAttackmentBack;
    Transform abilityAttackment;


    BaseAbility abilityPrefab;
    Ability abilityStat;
    AbilityData abilityData;

    public bool isPlayer;

    CharacterMainController characterMain;
    CharacterWeaponController characterWeapon;

    /// <summary>
    /// FixedUpdate can push the meter past the maximum by one step's gain, e.g. 99.9 + 10/s × 0.02
    /// s = 100.1; only AddDamage clamps it.
    /// </summary>
    public float currentAbilityPoint;
    public float abilityPointDefault;
    float abilityPointPerSecond;
    /// <summary>
    /// Used only for non-player characters; the player's per-damage gain comes from the GUI ability
    /// button.
    /// </summary>
    float abilityPointPerDmgDealt;

    bool isInit;
    bool isAvaible;

    public Action OnAbilityAvailable;
    public Action OnAbilityReset;

    void Start()
    {

    }

    void FixedUpdate()
    {
        if (currentAbilityPoint < abilityPointDefault)
        {
            currentAbilityPoint += abilityPointPerSecond * Time.deltaTime;
            if (isPlayer)
            {
                GUIManager.Instance.buttonAbility.SetAbilityPoint(currentAbilityPoint);
            }
        }
        else if (!isAvaible)
        {
            // Until ApplyAbility sets a maximum it is 0, so this branch runs on the first step.
            Debug.Log("Ability Available");
            isAvaible = true;
            if (OnAbilityAvailable != null)
                OnAbilityAvailable();
        }
    }

    /// <summary>
    /// Example: with a per-damage rate of 0.5, 40 damage adds 20 points; at 90 of 100 that gives
    /// 110, which is clamped to 100, and OnAbilityAvailable fires if it hasn't since the last
    /// Reset.
    /// </summary>
    public void AddDamage(float damage)
    {
        currentAbilityPoint += (isPlayer ? GUIManager.Instance.buttonAbility.abilityPointPerDmgDealt : abilityPointPerDmgDealt) * damage;
        if (currentAbilityPoint >= abilityPointDefault)
        {
            currentAbilityPoint = abilityPointDefault;
            if (!isAvaible)
            {
                isAvaible = true;
                if (OnAbilityAvailable != null)
                    OnAbilityAvailable();
            }
        }
        if (isPlayer)
        {
            GUIManager.Instance.buttonAbility.SetAbilityPoint(currentAbilityPoint);
        }
    }

    public void Reset()
    {
        currentAbilityPoint = 0;
        isAvaible = false;
        if (OnAbilityReset != null)
            OnAbilityReset();
    }

    /// <summary>
    /// Runs once because isInit blocks later calls, but isInit is set only at the end, so a hero
    /// without an ability prefab returns early and a later call tries again.
    /// </summary>
    public void ApplyAbility(Hero heroStat, int level, int grade, bool isPlayer)
    {
        if (isInit) return;
        this.isPlayer = isPlayer;
        characterMain = GetComponent<CharacterMainController>();
        characterWeapon = GetComponent<CharacterWeaponController>();

        abilityStat = heroStat.ability;
        abilityPrefab = abilityStat.abilityPrefab;
        abilityData = abilityStat.GetAbilityData(level, grade);

        if (abilityPrefab == null) return;

        abilityPrefab.InitAbility(characterMain, abilityStat);
        abilityPrefab.InitAbilityLevel(level, grade);
        if (abilityData != null)
        {
            if (isPlayer)
            {
                GUIManager.Instance.buttonAbility.SetupAbility(abilityPrefab, abilityData, this);
            }

            abilityPointDefault = abilityData.abilityPoint;
            abilityPointPerSecond = abilityData.pointGainPerSecond;
            abilityPointPerDmgDealt = abilityData.pointGainPerDmgDealt;
        }
        isInit = true;
    }

    public void PlayAnimAbility() { }

    public bool IsAbilityAvailable()
    {
        return currentAbilityPoint >= abilityPointDefault;
    }

    /// <summary>
    /// Does not look at the meter: Reset runs at the end on every path and empties it.
    /// </summary>
    public void DoAbility(Vector2 direction, Vector3 target)
    {
        if (characterMain != null)
        {
            characterMain.StartUltimate();
        }

        if (characterWeapon != null)
        {
            BaseAbility _ability = SimplePool.Spawn<BaseAbility>(abilityPrefab);
            _ability.InitAbility(characterMain, abilityStat);
            _ability.InitAbilityData(abilityData);
            abilityAttackment = abilityAttackmentFront.gameObject.activeInHierarchy ? abilityAttackmentFront : abilityAttackmentBack;
            // Direction casts stay parented to the character at its origin and spawn from this
            // object's position; other casts start at the character, are detached so they don't
            // follow it, and Spawn is given the target.
            if (abilityStat.CastBehaviour == SKILL_CAST_TYPE.DIRECTION || abilityStat.CastBehaviour == SKILL_CAST_TYPE.INSTANT_DIRECTION)
            {
                _ability.transform.parent = characterMain.transform;
                _ability.transform.localPosition = Vector3.zero;
                _ability.Spawn(direction, transform.position, null);
            }
            else
            {
                _ability.transform.parent = characterMain.transform;
                _ability.transform.localPosition = Vector3.zero;
                _ability.transform.parent = null;
                _ability.Spawn(direction, target, null);
            }
            characterWeapon.ResetWeapon();
        }
        if (characterMain != null)
        {
            // The skill flag lasts abilityData.lastingDuration, and during that time
            // CharacterCheckStatus.CheckStateAvailable reports busy unless the skill flag is
            // excluded.
            StartCoroutine(IESetStatus(abilityData.lastingDuration));
            characterMain.SendRPCDoAbility(direction, target);
        }
        Reset();
    }

    public AbilityData GetAbilityData()
    {
        return abilityData;
    }

    public Ability GetAbilityStat()
    {
        return abilityStat;
    }

    /// <summary>
    /// Only later casts use the new data; the meter maximum and gain rates keep the values
    /// ApplyAbility set.
    /// </summary>
    public void ChangeAbilityData(AbilityData data)
    {
        abilityData = data;
        if (isPlayer)
        {
            GUIManager.Instance.buttonAbility.SetupAbility(abilityPrefab, abilityData, this);
        }
    }

    IEnumerator IESetStatus(float timeDoAbility)
    {
        characterMain.StatusChecking.SetUsingSkill(true);
        yield return new WaitForSeconds(timeDoAbility);
        characterMain.StatusChecking.SetUsingSkill(false);
    }
}
