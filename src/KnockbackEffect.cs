/*
 * A pooled area effect that pushes characters away from its centre. Setup starts a DOTween scale
 * from the original scale up to range times it over the duration. While it grows, trigger contacts
 * push each qualifying character once. Update despawns the object when the duration ends and
 * empties the hit list.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class KnockbackEffect : MonoBehaviour
{
    float timeEndSkill;
    float range;
    float forceConfig;
    /// <summary>
    /// The characters already pushed during this activation. They are not pushed again until the
    /// list is cleared.
    /// </summary>
    List<CharacterMoveController> listCharacterMove = new List<CharacterMoveController>();
    Vector3 originScale;
    Vector2 directionKnockback;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > timeEndSkill)
        {
            SimplePool.Despawn(gameObject);       
            // Clearing on despawn lets the next reuse from the pool push the same characters
            // again.
            listCharacterMove.Clear();
        }
    }

    public void Setup(float duration, float range, float force)
    {
        // The scale is captured only on the first Setup. Later pool reuses then reset to it
        // instead of compounding the previous growth.
        if(originScale == Vector3.zero)
        {
            originScale = transform.localScale ;
        }
        forceConfig = force;
        timeEndSkill = Time.time + duration;
        transform.localScale = originScale;
        // Growth is proportional. For example, range 3 on an original scale of 1 ends at 3 when
        // the duration is over.
        transform.DOScale(range * originScale, duration);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnKnockback(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Stay contacts are checked too, so a character that is already overlapping when it starts
        // to meet the conditions still gets pushed.
        OnKnockback(collision);
    }

    void OnKnockback(Collider2D collision)
    {
        CharacterMoveController characterCollision = collision.GetComponent<CharacterMoveController>();
        // Pushes only characters that can currently move, are on layer 11 and have not yet been
        // hit in this activation.
        if (characterCollision != null && characterCollision.canMove && collision.gameObject.layer == 11 && !listCharacterMove.Contains(characterCollision)) {
            directionKnockback = characterCollision.transform.position - transform.position;
            // The direction is normalised, so the distance has no effect and only forceConfig sets
            // the push strength.
            directionKnockback = directionKnockback.normalized;
            characterCollision.KnockBack(forceConfig, directionKnockback, null, true);
            listCharacterMove.Add(characterCollision);
        }
    }
}
