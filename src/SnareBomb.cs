/*
 * A grenade skill. When BaseSkillGrenade's move completes, it spawns a SnareBombExploision at the
 * landing point with the owner, power, aoe, effectiveDuration and powerPercent, then passes it the
 * skill stat and level. ApplyEffect hands off to the explosion prefab.
 */
using DG.Tweening;
using UnityEngine;

public class SnareBomb : BaseSkillGrenade
{
    public SnareBombExploision snareBombExploisionPrefab;

    protected override void OnCompleteMove()
    {
        base.OnCompleteMove();

        SnareBombExploision snareBombExploision = SimplePool.Spawn(snareBombExploisionPrefab);
        Vector3 pos = transform.position;
        // z is flattened to 0 so the explosion lies on the 2D plane.
        pos.z = 0;
        snareBombExploision.transform.position = pos;
        snareBombExploision.SetData(targetCharacter, skillData.power, skillData.aoe, skillData.effectiveDuration, skillData.powerPercent);

        // The explosion needs these for its online effect call, so they must be set before
        // anything touches it.
        snareBombExploision.SetSkillData(skillStat, skillLevel);
    }

    public override void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        snareBombExploisionPrefab.ApplyEffect(characterShoot, target, data);
    }
}
