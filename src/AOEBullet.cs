/*
 * A bullet that, once destroyed, leaves an area bullet behind. It takes a pooled aoePrefab
 * instance, puts it where this bullet ended, scales it to the data radius and initialises it with
 * fresh data that carries this bullet's current Damage.
 */
using UnityEngine;

public class AOEBullet : BaseBullet
{

    public BaseBullet aoePrefab;
    protected override void OnBulletAOECollision(Collider2D collision)
    {
        Debug.Log("Collision");
        DestroyBullet();
    }

    public override void Reflect(Vector3 newDirection, CharacterMainController controller)
    {
        base.Reflect(newDirection, controller);

        // A reflected bullet must keep the same area prefab, so it is copied from reflectBullet's
        // AOEBullet component once the base reflect has run.
        aoePrefab = reflectBullet.GetComponent<AOEBullet>().aoePrefab;
    }

    public override void DestroyBullet()
    {
        base.DestroyBullet();
        Debug.Log("Destroy Bullet");
        BaseBullet bullet = SimplePool.Spawn(aoePrefab);
        bullet.transform.position = transform.position;
        // Scale is the diameter: a radius of 0.75 gives a uniform scale of 1.5.
        bullet.transform.localScale = bulletData.radius * Vector3.one * 2;

        BulletData newBulletData = new BulletData(BULLET_TYPE.NORMAL, true, false, 0, 0.5f, 0.5f, (int)Damage,
            bulletData.size, bulletData.radius, 0f, 0f, 0, 0, bulletData.spreadLifeTime, bulletData.maxBounce, bulletData.bonusTimeBounce, bulletData.spreadAngle, bulletData.ammoDelay);
        bullet.Init(Parent, newBulletData, new ShakeData());
    }
}
