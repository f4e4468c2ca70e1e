/*
 * Teleports the owner. Spawn places a blink-in effect at the owner's current position and a
 * blink-out effect at the target. It then moves the owner's move controller to the target and
 * returns this object to the pool straight away. Skill data comes from the SkillStat by level or
 * is passed in directly, and the damage setup carries zero damage.
 */
using UnityEngine;

public class BlinkSkill : BaseSkill
{
    private CharacterMoveController characterMove;
    public GameObject blinkInPrefab, blinkOutPrefab;
    private GameObject blinkIn, blinkOut;

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, false, 0, 0, targetCharacter);
    }

    public override void InitSkillLevel(int level)
    {
        skillData = skillStat.GetSkillData(level);
        InitObjectGiveDamage();
    }

    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        Vector3 targetMove = target;
        // z is set to the y value, the same rule OnCompleteMove follows.
        targetMove.z = targetMove.y;
        blinkIn = SimplePool.Spawn(blinkInPrefab);
        blinkIn.transform.position = targetCharacter.transform.position;
        blinkOut = SimplePool.Spawn(blinkOutPrefab);
        // The blink-out effect sits 0.1 further along z than the destination.
        blinkOut.transform.position = targetMove + new Vector3(0, 0, 0.1f); ;
        characterMove = targetCharacter.MoveController;
        characterMove.transform.position = targetMove;
        SimplePool.Despawn(gameObject);
    }

    /// <summary>
    /// Moves the owner to this object's position, using the same z-from-y rule, and then despawns.
    /// </summary>
    private void OnCompleteMove()
    {
        Vector3 targetMove = transform.position;
        targetMove.z = targetMove.y;
        characterMove.transform.position = targetMove;
        SimplePool.Despawn(gameObject);
    }

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
    }
}
