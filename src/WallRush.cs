/*
 * Dash ability that drives the character forward under automatic movement and ends in a damaging
 * burst. Spawn attaches this object to the character, disables input, starts auto-move along the
 * direction, sets isAvoidEffect, turns off the view's collider and flips the visual to face the
 * direction. StopUltimate ends the dash when the lasting duration passes or when a character with
 * health or a layer-12 object is touched, then spawns WallRushEffect. Disabling the object
 * mid-dash also ends it, but without the burst. StopUltimate restores input, movement, the
 * collider and the flag.
 */
using UnityEngine;

public class WallRush : BaseAbility
{
    float timeEndUltimate;
    public GameObject effectDestroy;
    bool isStopEffect=true;
    Collider2D collider2D;

    public WallRush()
    {
    }

    public override void InitAbility(CharacterMainController controller, Ability ability)
    {
        base.InitAbility(controller, ability);
        this.SetAbilityLayer();
    }

    public override void InitAbilityData(AbilityData data)
    {
        this.abilityData = data;
        // The damage settings are rebuilt whenever abilityData changes, so they follow the current
        // level and grade.
        this.InitObjectGiveDamage();
    }

    public override void InitAbilityLevel(int level, int grade)
    {
        this.abilityData = this.abilityStat.GetAbilityData(level, grade);
        this.InitObjectGiveDamage();
    }

    public override void InitObjectGiveDamage()
    {
        // Damage is credited to targetCharacter, the character that Spawn sets dashing.
        this.InitData(GIVE_DAMAGE_TYPE.ABILITY, true, 0f, this.abilityData.power, this.targetCharacter);
    }

    public override void Spawn(Vector2 direction, Vector3 position, GameObject targetObj)
    {
        transform.parent = targetCharacter.transform;
        transform.localPosition = Vector3.zero;
        timeEndUltimate = Time.time + abilityData.lastingDuration;
        targetCharacter.DisableInput();
        isStopEffect = false;
        targetCharacter.MoveController.SetAutoMove(direction.normalized, abilityData.speed);
        targetCharacter.isAvoidEffect = true;
        collider2D = targetCharacter.characterMainView.GetComponent<Collider2D>();
        // Turned off for the dash; StopUltimate turns it back on.
        collider2D.enabled = false;
        Vector3 scale = transform.localScale;
        // Flips the visual horizontally: moving right (x > 0) gives a negative x scale, moving
        // left a positive one, and x = 0 counts as right because Mathf.Sign(0) is 1.
        scale.x = -Mathf.Abs(scale.x) * Mathf.Sign(direction.x);
        scale.y = Mathf.Abs(scale.y);
        transform.localScale = scale;
    }

    private void Update()
    {
        if (isStopEffect)
            return;
        if (Time.time>timeEndUltimate)
        {
            // Detached from the character before it returns to the pool.
            transform.parent = null;
            StopUltimate(true);
        }
    }
    void StopUltimate(bool isSpawnEffect)
    {
        // Set first so the OnDisable raised by despawning returns early.
        isStopEffect = true;
        targetCharacter.StopUltimate();
        targetCharacter.EnableInput();
        SimplePool.Despawn(gameObject);
        if (isSpawnEffect)
        {
            // The burst is created at this object's position and receives the same ability data
            // and character.
            GameObject _effect = SimplePool.Spawn(effectDestroy, transform.position, Quaternion.identity);
            _effect.GetComponent<WallRushEffect>().SetData(abilityData, targetCharacter);
        }
        targetCharacter.MoveController.EnableMove();
        collider2D.enabled = true;
        targetCharacter.isAvoidEffect = false;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        CharacterHealthController controller = collision.GetComponent<CharacterHealthController>();
        if (controller!=null)
        {
            if (!isStopEffect)
            {
                transform.parent = null;
                StopUltimate(true);
            }
        }
        else
        {
            // Layer-12 objects end the dash; destroyable objects are broken without ending it
            // unless they are also on layer 12.
            if (collision.gameObject.layer == 12 && !isStopEffect)
            {
                transform.parent = null;
                StopUltimate(true);
            }
            if (collision.GetComponentInParent<DestroyableObject>() != null)
            {
                collision.GetComponentInParent<DestroyableObject>().DestroyObject();
            }
        }
    }

    private void OnDisable()
    {
        if (isStopEffect)
        {
            return;
        }
        else
        {
            isStopEffect = true;
            // Passing false ends the dash without spawning the burst.
            StopUltimate(false);
        }
    }
}
