/*
 * Throws a grenade along a curve from its current position to a target point and, on arrival,
 * replaces itself with a knockback effect. Spawn ends the owner's ultimate, detaches from the
 * character, gets path points from BezierCurve and tweens along them; OnCompleteMove then despawns
 * this object and spawns the effect with the owner and ability data. InitAbilityLevel or
 * InitAbilityData must have filled abilityData before Spawn, since the flight speed is read from
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class KnockbackGrenade : BaseAbility
{
    [SerializeField]
    KnockbackGrenadeEffect knockBackEffectPrefab;
    Vector3 target;
    Vector3 direction;

    Tween tween;
    Vector3 lastPos;
    Vector3 currentPos;
    Vector3 distance;
    float angle;

    public override void InitAbility(CharacterMainController controller, Ability ability)
    {
        base.InitAbility(controller, ability);
        SetAbilityLayer();
    }
    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.ABILITY, true, 0, abilityData.power, this.targetCharacter);
    }
    public override void InitAbilityLevel(int level, int grade)
    {
        abilityData = abilityStat.GetAbilityData(level, grade);
        InitObjectGiveDamage();
    }
    public override void InitAbilityData(AbilityData data)
    {
        abilityData = data;
        InitObjectGiveDamage();
    }

    public override void Spawn(UnityEngine.Vector2 direction, Vector3 target, GameObject targetObj)
    {

		
        targetCharacter.StopUltimate();
        this.transform.parent = null;//Remove effect from character when move
        this.direction = direction;
        this.target = target;
        Vector3 temp = target - this.transform.position;
        temp.z = 0;
        float duration = temp.magnitude / abilityData.speed;
  
        // Uses the grenade's own z so the whole path stays in one plane.
        target.z = transform.position.z;
        var points = BezierCurve.Instance.GetPoints(transform.position, target);
        MoveWithPoints(points);
    }

    void OnCompleteMove()
    {
        SimplePool.Despawn(this.gameObject);
        // The effect appears where the grenade landed.
        KnockbackGrenadeEffect effect = SimplePool.Spawn(this.knockBackEffectPrefab, this.transform.position, Quaternion.identity);
        effect.SetupData(this.targetCharacter, abilityData);
    }
    public void MoveWithPoints(Vector3 []points)
    {
        lastPos = points[0];
        // With SetSpeedBased the second argument is a speed in units per second, not a duration,
        // so flight time grows with path length; CatmullRom smooths the path through the points.
        tween = transform.DOPath(points, abilityData.speed, PathType.CatmullRom).SetEase(Ease.Linear).SetSpeedBased();
        tween.onComplete = OnCompleteMove;
    }
}
