/*
 * A poison trap. Spawn resets it to a visible, unarmed state with the collider off and a lifetime
 * of lastingDuration. For enemy traps, Update fades the icon over timeOutVisible and then hides
 * it; for every trap it then enables the collider. The first character to touch it sets
 * isExplosion and starts IEExplosion. IEExplosion disables the collider, shows the range and a
 * full-opacity icon, waits timeWaitForExplosion, despawns and spawns a TrapPoisonExplosion with
 * power, tickRate, tickCount and powerPerTick. ApplyEffect hands off to the explosion prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrapPoison : BaseSkill
{
    public GameObject icon;
    public GameObject rangeObj;
    public TrapPoisonExplosion poisonExplosionPrefab;

    private float aoeRange;
    private float timeLastDamage;
    private float timeEndSkill;

    private SpriteRenderer iconSprite;
    Collider2D colliderObj;

    Color color;

    private float timeVisible;
    private bool isExplosion;

    public float timeOutVisible = 1f;
    public float timeWaitForExplosion = 1f;

    List<CharacterHealthController> listCharacterHealth = new List<CharacterHealthController>();

    private void Awake()
    {
        iconSprite = icon.GetComponent<SpriteRenderer>();
        // Copied once from the icon. Later only its alpha changes before it is copied back.
        color = iconSprite.color;
        colliderObj = GetComponent<Collider2D>();
    }


    void Update()
    {

        // No return follows Despawn, so the fade logic below still runs in this frame.
        if (Time.time > timeEndSkill)
        {
            listCharacterHealth.Clear();
            SimplePool.Despawn(gameObject);
        }

        if (timeVisible > 0)
        {
            timeVisible -= Time.deltaTime;

            if (isEnemySkill)
            {
                // The alpha falls linearly to 0. For example, with timeOutVisible 1 and 0.25 s
                // left it is 0.25.
                color.a = timeVisible / (float)timeOutVisible;
                iconSprite.color = color;
            }

            colliderObj.enabled = false;
        }
        else
        {
            if (isEnemySkill)
            {
                // Spawn and IEExplosion turn the icon back on.
                icon.SetActive(false);
            }

            // Update re-enables the collider every frame once timeVisible is spent, even after
            // IEExplosion turns it off. Only isExplosion stops a second explosion.
            colliderObj.enabled = true;
        }
    }

    public override void InitObjectGiveDamage()
    {
        // The damage value given here is powerPerTick, not power.
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, true, 0, skillData.powerPerTick, targetCharacter);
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

        timeEndSkill = Time.time + skillData.lastingDuration;
        timeVisible = timeOutVisible;
        aoeRange = skillData.aoe;
        transform.parent = null;


        // Every trap starts fully visible; only enemy-owned traps fade in Update.
        iconSprite.color = Color.white;
        icon.SetActive(true);

        rangeObj.SetActive(false);
        colliderObj.enabled = false;

        isExplosion = false;
    }

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);

        SetSkillLayer();

        listCharacterHealth.Clear();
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
        // Checked first, so later contacts return before any component lookup.
        if (isExplosion)
        {
            return;
        }
        if (collision.GetComponent<CharacterMainController>() != null)
        {
            isExplosion = true;
            StartCoroutine(IEExplosion());
        }
    }

    IEnumerator IEExplosion()
    {
        colliderObj.enabled = false;
        rangeObj.SetActive(true);

        // Full alpha and an active icon make the trap visible during the warning delay, even for
        // an enemy trap that had faded.
        color.a = 1;
        icon.SetActive(true);
        icon.GetComponent<SpriteRenderer>().color = color;
        yield return new WaitForSeconds(timeWaitForExplosion);

        rangeObj.SetActive(false);
        SimplePool.Despawn(gameObject);

        TrapPoisonExplosion PoolexPlosion = SimplePool.Spawn(poisonExplosionPrefab);

        PoolexPlosion.transform.position = transform.position;
        // The int cast drops any fraction of powerPerTick, for example 2.7 becomes 2.
        PoolexPlosion.SetData(targetCharacter, skillData.power, skillData.tickRate, skillData.tickCount, (int)skillData.powerPerTick);

        PoolexPlosion.SetSkillData(skillStat, skillLevel);
    }

    public override void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        poisonExplosionPrefab.ApplyEffect(characterShoot, target, data);
    }
}
