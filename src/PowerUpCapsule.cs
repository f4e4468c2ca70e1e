/*
 * A timed damage buff. Spawn takes the owner's current ammo from CharacterWeaponController and
 * raises its damage bonus by 1 + powerPercent/100. It then attaches itself to the owner's effect
 * container and sets an end time from lastingDuration. When that time passes, Update lowers the
 * bonus by the same factor and despawns. The buff deals no damage itself.
 */
using UnityEngine;

public class PowerUpCapsule : BaseSkill
{
    private float timeEndSkill;
    public BaseAmmor baseAmmor;

    public override void InitSkillLevel(int level)
    {
        Debug.Log("Init Skill level: " + level);

        skillData = skillStat.GetSkillData(level);
        InitObjectGiveDamage();
    }

    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time >= timeEndSkill)
        {
            // Uses the same factor and the same baseAmmor stored at Spawn, so the bonus that was
            // added is the one removed, even if the owner's current ammo has changed since.
            baseAmmor.DecreaseDamageBonus(1 + skillData.powerPercent / 100);
            transform.parent = null;
            SimplePool.Despawn(gameObject);
        }
    }


    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        CharacterWeaponController controller = targetCharacter.GetComponent<CharacterWeaponController>();
        baseAmmor = controller.GetCurrentAmmor();
        baseAmmor.IncreaseDamageBonus(1 + skillData.powerPercent / 100);
        transform.parent = targetCharacter.RendersController.effectContainer.transform;
        transform.localPosition = Vector3.zero;
        // Update compares against this deadline, so skillData must already be set when Spawn runs.
        timeEndSkill = Time.time + skillData.lastingDuration;
    }

    public override void InitObjectGiveDamage()
    {
        // canGiveDamage is false and damage is 0, because this skill only changes the ammo's
        // bonus.
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, false, 0, 0, targetCharacter);
    }
}
