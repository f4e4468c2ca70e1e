/*
 * A bot dash to a point. Spawn finishes at once when the target is within 0.1 units, ignoring z.
 * Otherwise it faces the target, sets animator skill ID 2 and starts DoDash. DoDash waits half a
 * second, then moves at skill speed for the target distance capped at effectiveRange. Finally it
 * stops, resets the animator and invokes the completion callback once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BOTDashSkill : BaseBOTSkill
{
    private float skill_Time = 5;
    private float _temp_countDown = MzU.StopValue;
    public override void InitObjectGiveDamage()
    {
    }

    public override void InitSkillLevel(int level)
    {
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        if(Vector3.Distance(base.transform.position.GetVector3WithoutZ(), target.GetVector3WithoutZ()) < 0.1f)
        {
            if (OnCompleteAction != null)
            {
                OnCompleteAction();
                OnCompleteAction = null;
            }
            return;
        }
        Dash(target);
    }

    private void Dash(Vector3 target)
    {
        skill_Time = 1;
        targetCharacter.LookAt2D(target);
        targetCharacter.Animator_SkillID = 2;
        targetCharacter.View_Animator_SyncSpeed(skill_Time);
        _temp_countDown = skill_Time;
        StartCoroutine(DoDash(target));
    }

    private IEnumerator DoDash(Vector3 target)
    {
        // The direction is fixed from the starting position, before the half-second pause.
        Vector2 _moveVector = target - targetCharacter.transform.position;
        _moveVector.Normalize();
        yield return Yielders.Get(0.5f);
        targetCharacter.Body.velocity = _moveVector * skillData.speed;
        // The distance is measured after the pause. A target 3 away with range 5 and speed 10
        // gives 0.3 s of movement. A target 8 away is capped to 5, giving 0.5 s.
        float _targetDis = Vector2.Distance(targetCharacter.transform.position, target);
        _targetDis = _targetDis > skillData.effectiveRange ? skillData.effectiveRange : _targetDis;
        yield return Yielders.Get(_targetDis / skillData.speed);
        targetCharacter.Body.velocity = Vector2.zero;
        targetCharacter.Animator_SkillID = 0;
        targetCharacter.View_Animator_SyncSpeed(0);
        if(OnCompleteAction != null)
        {
            OnCompleteAction();
            OnCompleteAction = null;
        }
    }
}
