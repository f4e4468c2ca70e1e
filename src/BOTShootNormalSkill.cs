/*
 * Fires a bot's weapon at a target and keeps the gun aimed at it. Spawn aims at the given point,
 * stores the target object and starts shooting. Update aims again at the target's current position
 * every frame. This stops when the shot's callback ends tracking and reports completion, or when
 * the target is destroyed.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BOTShootNormalSkill : BaseBOTSkill
{
    private bool _isActive;
    private GameObject _target;

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
    }

    void Update()
    {
        if (_isActive)
        {
            if (_target == null)
            {
                // If the target is destroyed, tracking stops and the gun keeps its last aim.
                _isActive = false;
                return;
            }
            targetCharacter.SetGunPos(_target.transform.position);
        }
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        Debug.Log("spawn skill++++++");
        targetCharacter.SetGunPos(target);
        _target = targetObject;
        _isActive = true;
        targetCharacter.Shoot(true, () =>
        {
            _isActive = false;
            OnCompleteAction();
        });
    }
}
