/*
 * A projectile skill. Spawn detaches it, turns it to face its direction and tweens it castRange
 * units over castRange/speed seconds; it despawns when the tween completes. On any trigger contact
 * it spawns the destroy effect. It then either bounces off a Reflection, taking a new direction
 * and owner and rebuilding its damage data, or despawns. If the contact is a character that can
 * take damage, it deals power damage and attaches a SockEffect and the shock visual. ApplyEffect
 * attaches the same two from a given SkillData, without damage.
 */
using DG.Tweening;
using UnityEngine;

public class SockPistol : BaseSkill
{
    public GameObject destroyEffect;
    public SockEffect sockEffectPrefab;
    public GameObject shockPrefab;

    private Vector3 target;
    private Vector3 direction;

    public override void InitSkillLevel(int level)
    {
        skillLevel = level;
    }

    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();
    }

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);

        SetSkillLayer();
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        transform.parent = null;
        this.direction = direction;
        this.target = transform.position + this.direction * skillData.castRange;

        // For example, castRange 10 and speed 5 give a 2-second flight.
        float time = skillData.castRange / skillData.speed;

        // Uses the normalized direction, so the shot travels exactly castRange whatever the input
        // vector's length.
        Vector3 tartgetTmp = transform.position + (Vector3)direction.normalized * skillData.castRange;

        // z is copied from the target argument.
        tartgetTmp.z = target.z;

        // The angle is in degrees; for example, direction (0,1) gives 90, which rotates the sprite
        // to face its travel.
        float a = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        transform.localEulerAngles = new Vector3(0, 0, a);

        // With speed-based off, time is the tween's duration. The completion handler is assigned,
        // replacing any earlier one.
        transform.DOMove(tartgetTmp, time).SetSpeedBased(false).SetAutoKill(true).onComplete = OnCompleteMove;
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.BULLET, true, skillData.speed, skillData.power, targetCharacter);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnObjectEnter(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        OnObjectEnter(collision);
    }

    void OnObjectEnter(Collider2D collision)
    {
        // Spawned on every contact, reflections included.
        if (destroyEffect != null)
        {
            SimplePool.Spawn(destroyEffect, transform.position, Quaternion.identity, true);
        }
        if(collision.GetComponent<Reflection>() != null)
        {
            CharacterMainController newCharacter = null;

            Vector3 newDirection = collision.GetComponent<Reflection>().GetReflectDirection(direction, gameObject, ref newCharacter);

            // A zero vector means the reflector's ray found nothing, so the shot falls through to
            // despawning as on any other contact.
            if (newDirection != Vector3.zero)
            {
                Reflect(newDirection, newCharacter );
                return;
            }
        }
        // Returns to the pool on any other contact, before it checks for damage.
        SimplePool.Despawn(gameObject);

        CharacterMainController temp = collision.GetComponent<CharacterMainController>();
        if (temp != null)
        {
            // No damage and no shock are applied to a character that currently cannot take damage.
            if (!temp.HealthController.CanTakeDamage)
                return;

            temp.HealthController.TakeDamage(skillData.power, this);

            // An effect-avoiding character keeps the damage but gets no shock.
            if (temp.isAvoidEffect)
            {
                return;
            }

            if (canGiveDamage)
            {
                ApplyEffectToObject(temp, true);
            }
        }
    }

    public void ApplyEffectToObject(CharacterMainController temp, bool sendRPC)
    {
        if(sendRPC)
        {
            // Sends skillLevel, which is set only in InitSkillLevel.
            temp.OnlineApplyEffect(skillStat.ID, skillLevel, 0, GIVE_DAMAGE_TYPE.SKILL);
        }
        SockEffect effect = SimplePool.Spawn<SockEffect>(sockEffectPrefab);

        effect.transform.parent = temp.RendersController.effectContainer;
        effect.transform.localPosition = Vector3.zero;
        // The owner is passed as the effect's source and the target's move controller as what it
        // acts on, for effectiveDuration seconds.
        effect.SetData(targetCharacter, temp.GetComponent<CharacterMoveController>(), skillData.effectiveDuration);

        // The shock visual is pooled and parented under the same effect container, with no
        // lifetime set here.
        GameObject effectObj = SimplePool.Spawn(shockPrefab);

        effectObj.transform.parent = temp.RendersController.effectContainer;
        effectObj.transform.localPosition = Vector3.zero;
    }

    public override void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        SockEffect effect = SimplePool.Spawn<SockEffect>(sockEffectPrefab);

        effect.transform.parent = target.RendersController.effectContainer;
        effect.transform.localPosition = Vector3.zero;
        effect.SetData(characterShoot, target.GetComponent<CharacterMoveController>(), data.effectiveDuration);

        GameObject effectObj = SimplePool.Spawn(shockPrefab);

        effectObj.transform.parent = target.RendersController.effectContainer;
        effectObj.transform.localPosition = Vector3.zero;
    }


    void Reflect(Vector3 newDirection, CharacterMainController character)
    {
        direction = newDirection;

        // Normalized, so the reflected flight is castRange long and takes the same time as the
        // first.
        target = transform.position + direction.normalized * skillData.castRange;

        float time = skillData.castRange / skillData.speed;

        float a = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        transform.localEulerAngles = new Vector3(0, 0, a);

        // Kills the old tween without completing it, so it does not despawn the reflected shot.
        transform.DOKill();
        // This tween uses a linear ease and adds its handler with +=, while Spawn keeps the
        // default ease.
        transform.DOMove(target, time).SetAutoKill(true).SetEase(Ease.Linear).onComplete += OnCompleteMove;

        // The owner switches to the reflector's character before InitObjectGiveDamage, so the
        // rebuilt damage data uses the new owner.
        targetCharacter = character;

        InitObjectGiveDamage();
    }

    private void OnCompleteMove()
    {
        SimplePool.Despawn(gameObject);
    }
}
