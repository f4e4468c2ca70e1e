/*
 * Chain bullet that hops between characters. On its first contact with a character it has not yet
 * struck, it records that character, turns toward another enemy from PvPManager, restarts its full
 * lifetime so it can reach the next target, and counts a bounce. A non-character contact, a repeat
 * character, or a hit once maxBounce bounces are used up ends the bullet; listCharacter is cleared
 * on enable.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BounceEnemy : BaseBullet
{
	CharacterMainController currentEnemy;
	float temp;

    List<CharacterMainController> listCharacter = new List<CharacterMainController>();

    protected override void OnEnable()
	{
		base.OnEnable();
		currentEnemy = null;
        listCharacter.Clear();
    }

	protected override void OnBulletBounceEnemyCollision(Collider2D collision)
	{
		CharacterMainController contain = collision.gameObject.GetComponent<CharacterMainController>();
        if (contain == null)
        {
            Debug.Log("Character null");
            DestroyBullet();
        }
        else if(!listCharacter.Contains(contain))
        {
            if (bounce < bulletData.maxBounce)
            {
                Debug.Log("Bounce");

                listCharacter.Add(contain);

                CharacterMainController newCharacterBounceTo = PvPManager.Instance.GetDifferentEnemy(listCharacter, contain);

                if (newCharacterBounceTo != null)
                {
                    Vector3 directionBounceEnemies = newCharacterBounceTo.transform.position - transform.position;
                    directionBounceEnemies = directionBounceEnemies.normalized;
                    DoShot(directionBounceEnemies);
                }
                else
                {
                    // With no other enemy available, the direction turns 90 degrees
                    // counter-clockwise: (1,0) becomes (0,1).
                    temp = direction.x;
                    direction.x = -direction.y;
                    direction.y = temp;
                    DoShot(direction);
                }

                currentEnemy = contain;

                _tempTime = bulletData.timeLife;
                bounce++;
            }
            else
            {
                DestroyBullet();
            }
        }
        else
        {
            DestroyBullet();
        }
    }

    protected override void GiveDamageToCollider(Collider2D collision)
    {
        // This runs before OnBulletCollision adds the character to listCharacter, so only the
        // first contact with a character passes damage to the base and spawns the hit effect.
        CharacterMainController contain = collision.gameObject.GetComponentInParent<CharacterMainController>();
        if (!listCharacter.Contains(contain))
        {
            base.GiveDamageToCollider(collision);

            if (Destroy_Effect != null)
            {
                Destroy_Effect.transform.localScale = transform.localScale;
                SimplePool.Spawn(Destroy_Effect, transform.position, Quaternion.identity);
            }
        }
    }
}
