/*
 * Area effect that damages each character it touches once and applies the ability's bonus effects
 * to them. SetupData must run first: it records the caster and ability data, resets the hit list,
 * picks this object's layer from the caster's, registers the damage settings and spawns a visual
 * at the offset position. Trigger enter and trigger stay both lead to OnKnockback, where
 * listCharacterMove keeps a character inside the area from being hit again.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnockbackGrenadeEffect : ObjectGiveDamage
{
    public int power;
    CharacterMainController mainController;
    CharacterMainController targetController;
    List<CharacterMoveController> listCharacterMove = new List<CharacterMoveController>();

    float forceConfig;
    Vector3 directionKnockback;

    AbilityData abilityData;
    float timeDisable;

    public GameObject effect;
    public Vector3 offset;

    private void Start()
    {
    }
    private void Update()
    {
    }

    public void SetupData(CharacterMainController controller, AbilityData abilityData)
    {
        mainController = controller;
        this.abilityData = abilityData;
        power = abilityData.power;
        forceConfig = abilityData.effectiveRange / 0.3f;
        // A fresh list on each setup, so a reused instance starts with no remembered targets.
        listCharacterMove = new List<CharacterMoveController>();
        timeDisable = Time.time + abilityData.lastingDuration;
        this.SetSkillLayer();
        this.InitObjectGiveDamage();
        GameObject obj = SimplePool.Spawn(this.effect, this.transform.position+this.offset, Quaternion.identity);
        obj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// A caster on layer 8 puts this on layer 9 and a caster on 11 puts it on 14; any other layer
    /// leaves it unchanged.
    /// </summary>
    public virtual void SetSkillLayer()
    {
        if (this.mainController.gameObject.layer == 8)
        {
            gameObject.layer = 9;
            return;
        }
        if (this.mainController.gameObject.layer == 11)
        {
            gameObject.layer = 14;
            return;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnKnockback(collision);
    }

    /// <summary>
    /// Characters that remain inside are checked each step; the hit list stops them from taking
    /// damage twice.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        OnKnockback(collision);
    }
    private void OnKnockback(Collider2D collision)
    {
        CharacterMoveController controller = collision.GetComponent<CharacterMoveController>();
        // Objects without a move controller, or inactive in the hierarchy, are ignored.
        if (controller == null || !controller.gameObject.activeInHierarchy) return;
        if (!listCharacterMove.Contains(controller))
        {
            targetController = collision.GetComponent<CharacterMainController>();

            
            // A CharacterHealthController is expected on the same object as the move controller.
            CharacterHealthController healthController = collision.GetComponent<CharacterHealthController>();
            healthController.TakeDamage(power, this);
            SpawnEffect(targetController);
            // Recorded only after damage and effects, keyed by the move controller.
            listCharacterMove.Add(controller);
        }
    }
    public void SpawnEffect(CharacterMainController target)
    {
        for (int i = 0; i < abilityData.bonusEffect.Length; i++)
        {
            // Each bonus id is looked up in GameDB; entries without a prefab are skipped.
            BonusEffect bonus = GameDB.Instance.bonusEffectManager.GetBonusEffect(abilityData.bonusEffect[i]);
            if (bonus.bonusEffectPrefab != null)
            {
                BaseBonusEffect bonusEffect = SimplePool.Spawn(bonus.bonusEffectPrefab).GetComponent<BaseBonusEffect>();
                // Placed at this object's position, and initialised before Active as every bonus
                // effect expects.
                bonusEffect.transform.position = this.transform.position;
                bonusEffect.InitData(mainController, target, bonus, abilityData);
                bonusEffect.Active();
            }
        }
    }

    public override void InitObjectGiveDamage()
    {
        // Uses power, which SetupData copies from abilityData, so this must run after that
        // assignment.
        this.InitData(GIVE_DAMAGE_TYPE.ABILITY, true, 0f, this.power, this.mainController);
    }
}
