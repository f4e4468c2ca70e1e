/*
 * Every trigger contact ends this bullet, and a contact with a health target that can take damage
 * also applies a damage-over-time effect. The override skips BaseBullet's canGotCollision and
 * Reflection checks.
 */
using UnityEngine;

public class OvertimeBullet : BaseBullet
{
    public BulletOverTimeEffect effectDamage;

    public override void OnBulletCollision(Collider2D collision)
    {
        CharacterHealthController target = collision.gameObject.GetComponentInParent<CharacterHealthController>();
        DestroyBullet();
        if (target != null)
        {
            if (!target.CanTakeDamage)
            {
                return;
            }
            BulletOverTimeEffect effect = target.GetComponentInChildren<BulletOverTimeEffect>();
            if (effect == null)
            {
                BulletOverTimeEffect effectBullet = SimplePool.Spawn<BulletOverTimeEffect>(effectDamage);
                // Per-tick damage is ceil(damage * percent / 100): 25 at 30 percent gives 7.5,
                // rounded up to 8. A target already carrying an effect only has its ticks
                // refilled.
                OvertimeEffectData data = new OvertimeEffectData(Mathf.CeilToInt(bulletData.damage * bulletData.percentOvertime/100), bulletData.tickRate, bulletData.tickCount);
                effectBullet.Setup(data, Parent, target);
                effectBullet.transform.parent = target.CharacterController.RendersController.effectContainer;
                effectBullet.transform.position = target.transform.position + new Vector3(0,0,-0.01f);
            }
            else
            {
                effect.Reset();
            }
        }
    }
}
