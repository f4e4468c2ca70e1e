/*
 * Base for bot skills. It turns the player-skill setup hooks into no-ops and, on init, takes its
 * skill data from level 0 of the SkillStat.
 */
using UnityEngine;

public class BaseBOTSkill : BaseSkill
{
    public Mob_ActionStat mobActionStat;
    /// <summary>
    /// Returns false unless a subclass overrides it.
    /// </summary>
    public virtual bool CanSpawn()
    {
        return false;
    }

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
        skillData = skillStat.GetSkillData(0);
    }

    public override void InitObjectGiveDamage()
    {
    }

    public override void InitSkillLevel(int level)
    {
    }

    public override void InitSkillData(SkillData data)
    {
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
    }
}
