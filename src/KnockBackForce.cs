/*
 * Area knockback that lasts lastingDuration seconds. The data setup prepares the damage and a push
 * strength. Every character mover touching the trigger is damaged once and pushed away from the
 * area's centre. Update detaches and despawns the object when time runs out, clearing the list of
 * movers already hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnockBackForce : BaseSkill {

    private float timeEndSkill;
    private float range;
    private float forceConfig;
    private Vector3 originScale;

    private Vector2 directionKnockback;

    private List<CharacterMoveController> listCharacterMove = new List<CharacterMoveController>();

	// Use this for initialization
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.time > timeEndSkill)
        {
            transform.parent = null;
            listCharacterMove.Clear();
            SimplePool.Despawn(gameObject);
        }
    }

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
        SetSkillLayer();
        // A fresh list on each InitData means characters hit by earlier uses can be hit again.
        listCharacterMove = new List<CharacterMoveController>();

        InitObjectGiveDamage();
    }

    public override void InitSkillLevel(int level) {
        skillData = skillStat.GetSkillData(level);
        range = skillData.aoe;
        // Push strength is effectiveRange divided by 0.3; a range of 3 gives 10.
        forceConfig = skillData.effectiveRange / 0.3f;
        InitObjectGiveDamage();
    }

    public override void InitSkillData(SkillData data) {
        skillData = data;
        range = skillData.aoe;
        forceConfig = skillData.effectiveRange / 0.3f;
        InitObjectGiveDamage();
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        // Only the first spawn records the scale, since later calls find it non-zero.
        if (originScale == Vector3.zero)
        {
            originScale = transform.localScale ;
        }

        timeEndSkill = Time.time + skillData.lastingDuration;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnKnockback(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        OnKnockback(collision);
    }

    private void OnKnockback(Collider2D collision)
    {
        CharacterMoveController temp = collision.GetComponent<CharacterMoveController>();

        if (temp != null)
        {
            // Characters flagged isAvoidEffect are neither damaged nor pushed.
            if (temp.CharacterController.isAvoidEffect)
                return;

            if (!listCharacterMove.Contains(temp))
            {
                temp.GetComponent<CharacterHealthController>().TakeDamage(skillData.power, this);
                // The push points from this object's position to the target. A target exactly at
                // the centre gives a zero vector after normalising.
                directionKnockback = temp.transform.position - transform.position;
                directionKnockback = directionKnockback.normalized;
                temp.KnockBack(forceConfig, directionKnockback);
                listCharacterMove.Add(temp);
            }
        }
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, true, 0, 0, targetCharacter);
    }
}
