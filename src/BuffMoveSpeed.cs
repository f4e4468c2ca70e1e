/*
 * Gives the owner a timed speed boost. Spawn multiplies the move controller's speed, attaches this
 * object and a pooled visual effect to the owner's effect container, and records when the boost
 * ends. Update detaches the object and ends the buff once that time passes. OnDisable ends it if
 * the object goes away early. DestroyEffect undoes the speed change and despawns both objects. The
 * isDestroy flag makes it run once per Spawn.
 */
using UnityEngine;

public class BuffMoveSpeed : BaseSkill
{
    public GameObject skillEffectPrefab;
    private GameObject effect;
    private float timeEndDuration;
    private CharacterMoveController characterMoveController;
    private bool isDestroy;
    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
        characterMoveController = controller.MoveController;
    }

    void OnEnable()
    {

    }

    public override void InitSkillLevel(int level)
    {
        Debug.Log("Init Skill Level");
        skillData = skillStat.GetSkillData(level);
        InitObjectGiveDamage();
    }
    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();
    }
    private void Update()
    {
        if (Time.time >= timeEndDuration)
        {
            transform.parent = null;
            if (!isDestroy)
            {
                DestroyEffect();
            }
        }
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        // effectiveDuration is in seconds, measured against Time.time.
        timeEndDuration = Time.time + skillData.effectiveDuration;

        characterMoveController = targetCharacter.MoveController;
        // With powerPercent 25 the factor is 1.25. DestroyEffect later applies 1 / 1.25 = 0.8 to
        // restore the original speed.
        characterMoveController.SpeedUp((1 + skillData.powerPercent / 100));
        transform.parent = targetCharacter.RendersController.effectContainer;
        transform.localScale = Vector3.one;
        transform.position = characterMoveController.transform.position;
        effect = SimplePool.Spawn(skillEffectPrefab);
        effect.transform.parent = targetCharacter.RendersController.effectContainer;
        effect.transform.localPosition = Vector3.zero;
        isDestroy = false;
    }
    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, false, 0, 0, targetCharacter);
    }
    private void OnDisable()
    {
        if (!isDestroy)
        {
            DestroyEffect();
        }
    }
    private void DestroyEffect()
    {
        // The flag is set before despawning. If pooling disables this object, OnDisable then sees
        // the flag and does not undo the speed a second time.
        isDestroy = true;
        SimplePool.Despawn(gameObject);
        characterMoveController.SpeedUp(1 / (1 + skillData.powerPercent / 100));
        if (effect != null)
        {
            SimplePool.Despawn(effect);
        }

    }

}
