/*
 * A pooled trap placed in the world. Spawn resets it to a visible, unarmed state whose lifetime is
 * lastingDuration. Update counts timeVisible down, fading the icon for enemy-owned traps, and
 * enables the collider only after that countdown ends. The first character to touch the armed trap
 * starts IEExplosion. IEExplosion shows the range marker, waits timeWaitForExplosion seconds,
 * returns the trap to the pool and spawns a LightningTrapExplosion at the trap's position with the
 * skill's power, range, duration and percent. ApplyEffect hands off to the explosion prefab.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningTrap : BaseSkill
{
    private float timeVisible;
    private float timeEndTrap;
    private float aoeRange;
    public LightningTrapExplosion explosionPrefab;
    public GameObject rangeObj;
    public GameObject effect;
    private bool isExplosion;

    public float timeOutVisible = 1f;
    public float timeWaitForExplosion = 1f;

    private SpriteRenderer iconRender;
    private Collider2D colliderObj;


    /// <summary>
    /// Starts white; Update changes only its alpha before copying it to the icon.
    /// </summary>
    Color color = Color.white;


    private void Awake()
    {
        iconRender = GetComponent<SpriteRenderer>();
        colliderObj = GetComponent<Collider2D>();
    }

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);

        SetSkillLayer();
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, true, 0, skillData.power, targetCharacter);
    }

    public override void InitSkillLevel(int level)
    {
        skillLevel = level;
    }

    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        // Update checks this deadline every frame, so the trap is despawned when it passes even if
        // it never exploded.
        timeEndTrap = Time.time + skillData.lastingDuration;
        transform.parent = null;

        isExplosion = false;
        // These values are reset on every Spawn because pooled instances keep whatever state they
        // had when they were last despawned.
        timeVisible = timeOutVisible;
        iconRender.color = Color.white;

        effect.SetActive(true);
        rangeObj.SetActive(false);
        colliderObj.enabled = false;
    }


    private void Update()
    {

        // There is no return after Despawn, so the rest of Update still runs in this frame.
        if (Time.time > timeEndTrap)
        {
            SimplePool.Despawn(gameObject);
        }

        if (timeVisible > 0)
        {
            timeVisible -= Time.deltaTime;

            if (isEnemySkill)
            {
                // The alpha runs from 1.5 down to 0.5. For example, with timeOutVisible 1 and 0.5
                // s left it is 0.5/1 + 0.5 = 1.0. Once the countdown ends, the else branch drops
                // it to 0.
                color.a = timeVisible / (float)timeOutVisible + 0.5f;
                iconRender.color = color;
            }

            // The collider stays off for the whole visible phase, so nothing can set the trap off
            // while it can still be seen.
            colliderObj.enabled = false;
        }
        else
        {
            if (isEnemySkill)
            {
                color.a = 0;
                iconRender.color = color;
                effect.SetActive(false);
            }
            colliderObj.enabled = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnObjectEnter(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        OnObjectEnter(collision);
    }

    void OnObjectEnter(Collider2D collision)
    {
        if (collision.GetComponent<CharacterMainController>() != null)
        {
            // Trigger-stay fires every frame while a character overlaps the trap. This flag keeps
            // those calls from starting more coroutines.
            if (isExplosion)
            {
                return;
            }

            isExplosion = true;
            StartCoroutine(IEExplosion());
        }
    }

    IEnumerator IEExplosion()
    {
        // Restores full opacity so an enemy trap that had faded out can be seen during the warning
        // delay.
        GetComponent<SpriteRenderer>().color = Color.white;
        rangeObj.SetActive(true);
        yield return new WaitForSeconds(timeWaitForExplosion);

        rangeObj.SetActive(false);
        effect.SetActive(true);
        SimplePool.Despawn(gameObject);

        // The explosion is placed at this trap's position and given targetCharacter as its
        // shooter.
        LightningTrapExplosion PoolexPlosion = SimplePool.Spawn(explosionPrefab);

        PoolexPlosion.transform.position = transform.position;
        PoolexPlosion.SetData(targetCharacter, skillData.power, skillData.effectiveRange, skillData.effectiveDuration, skillData.powerPercent);
        PoolexPlosion.SetSkillData(skillStat, skillLevel);
    }

    public override void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        explosionPrefab.ApplyEffect(characterShoot, target, data);
    }
}
