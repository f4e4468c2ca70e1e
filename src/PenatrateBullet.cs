/*
 * Piercing bullet that damages each CharacterHealthController once per hit list, retrying on every
 * trigger-stay step, and ends only when it touches a wall layer. The list is recreated on each
 * enable and can be cleared early through ResetListDamage, as FlameThrowerBullet does.
 */
using System.Collections.Generic;
using UnityEngine;

public class PenatrateBullet : BaseBullet
{
    List<CharacterHealthController> listCharacterTakeDamage;
    protected override void OnEnable()
    {
        base.OnEnable();
        listCharacterTakeDamage = new List<CharacterHealthController>();
    }

    protected override void GiveDamageToCollider(Collider2D collision)
    {
        CharacterHealthController target = collision.gameObject.GetComponent<CharacterHealthController>();
        if (target != null && !listCharacterTakeDamage.Contains(target))
        {
            listCharacterTakeDamage.Add(target);
            target.TakeDamage(Damage, this);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        GiveDamageToCollider(collision);
    }

    protected override void OnBulletPenetrateCollision(Collider2D collision)
    {
        base.OnBulletPenetrateCollision(collision);

        // Non-zero only when the collider's layer bit is set in layerWall.
        if ((int)(layerWall & (1 << collision.gameObject.layer)) != 0)
        {
            DestroyBullet();
        }
    }

    public void ResetListDamage()
    {
        listCharacterTakeDamage.Clear();
    }
}
