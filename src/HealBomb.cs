/*
 * A grenade whose landing spawns a pooled heal explosion at its position, flattened to z zero and
 * given the thrower and the skill data, and then despawns itself.
 */
using UnityEngine;

public class HealBomb : BaseSkillGrenade {
    public GameObject destroyEffect;
    public HealBombExploision healExploisionPrefab;

    protected override void OnCompleteMove()
    {
        if (healExploisionPrefab!= null)
        {
            HealBombExploision exploision = SimplePool.Spawn<HealBombExploision>(healExploisionPrefab);
            Vector3 pos = transform.position;
            pos.z = 0;
            exploision.transform.localPosition = pos;
            exploision.transform.parent = null;
            exploision.transform.localScale = Vector3.one;
            exploision.SetData(targetCharacter, skillData);
        }

        SimplePool.Despawn(gameObject);
    }

}
