/*
 * A bot charge skill. Spawn faces the target and sets animator skill ID 2. When the animator
 * enters state index 2, OnStateEnter loads that state's length into a countdown, which Update
 * polls each frame. When MzU.ManualCountdown returns 1 while in state 2, Update enables the damage
 * collider, switches to skill ID 3, stores the offset to the target and starts DoMove. DoMove
 * drives the body, then OnChargeComplete resets the animator and fires the completion callback
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BOTChargeSkill : BaseBOTSkill
{
    public AnimationClip clip1;
    public AnimationClip clip2;

    private float skill_Time;
    /// <summary>
    /// Set from the animator state's length in OnStateEnter and passed by ref to
    /// MzU.ManualCountdown in Update.
    /// </summary>
    private float _temp_countDown = MzU.StopValue;
    /// <summary>
    /// 2 waits for the wind-up, 3 is charging and 0 is finished.
    /// </summary>
    private int _currentState = 2;
    private Vector3 _newPos;
    private GameObject _targetObject;

    public override void InitObjectGiveDamage()
    {
    }

    public override void InitSkillLevel(int level)
    {
    }

    private void Update()
    {
        if (MzU.ManualCountdown(ref _temp_countDown) == 1)
        {
            if (_currentState == 2)
            {
                ColliderBody.enabled = true;
                targetCharacter.Animator_SkillID = 3;
                // Captured once when the charge starts, so the charge keeps this heading even if
                // the target moves during the one-second wait.
                _newPos = _targetObject.transform.position - targetCharacter.transform.position;
                // Leaving state 2 stops later countdown results from starting a second coroutine.
                _currentState = 3;
                StartCoroutine(DoMove());
            } 
        }
    }

    private IEnumerator DoMove()
    {
        targetCharacter.LookAt2D(_targetObject.transform.position);
        CharacterMainController mainChar = targetCharacter.GetComponent<CharacterMainController>();
        yield return Yielders.Get(1f);
        targetCharacter.LookAt2D(_targetObject.transform.position);
        mainChar.Body.velocity = _newPos.normalized * skillData.speed;
        // Travel time is range over speed. For example, effectiveRange 6 and speed 12 give 0.5 s,
        // so the charge covers about effectiveRange.
        yield return Yielders.Get(skillData.effectiveRange / skillData.speed);
        mainChar.Body.velocity = Vector2.zero;
        OnChargeComplete();
    }

    private void OnChargeComplete()
    {
        _currentState = 0;
        targetCharacter.Animator_SkillID = 0;
        targetCharacter.View_Animator_SyncSpeed(0);
        if (OnCompleteAction != null)
        {
            OnCompleteAction();
            OnCompleteAction = null;
        }
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        _targetObject = targetObject;
        Debug.Log("spawn skill Charge");
        skill_Time = 1;
        _currentState = 2;
        targetCharacter.LookAt2D(targetObject.transform.position);
        targetCharacter.Animator_SkillID = 2;
    }

    public override void OnStateEnter(AnimatorStateInfo stateInfo)
    {
        base.OnStateEnter(stateInfo);
        Debug.Log(CurrentStateIndex(stateInfo) + "<color=red>GO GO </color>" + stateInfo.length);
        // Only the state with index 2 arms the countdown, so the charge begins once that state's
        // clip length has elapsed.
        if (CurrentStateIndex(stateInfo) == 2)
        {
            _temp_countDown = stateInfo.length;
        }
    }

    public override void OnStateExit(AnimatorStateInfo stateInfo)
    {
        base.OnStateExit(stateInfo);
        Debug.Log(CurrentStateIndex(stateInfo) + "<color=red>GO GO OUT</color>"+ stateInfo.length);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject != null)
        {
            // The collider is switched off before damage is applied, so further contacts in this
            // charge raise no more trigger calls.
            if (collision.gameObject.layer == 8)
            {
                ColliderBody.enabled = false;
                CharacterHealthController healthController = collision.gameObject.GetComponent<CharacterHealthController>();
                if (skillData.power == 0)
                {
                    Debug.Log("===> skillStat.Power =0 <===");
                }
                // Damage applies only when the touched object has a health controller, and this
                // skill is passed as the source.
                if (healthController != null)
                {
                    healthController.TakeDamage(skillData.power, this);
                }
            }
        }
    }
}
