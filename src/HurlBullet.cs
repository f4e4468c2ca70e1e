/*
 * Lobbed projectile that follows a DOTween path instead of physics. A shot zeroes the Rigidbody
 * velocity, builds Bezier points toward a target and tweens along them over targetTimeLife. While
 * the tween plays, FixedUpdate spins the bullet or turns it along the path. When the path ends,
 * the bullet waits out the rest of timeLife, then Explose spawns an AOE bullet and despawns this
 * one. IEWarning plays the Warning animation one second before timeLife ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class HurlBullet : BaseBullet
{
    public float bonusAngle;
    public float speedRotate;
    public bool autoRotate;
    public bool lookAtPath;

    Tween tween;
    Vector3 lastPos;
    Vector3 currentPos;
    Vector3 distance;
    float angle;   
    public BaseBullet aoePrefab;

    Vector3 targetPos;

    public override void Shot(Vector3 direction)
    {
        base.Shot(direction);
        StartCoroutine(IEWarning());
        // The landing point is speed * timeLife along the aim. For example, speed 5, timeLife 2
        // and aim (1,0) put it 10 units ahead, with the curve's force point at 90 percent of the
        // way, 9 units ahead.
        Vector3 target = transform.position + bulletData.speed * direction.normalized * bulletData.timeLife;

        if (Body != null)
        {
            Body.velocity = Vector2.zero;
        }

        Vector3 forcePoint = (target - transform.position) * 0.9f + transform.position;
        var points = Singleton<BezierCurve>.Instance.GetPoints(transform.position, forcePoint, false);
        MoveWithPoints(points, target);
    }

    public override void ShotWithAngle(Vector3 direction, float angleBonus)
    {
        Debug.Log(angleBonus);
        StartCoroutine(IEWarning());
        base.ShotWithAngle(direction, angleBonus);

        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + angleBonus;
        // Rebuilds the rotated aim: (1,0,0) with 30 degrees gives (0.866, 0.5, 0). Here the
        // distance uses targetTimeLife, and the target itself is passed as the curve point.
        Vector3 finalDir = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), direction.z);

        Vector3 target = transform.position + bulletData.speed * finalDir.normalized * bulletData.targetTimeLife;
        if (Body != null)
        {
            Body.velocity = Vector2.zero;
        }

        Vector3 forcePoint = (target - transform.position) * 0.9f + transform.position;
        var points = Singleton<BezierCurve>.Instance.GetPoints(transform.position, target, false);
        MoveWithPoints(points, target);
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if(tween != null && tween.IsPlaying())
        {
            // autoRotate takes precedence. lookAtPath faces the displacement since the previous
            // step plus bonusAngle, starting from points[0].
            if (autoRotate)
            {
                transform.localEulerAngles += new Vector3(0, 0, speedRotate * Time.deltaTime);
            }
            else if (lookAtPath)
            {
                currentPos = transform.position;
                distance = currentPos - lastPos;
                angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg + bonusAngle;
                transform.localEulerAngles = new Vector3(0, 0, angle);
                lastPos = currentPos;
            }
        }
    }

    public void MoveWithPoints(Vector3[] points, Vector3 target)
    {
        targetPos = target;
        lastPos = points[0];
        float tweenTime = bulletData.targetTimeLife;
        tween = transform.DOPath(points, bulletData.targetTimeLife, PathType.Linear).SetEase(Ease.Linear).SetAutoKill(true);
        tween.onComplete = OnComplete;
    }

    void OnComplete()
    {
        // shot delay
        float delayTime = bulletData.timeLife - bulletData.targetTimeLife;
        // For example, timeLife 3 and targetTimeLife 2 wait 1 s before exploding; a zero or
        // negative gap explodes at once.
        if (delayTime > 0)
        {
            StartCoroutine(IEOnComplete(delayTime));
        }
        else
        {
            Explose();
        }
    }

    IEnumerator IEWarning()
    {
        yield return new WaitForSeconds(bulletData.timeLife - 1);
        this.GetComponent<Animator>().Play("Warning");
    }

    IEnumerator IEOnComplete(float time)
    {
        yield return new WaitForSeconds(time);
        Explose();
    }

    public void Explose()
    {
        if (Parent != null && Parent.isMainPlayer && exploisionShake.Duration > 0)
        {
            // Here strength is multiplied by vibrato, unlike DestroyBullet, which uses a fixed
            // vibrato of 10.
            GameManager.Instance.camShake.Shake(exploisionShake.Duration, exploisionShake.Strength * exploisionShake.vibrato, exploisionShake.vibrato, 0.1f);
        }

        var aoe = SimplePool.Spawn(aoePrefab);
        aoe.typeGiveDamage = GIVE_DAMAGE_TYPE.AOE_EXPLOSION;
        
        aoe.transform.position = transform.position;
        // The explosion is scaled by radius. Its data describes a stationary NORMAL bullet with a
        // 0.5 s life that carries this bullet's damage, owned by the same Parent with empty shake
        // data.
        aoe.transform.localScale = bulletData.radius * Vector3.one * GameConst.BULLET_SCALE;
        aoe.transform.parent = null;

        var data = new BulletData(BULLET_TYPE.NORMAL, true, false, 0,
                                        0.5f, 0.5f, bulletData.damage, bulletData.size, bulletData.radius, 0, 0, 0, 0, bulletData.spreadLifeTime, bulletData.maxBounce, bulletData.bonusTimeBounce
                                        , bulletData.spreadAngle, bulletData.ammoDelay
                                        );
        aoe.Init(Parent, data, new ShakeData());

        SimplePool.Despawn(this.gameObject);
    }
}
