/*
 * Bullet variant with an empty FixedUpdate and a pass-through delay-collision handler.
 */
using UnityEngine;

public class DelayBulletChild : BaseBullet
{
    private void FixedUpdate()
    {
    }

    protected override void OnBulletDelayCollision(Collider2D collision)
    {
        base.OnBulletDelayCollision(collision);
    }
}
