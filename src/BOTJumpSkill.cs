/*
 * Makes a bot leap toward a target. Spawn turns the bot to face the target, starts the skill
 * animation and sets a landing point effectiveRange away along the line to the target. The DoJump
 * coroutine then waits half a second, pushes the body toward that point and stops it when the jump
 * time runs out. At the end it calls OnCompleteAction once and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class BOTJumpSkill : BaseBOTSkill
{
    private Vector3 _newPos;
    private float skill_Time = 5;
    float _temp_countDown = MzU.StopValue;

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
    }

    void Update()
    {
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        skill_Time = 1;
        targetCharacter.LookAt2D(target);
        targetCharacter.Animator_SkillID = 1;
        Vector3 _lookDir = transform.position - target;
        _lookDir.z = 0;
        _lookDir.Normalize();
        // _lookDir points from the target back to the bot, so subtracting it moves the landing
        // point toward the target.
        _newPos = transform.position - _lookDir * skillData.effectiveRange;
        StartCoroutine(DoJump());
        targetCharacter.View_Animator_SyncSpeed(skill_Time);
        _temp_countDown = skill_Time;
    }

    IEnumerator DoJump()
    {
        yield return Yielders.Get(0.5f);
        // The speed is the range divided by the time left after the 0.5 second wind-up. With
        // skill_Time 1 and effectiveRange 3 this is 3 / 0.5 = 6 units per second, which covers 3
        // units.
        targetCharacter.Body.velocity = (_newPos - transform.position).normalized*(skillData.effectiveRange / (skill_Time-0.5f));
        yield return Yielders.Get(skill_Time-0.5f);
        targetCharacter.Body.velocity = Vector2.zero;
        targetCharacter.Animator_SkillID = 0;
        
        targetCharacter.View_Animator_SyncSpeed(0);
        if (OnCompleteAction != null)
        {
            OnCompleteAction();
            OnCompleteAction = null;
        }
    }
}
