/*
 * A bot dodge skill. CanSpawn asks the AI controller for a player-bullet vector within cast range.
 * When the vector is non-zero, CanSpawn stores it and marks the skill used. Spawn then dashes
 * toward that stored vector for effectiveRange/speed seconds, resets the animator and fires the
 * completion callback once. DeSpawn clears the flag so CanSpawn can succeed again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BOTDashAwaySkill : BaseBOTSkill
{
    private float skill_Time = 5;
    private float _temp_countDown = MzU.StopValue;
    private Vector3 _checkingPlayerBulletVector;
    /// <summary>
    /// Blocks repeat use between a successful CanSpawn and the next DeSpawn.
    /// </summary>
    private bool _isUse = false;
    
    public override void InitObjectGiveDamage()
    {
    }

    public override void InitSkillLevel(int level)
    {
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        // Spawn's arguments are ignored, so CanSpawn must have succeeded first to fill the stored
        // vector.
        Dash(_checkingPlayerBulletVector);
    }

    private void Dash(Vector3 target)
    {
        Debug.Log("<color=yellow>I'm fuking dash</color>");
        skill_Time = 1;
        targetCharacter.LookAt2D(target);
        targetCharacter.Animator_SkillID = 2;
        targetCharacter.View_Animator_SyncSpeed(skill_Time);
        _temp_countDown = skill_Time;
        StartCoroutine(DoDash(target));
    }

    private IEnumerator DoDash(Vector3 target)
    {
        Vector2 _moveVector = target - targetCharacter.transform.position;
        _moveVector.Normalize();
        targetCharacter.Body.velocity = _moveVector * skillData.speed;
        // For example, range 4 at speed 8 moves for 0.5 s.
        yield return Yielders.Get(skillData.effectiveRange / skillData.speed);
        targetCharacter.Body.velocity = Vector2.zero;
        targetCharacter.Animator_SkillID = 0;
        targetCharacter.View_Animator_SyncSpeed(0);
        if (OnCompleteAction != null)
        {
            OnCompleteAction();
            OnCompleteAction = null;
        }
    }

    public override bool CanSpawn()
    {
        if (_isUse) return false;
        Vector3 checkingBullet = targetCharacter.AIController.ChekingPlayerBulletAndUpdate(skillData.castRange);
        // Vector3.zero from the AI controller means no bullet was found.
        if (checkingBullet != Vector3.zero)
        {
            _checkingPlayerBulletVector = checkingBullet;
            Debug.Log(_checkingPlayerBulletVector);
            _isUse = true;
            Debug.Log("<color=red>checking done... </color>" + _checkingPlayerBulletVector);
            return true;
        }
        return false;
    }

    public override void DeSpawn()
    {
        _isUse = false;
    }
}
