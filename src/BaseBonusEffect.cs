/*
 * Base for effects that abilities apply to characters. InitData records who caused the effect, who
 * receives it, the effect's configuration and the ability data; callers then invoke Active, and
 * subclasses undo their change in DestroyEffect.
 */
using UnityEngine;

public class BaseBonusEffect : MonoBehaviour
{
    protected CharacterMainController characterShoot;
    protected CharacterMainController characterTarget;
    protected BonusEffect bonusEffectData;
    protected AbilityData abilityData;

    public virtual void InitData(CharacterMainController characterShoot, CharacterMainController characterTarget, BonusEffect bonusEffect,AbilityData abilityData)
    {
        this.characterShoot = characterShoot;
        this.characterTarget = characterTarget;
        this.bonusEffectData = bonusEffect;
        this.abilityData = abilityData;
    }

    /// <summary>
    /// Empty by default; subclasses that act at once override it, while timed ones do their work in
    /// InitData.
    /// </summary>
    public virtual void Active()
    {

    }

    public virtual void DestroyEffect()
    {

    }
}
