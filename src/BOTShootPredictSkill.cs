/*
 * Fires a bot's weapon with lead aiming. Spawn aims at the given point and starts shooting. While
 * the skill is active, Update aims at where the target will be when a shot arrives. DeSpawn and
 * InitData switch this aiming off. In the editor, gizmos mark the predicted and actual target
 * positions.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BOTShootPredictSkill : BaseBOTSkill
{
    private Vector3 _newPos;
    private bool _isActive;
    private CharacterMainController _target;

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
        _isActive = false;
    }

    void Update()
    {
        if (_isActive && _target != null)
        {
            var velocity = _target.Body.velocity;
            // The travel time is distance divided by weapon speed, and the aim point is the
            // target's position plus its velocity times that time. For example, distance 10 and
            // speed 20 give 0.5 seconds, so a target moving at (4, 0) is led by 2 units.
            float _time = Vector2.Distance(targetCharacter.transform.position, _target.transform.position) /
                         targetCharacter.WeaponSpeed();
            _newPos = MzU.GetVector3From2(velocity) * _time + _target.transform.position;
            targetCharacter.SetGunPos(_newPos);
        }
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        Debug.Log("spawn skill++++++");
        // _target is null when the object has no CharacterMainController, and then Update does not
        // predict.
        _target = targetObject.GetComponent<CharacterMainController>();
        targetCharacter.LookAt2D(target);
        targetCharacter.SetGunPos(target);
        _isActive = true;
        targetCharacter.Shoot(true, OnCompleteAction);
    }

    public override void DeSpawn()
    {
        base.DeSpawn();
        _isActive = false;
    }

    void OnDrawGizmos()
    {
        if (_isActive)
        {
            Gizmos.DrawWireCube(_newPos,new Vector3(1,1,1));
            if (_target != null)
            {
                Gizmos.DrawWireCube(_target.transform.position,new Vector3(1,1,1));
            }

        }
    }
}
