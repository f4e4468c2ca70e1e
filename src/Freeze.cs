/*
 * Fires a freezing projectile. Spawn detaches it from the caster and tweens it in a straight line
 * over castRange, taking castRange divided by speed seconds, then despawns it when the tween
 * completes. On trigger contact it spawns the destroy effect and lets a Reflection component
 * redirect it to a new owner. Otherwise it despawns, damages the character hit and, when allowed
 * to give damage, freezes it. Freezing either refreshes the FreezeEffect already on a frozen
 * target or parents a new pooled one to it; ApplyEffect does the same for a given shooter and data
 * without sending an RPC.
 */
using UnityEngine;
using DG.Tweening;

public class Freeze : BaseSkill {
    public GameObject destroyEffect;
    public FreezeEffect freezeEffectPrefab;

    private Vector3 targetBullet;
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
        // Detaching makes the tween move in world space, independent of the caster's later
        // movement.
        transform.parent = null;
        this.direction = direction;
        targetBullet = transform.position + this.direction.normalized * skillData.castRange;
        float time = skillData.castRange / skillData.speed;
        // The object is turned to face its flight; a direction of (0, 1) gives 90 degrees.
        float rotation_z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.localEulerAngles = new Vector3(0f, 0f, rotation_z);

        transform.DOMove(targetBullet, time).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(OnCompleteMove);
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

    private void OnObjectEnter(Collider2D collision)
    {
        if (destroyEffect != null)
        {
            SimplePool.Spawn(destroyEffect, transform.position, Quaternion.identity, true);
        }
        if (collision.GetComponent<Reflection>() != null) {
            CharacterMainController PlayerReflect = null;
            // A zero returned direction means no reflection, so the projectile falls through to
            // the normal hit.
            Vector3 newDirection = collision.GetComponent<Reflection>().GetReflectDirection(direction, this.gameObject, ref PlayerReflect);
            if (newDirection != Vector3.zero)
            {
                Reflect(newDirection, PlayerReflect);
                return;
            }
        }
        // Despawned on any other contact, before the hit is handled.
        SimplePool.Despawn(gameObject);
        CharacterMainController temp = collision.GetComponent<CharacterMainController>();

        if (temp != null)
        {
            // Targets that cannot take damage are skipped entirely. Targets flagged isAvoidEffect
            // take damage but are not frozen.
            if (!temp.HealthController.CanTakeDamage) {
                return;
            }
            temp.GetComponent<CharacterHealthController>().TakeDamage(skillData.power, this);
            if (temp.isAvoidEffect)
                return;

            if (canGiveDamage)
                ApplyEffectToObject(temp, true);
        }
    }

    public void ApplyEffectToObject(CharacterMainController temp, bool isSendRPC)
    {
        if (isSendRPC)
        {
            // The RPC carries the skill ID and level; the freeze is then applied locally as well.
            temp.OnlineApplyEffect (skillStat.ID, skillLevel, 0, GIVE_DAMAGE_TYPE.SKILL);
        }
        if (temp.MoveController.isFreeze)
        {
            FreezeEffect freezeEffect = temp.GetComponentInChildren<FreezeEffect>();
            // An existing effect is only refreshed, so repeated hits extend the freeze rather than
            // stacking effects.
            freezeEffect.ResetDuration(skillData.effectiveDuration);
        }
        else
        {
            FreezeEffect freezeEffect = SimplePool.Spawn<FreezeEffect>(freezeEffectPrefab);
            // Scale is set while unparented, and Unity keeps world scale when a parent is assigned
            // this way, so the effect's world scale stays one whatever the target's scale.
            freezeEffect.transform.parent = null;
            freezeEffect.transform.localScale = Vector3.one;
            freezeEffect.transform.parent = temp.transform;
            freezeEffect.transform.localPosition = Vector3.zero;
            freezeEffect.SetData(targetCharacter, temp.GetComponent<CharacterMoveController>(), skillData.effectiveDuration);
        }
    }

    public override void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        if (target.MoveController.isFreeze)
        {
            FreezeEffect freezeEffect = target.GetComponentInChildren<FreezeEffect>();
            freezeEffect.ResetDuration(data.effectiveDuration);
        }
        else
        {
            FreezeEffect freezeEffect = SimplePool.Spawn<FreezeEffect>(freezeEffectPrefab);
            freezeEffect.transform.parent = null;
            freezeEffect.transform.localScale = Vector3.one;
            freezeEffect.transform.parent = target.transform;
            freezeEffect.transform.localPosition = Vector3.zero;
            freezeEffect.SetData(characterShoot, target.GetComponent<CharacterMoveController>(), data.effectiveDuration);
        }
    }

    private void Reflect(Vector3 newDirection, CharacterMainController character)
    {
        direction = newDirection;
        targetBullet = transform.position + direction.normalized * skillData.castRange;
        float time = skillData.castRange / skillData.speed;
        float rotation_z = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.localEulerAngles = new Vector3(0f, 0f, rotation_z);
        // The current flight is killed without completing, so its despawn does not run.
        transform.DOKill();

        transform.DOMove(targetBullet, time).SetEase(Ease.Linear).SetAutoKill(true).OnComplete(OnCompleteMove);
        // The reflecting character becomes the owner, and the damage setup is rebuilt for it.
        targetCharacter = character;
        InitObjectGiveDamage();
    }

    private void OnCompleteMove() {
        SimplePool.Despawn(gameObject);
    }
}
