/*
 * Throws a grenade along a curve. Spawn detaches it, sets the flight time from the distance and
 * skillData.speed, gets path points from BezierCurve and tweens the object along them. While the
 * tween plays, Update either spins the grenade or turns it to face its direction of travel. When
 * the path ends, OnCompleteMove returns the grenade to the pool. Subclasses extend OnCompleteMove
 * to act on landing.
 */
using UnityEngine;
using DG.Tweening;

public class BaseSkillGrenade : BaseSkill
{
    public float speedRotate;
    public float bonusAngle;
    public bool autoRotate;
    public bool lookAtPath;

    private Tween tween;
    private Vector3 lastPos;
    private Vector3 currentPos;
    private Vector3 distance;
    private float angle;
    private Vector3 target;
    private Vector3 direction;
    private float durationMove;
    private SkillStat skill;
    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
        SetSkillLayer();
    }
    public override void InitSkillLevel(int level)
    {
        skillLevel = level;
    }
    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();
    }
    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        transform.parent = null;
        this.direction = direction;
        this.target = target;
        Vector3 dir = target - transform.position;
        dir.z = 0;
        // The flight time is the planar distance divided by speed, so 6 units at speed 3 take 2
        // seconds.
        durationMove = dir.magnitude / skillData.speed;
        Vector3[] points = BezierCurve.Instance.GetPoints(transform.position, target, false);
        MoveWithPoints(points);
    }

    public void Update()
    {
        if (tween != null && tween.IsPlaying())
        {
            if (autoRotate)
            {
                // autoRotate takes priority over lookAtPath. speedRotate is in degrees per second.
                transform.localEulerAngles += new Vector3(0, 0, speedRotate * Time.deltaTime);
            }
            else if (lookAtPath)
            {
                currentPos = transform.position;
                distance = currentPos - lastPos;
                // The angle comes from this frame's movement, plus bonusAngle.
                angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg + bonusAngle;
                transform.localEulerAngles = new Vector3(0, 0, angle);
                lastPos = currentPos;
            }
        }
    }

    public void MoveWithPoints(Vector3[] points)
    {
        // lastPos starts at the first path point, so the heading in the first frame is measured
        // from the start.
        lastPos = points[0];
        tween = transform.DOPath(points, durationMove, PathType.Linear, PathMode.Full3D)
            .SetEase(Ease.Linear);
        tween.onComplete = OnCompleteMove;
    }

    protected virtual void OnCompleteMove()
    {
        SimplePool.Despawn(gameObject);
    }

    public override void InitObjectGiveDamage()
    {
        // The grenade itself carries zero damage. Any effect comes from what a subclass spawns on
        // landing.
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, false, 0, 0, targetCharacter);
    }
}
