/*
 * A grenade that, on landing, spawns a burn area at its landing point with z set to 0. It passes
 * the burn area the owner and the skill's per-tick damage, tick settings and aoe.
 */
using UnityEngine;

public class BurnGrenade : BaseSkillGrenade
{
    public BurnSkillExploision burnPrefab;

    protected override void OnCompleteMove()
    {
        base.OnCompleteMove();
        BurnSkillExploision burn = SimplePool.Spawn(burnPrefab);
        Vector3 pos = transform.position;
        pos.z = 0;
        burn.transform.position = pos;
        // powerPerTick is truncated to an int.
        burn.SetupData(targetCharacter, (int)skillData.powerPerTick,skillData.tickRate,skillData.tickCount, skillData.aoe);
    }
}
