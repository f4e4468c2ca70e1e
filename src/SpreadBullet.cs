/*
 * A bullet that, when destroyed, fans out spreadCount child bullets from its position and then
 * runs the base destroy. A spread collision calls the base destroy directly, so no children are
 * spawned on that path.
 */
using UnityEngine;

public class SpreadBullet : BaseBullet
{
    public BaseBullet bulletChild;

    public float angleSpread = 30;
    public float speedConfig = 1f;
    public float damageConfig = 1f;
    public float sizeConfig = 0.5f;

    protected override void OnBulletSpreadCollision(Collider2D collision)
    {
        base.DestroyBullet();
    }

    public override void DestroyBullet()
    {
        for (int i = 0; i < bulletData.spreadCount; i++)
        {
            BaseBullet bullet = SimplePool.Spawn(bulletChild);

            // Parenting briefly makes the child's angle relative to this bullet's rotation.
            // Unparenting then leaves the child free in world space.
            bullet.transform.parent = transform;
            bullet.transform.localPosition = Vector3.zero;
            // Angles are centered on the facing: step = spreadAngle/spreadCount, offset =
            // i-(count-1)/2. With 30 degrees and 3 children, this gives -10, 0 and 10.
            bullet.transform.localEulerAngles = new Vector3(0, 0, bulletData.spreadAngle / bulletData.spreadCount * (i + (1 - bulletData.spreadCount) / 2f));
            bullet.transform.parent = null;

            // The child scales speed, damage and size by the config factors and uses the spread
            // lifetime.
            BulletData data = new BulletData(BULLET_TYPE.NORMAL, true, false, bulletData.speed * speedConfig, bulletData.spreadLifeTime, bulletData.spreadLifeTime, (int)(bulletData.damage * damageConfig), bulletData.size * sizeConfig, bulletData.radius, bulletData.percentOvertime, 0, 0, 0, bulletData.spreadLifeTime, bulletData.maxBounce, bulletData.bonusTimeBounce, bulletData.spreadAngle, bulletData.ammoDelay);
            bullet.Init(Parent, data, exploisionShake);
            bullet.transform.localScale = Vector3.one * data.size * GameConst.BULLET_SCALE;
            // Fires the child along its rotated right axis, so it follows the computed angle.
            bullet.Shot(bullet.transform.right.normalized);
        }
        base.DestroyBullet();
    }
}
