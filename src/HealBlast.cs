/*
 * Heals around the caster. Spawn attaches the pooled object to the caster's effect container for
 * lastingDuration seconds. Each character health controller entering its trigger gets one pooled
 * RegenEffect, parented to that character and given the caster and the skill data. The list of
 * healed characters limits this to one regen per character per cast, and is cleared on spawn and
 * on despawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealBlast : BaseSkill {
    public RegenEffect regenEffectPrefab;
    private float timeEndSkill;
    private Vector3 originScale;

    private List<CharacterHealthController> listCharacterHealth = new List<CharacterHealthController>();

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
        // The owner's layer picks this object's layer: 8 maps to 14 and 11 maps to 9. Any other
        // layer leaves the current one unchanged.
        if (controller.gameObject.layer == 8)
        {
            gameObject.layer = 14;
            return;
        }
        if (controller.gameObject.layer == 11)
        {
            gameObject.layer = 9;
            return;
        }
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_OVERTIME, false, 0, 0, targetCharacter);
    }

    public override void InitSkillLevel(int level)
    {
        skillData = skillStat.GetSkillData(level);
        InitObjectGiveDamage();
    }

    public override void InitSkillData(SkillData data)
    {
        skillData = data;
        InitObjectGiveDamage();
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        timeEndSkill = Time.time + skillData.lastingDuration;
        transform.parent = targetCharacter.RendersController.effectContainer;
        transform.localPosition = Vector3.zero;
        // Clearing here matters because the pooled instance is reused; stale entries would block
        // healing on the next cast.
        listCharacterHealth.Clear();
    }

    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {

        if (Time.time > timeEndSkill)
        {
            SimplePool.Despawn(this.gameObject);
            listCharacterHealth.Clear();
        }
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
        CharacterHealthController temp = collision.GetComponent<CharacterHealthController>();

        // Trigger stay also calls this every frame, so the list check keeps it to one regen per
        // character.
        if (temp != null && !listCharacterHealth.Contains(temp))
        {
            listCharacterHealth.Add(temp);
            RegenEffect regenEffect = SimplePool.Spawn<RegenEffect>(regenEffectPrefab);
            regenEffect.transform.parent = temp.CharacterController.RendersController.effectContainer;
            regenEffect.transform.localPosition = Vector3.zero;
            regenEffect.transform.localScale = Vector3.one;
            regenEffect.InitData(targetCharacter, temp, skillData);
        }
    }
}
