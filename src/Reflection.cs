/*
 * A reflection skill carried by a character. InitData picks its layer and isEnemySkill from the
 * owner's layer. InitSkillLevel or InitSkillData sets isReflectionProtecting on the owner's health
 * and an end time from effectiveDuration. Update clears that flag and despawns once the time
 * passes. RefectionBullet and GetReflectDirection raycast along the incoming direction against
 * layerReflection. On a hit they send the shot from this object's position towards the hit point,
 * and the owner becomes the new shooter.
 */
using DG.Tweening;
using UnityEngine;

public class Reflection : BaseSkill
{
    public LayerMask layerReflection;

    CharacterHealthController healthController;

    private float timeEndEffect;

    public override void InitData(CharacterMainController controller, SkillStat skillStat)

    {
        base.InitData(controller, skillStat);

        SetReflectionSkill();

    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, false, 0, 0, targetCharacter);
    }

    void SetReflectionSkill()
    {
        // Owner layer 8 gives layer 20 and a non-enemy skill; owner layer 11 gives layer 21 and an
        // enemy skill. Any other owner layer leaves both unchanged.
        if (targetCharacter.gameObject.layer == 8)
        {
            gameObject.layer = 20;

            isEnemySkill = false;
        }
        else if (targetCharacter.gameObject.layer == 11)
        {
            gameObject.layer = 21;

            isEnemySkill = true;
        }
    }


    public override void InitSkillLevel(int level)
    {
        skillData = skillStat.GetSkillData(level);
        InitObjectGiveDamage();
 

        // The protection flag is set here rather than in Spawn, so one of the two init methods
        // must run before the skill takes effect.
        healthController = targetCharacter.GetComponent<CharacterHealthController>();
        healthController.isReflectionProtecting = true;


        timeEndEffect = Time.time + skillData.effectiveDuration;
    }

    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();


        healthController = targetCharacter.GetComponent<CharacterHealthController>();
        healthController.isReflectionProtecting = true;


        timeEndEffect = Time.time + skillData.effectiveDuration;
    }


    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        transform.parent = targetCharacter.RendersController.effectContainer;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > timeEndEffect)
        {
            SimplePool.Despawn(gameObject);
            // The flag is cleared on the health stored at init time, right after the despawn call.
            healthController.isReflectionProtecting = false;
        }
    }

    public void RefectionBullet(BaseBullet bullet)
    {
        Vector2 direction = bullet.CurrentDirection();

        // The ray starts at the bullet, has no length limit and only hits colliders in
        // layerReflection.
        RaycastHit2D hit = Physics2D.Raycast(bullet.transform.position, direction.normalized, Mathf.Infinity, layerReflection);

        if (hit.collider != null)
        {
            Vector3 newTarget = hit.point;
            // The new direction goes from the reflector to the hit point. Its z is zeroed to keep
            // the bullet in the 2D plane.
            Vector3 newDirection = newTarget - transform.position; newDirection.z = 0;
            bullet.Reflect(newDirection, targetCharacter);
        }
        else
        {
            // With nothing to aim at, the bullet is destroyed instead of reflected.
            bullet.DestroyBullet();
        }
    }

    public Vector3 GetReflectDirection(Vector3 direction, GameObject obj, ref CharacterMainController newCharacter)
    {
        // A zero vector means no hit, and newCharacter is then left untouched. SockPistol checks
        // for zero before it bounces.
        Vector3 newDirection = Vector3.zero;
        RaycastHit2D hit = Physics2D.Raycast(obj.transform.position, direction.normalized, Mathf.Infinity, layerReflection);

        if (hit.collider != null)
        {
            Vector3 newTarget = hit.point;
            newDirection = newTarget - transform.position; newDirection.z = 0;
            newCharacter = targetCharacter;
            
        }

        return newDirection;
    }
}
