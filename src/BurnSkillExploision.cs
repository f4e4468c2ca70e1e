/*
 * Creates a short-lived burn zone. SetupData stores the shooter, damage and tick settings, gives
 * the zone half a second to live, and puts it on the skill layer that matches the shooter. During
 * that time, a character touching the trigger gets one BurnEffect attached to its effect container
 * if it can take damage and does not avoid effects. The BurnEffect carries the damage and ticks.
 * Update returns the zone to the pool when the time is up.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurnSkillExploision : ObjectGiveDamage
{
    public BurnEffect burnEffectPrefab;
    private CharacterMainController characterShoot;
    private float timeEndEffect;
    public int tickRate;
    public int tickCount;
    private float range;
    /// <summary>
    /// Characters this zone has already burned. The list limits each one to a single BurnEffect.
    /// </summary>
    List<CharacterHealthController> listCharacter = new List<CharacterHealthController>();

    void OnEnable()
    {

    }

    void Update()
    {
        if (Time.time >= timeEndEffect)
        {
            SimplePool.Despawn(gameObject);
        }
    }

    public void SetupData(CharacterMainController characterShoot, int damage, int tickRate, int tickCount, float range)
    {
        this.characterShoot = characterShoot;
        this.damage = damage;
        this.tickRate = tickRate;
        this.tickCount = tickCount;
        this.range = range;
        timeEndEffect = Time.time + 0.5f;
        // Clearing is needed because zones are pooled. Without it, characters burned during an
        // earlier use would be skipped.
        listCharacter.Clear();
        InitObjectGiveDamage();
        if (characterShoot.gameObject.layer == (int)LayerType.Character)
        {
            gameObject.layer = (int)LayerType.Character_Skill;
        }
        else if (characterShoot.gameObject.layer == (int)LayerType.Enemy)
        {
            gameObject.layer = (int)LayerType.EnemySkill;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        OnBurn(collision);
    }

    /// <summary>
    /// Stay repeats the check, so a character that could not take damage on entry can still be
    /// burned later in the window.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        OnBurn(collision);
    }

    private void OnBurn(Collider2D collision)
    {
        CharacterHealthController characterHealth = collision.GetComponent<CharacterHealthController>();
        if (characterHealth != null)
        {
            if (!characterHealth.CanTakeDamage)
            {
                return;
            }
            if (characterHealth.CharacterController.isAvoidEffect)
            {
                return;
            }
            if (!listCharacter.Contains(characterHealth))
            {
                listCharacter.Add(characterHealth);
                BurnEffect effectBurn = SimplePool.Spawn(burnEffectPrefab);
                effectBurn.transform.parent = characterHealth.CharacterController.RendersController.effectContainer;
                effectBurn.transform.localPosition = new Vector3(0, 0, 0);
                effectBurn.SetData(characterShoot, characterHealth, (int)damage, tickRate, tickCount);
            }
        }
    }

    public override void InitObjectGiveDamage()
    {
        // The zone's own damage setup uses the per-tick damage, with the shooter as owner.
        InitData(GIVE_DAMAGE_TYPE.SKILL, true, 0, damage, characterShoot);
    }
}
