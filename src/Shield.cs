/*
 * A timed shield. InitSkillLevel or InitSkillData gives its ShieldHealth skillData.power points.
 * Spawn attaches the shield to the owner's effect container, sets isShieldProtecting on the
 * owner's health, records an end time from effectiveDuration and chooses a layer. The shield ends
 * through DisableShield. Update calls it on timeout, and ShieldHealth calls it when the points run
 * out. DisableShield detaches the shield, despawns it and clears the flag.
 */
using UnityEngine;

public class Shield : BaseSkill
{
    private float timeEndShield;
    CharacterHealthController healthController;

    public ShieldHealth shieldHealth;

    public override void InitObjectGiveDamage()
    {
        InitData( GIVE_DAMAGE_TYPE.EFFECT_NORMAL, false, 0, 0, targetCharacter);
    }

    public override void InitSkillLevel(int level)
    {
        skillData = skillStat.GetSkillData(level);
        shieldHealth.Setup(skillData.power);

        InitObjectGiveDamage();
    }

    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        shieldHealth.Setup(skillData.power);
        InitObjectGiveDamage();
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        // Scale is reset before parenting, so a reused instance starts at unit scale.
        transform.localScale = Vector3.one;

        transform.parent = targetCharacter.RendersController.effectContainer;
        healthController = targetCharacter.GetComponent<CharacterHealthController>();
        healthController.isShieldProtecting = true;

        timeEndShield = Time.time + skillData.effectiveDuration;

        // A health on layer 8 gives layer 20, and every other layer gives 21. Reflection, by
        // contrast, handles only layer 11 in its else branch.
        if (healthController.gameObject.layer == 8)
        {
            gameObject.layer = 20;
        }
        else
        {
            gameObject.layer = 21;
        }
    }

    public override void InitData(GIVE_DAMAGE_TYPE type, bool canGiveDamage, float speed, float damage, CharacterMainController parent)
    {
        base.InitData(type, canGiveDamage, speed, damage, parent);
    }


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time >= timeEndShield)
        {
            DisableShield();
        }
    }


    public void DisableShield()
    {
        // Detached before despawning, so the pooled object does not stay under the character.
        transform.parent = null;
        SimplePool.Despawn(gameObject);
        healthController.isShieldProtecting = false;
    }
}
