/*
 * Ricochets off walls through physics collisions, spawning an effect and adding bonusTimeBounce to
 * the remaining lifetime on each wall hit. The bullet ends on the numberBounce-th wall hit or on a
 * trigger contact with a character.
 */
using UnityEngine;
using DG.Tweening;

public class BounceWall : BaseBullet
{
    [SerializeField] GameObject bounceWallEffect;
    protected override void OnBulletBounceWallCollision(Collider2D collision)
    {
        Debug.Log("On Bounce Wall Collision");
        CharacterMainController contain = collision.gameObject.GetComponentInParent<CharacterMainController>();

        if (contain != null)
        {
            DestroyBullet();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Layer-mask test: layer 10 gives bit 1024, which matches only when the mask has that bit
        // set.
        if ((layerWall.value & 1 << collision.gameObject.layer) == 1 << collision.gameObject.layer)
        {
            Debug.Log("Bounce Wall");
            if (bounceWallEffect != null)
            {
                SimplePool.Spawn(bounceWallEffect, transform.position, Quaternion.identity);
            }
            bounce++;
            _tempTime += bulletData.bonusTimeBounce;
            if (bounce == numberBounce)
            {
                DestroyBullet();
            }
        }
    }
}
