/*
 * Burst left where a dash ends. SetData records the character and ability data, builds the damage
 * settings and picks this object's layer from the character's. When a character with health enters
 * the trigger, it gets every bonus effect of the ability on its effect container and then takes
 * the ability's power as damage; an object with DestroyableObject on the same GameObject is broken
 * instead.
 */
using UnityEngine;

public class WallRushEffect : ObjectGiveDamage
{
    AbilityData abilityData;

    public WallRushEffect()
    {
    }

    public void SetData(AbilityData data, CharacterMainController mainController)
    {
        targetCharacter = mainController;
        abilityData = data;
        InitObjectGiveDamage();
        SetAbilityLayer();
    }

    /// <summary>
    /// A character on layer 8 puts this on layer 9 and one on 11 puts it on 14; any other layer
    /// leaves it unchanged.
    /// </summary>
    public virtual void SetAbilityLayer()
    {
        if (this.targetCharacter.gameObject.layer == 8)
        {
            gameObject.layer = 9;
            return;
        }
        if (this.targetCharacter.gameObject.layer == 11)
        {
            gameObject.layer = 14;
            return;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        CharacterHealthController controller = collision.GetComponent<CharacterHealthController>();
        if (controller!=null)
        {
            // No record of characters already hit is kept, so every new trigger entry applies the
            // effects and the damage again.
            for (int i = 0; i < abilityData.bonusEffect.Length; i++)
            {
                BonusEffect bonus = GameDB.Instance.bonusEffectManager.GetBonusEffect(abilityData.bonusEffect[i]);
                BaseBonusEffect bonusEffect = SimplePool.Spawn(bonus.bonusEffectPrefab).GetComponent<BaseBonusEffect>();
                // Parented to the target's effect container before InitData; timed effects may
                // re-parent themselves inside InitData.
                bonusEffect.transform.parent = controller.GetComponent<CharacterMainController>().RendersController.effectContainer;
                bonusEffect.InitData(targetCharacter, controller.GetComponent<CharacterMainController>(), bonus, abilityData);
                bonusEffect.transform.position = transform.position;
                bonusEffect.Active();
            }
            // Bonus effects are started before the damage is dealt.
            controller.TakeDamage(abilityData.power, this);
        }
        else if (collision.GetComponent<DestroyableObject>() != null)
        {
            // Only the collider's own GameObject is checked, while WallRush also searches parents.
            collision.GetComponent<DestroyableObject>().DestroyObject();
        }
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.ABILITY, true, 0f, this.abilityData.power, this.targetCharacter);
    }
}
