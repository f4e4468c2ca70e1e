/*
 * Lets a bot drop damaging mud as it moves. Spawn unlocks movement and starts a coroutine. Once a
 * second, the coroutine spawns a pooled mud bullet at the bot's position if the bot has moved
 * since the last drop. After six drops it calls OnCompleteAction once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BOTMudSkill : BaseBOTSkill
{
    public ObjectGiveDamage BulletPrefabMud;

    private Vector3 _temp;

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        Debug.Log("spawn mud");
        StartCoroutine(DoSpawnBullets());
    }

    IEnumerator DoSpawnBullets()
    {
        targetCharacter.AIController.CanMove = true;
        int _bulletNum = 0;
        // The loop runs for counts 0 through 5, so it drops six bullets in all. A second in which
        // the bot stayed within 0.2 units of the last drop is not counted.
        while (_bulletNum <=5)
        {
            if (Vector3.Distance(transform.position, _temp)<0.2f)
            {
                yield return Yielders.Get(1);
            }
            else
            {
                ObjectGiveDamage _bullet = SimplePool.Spawn(BulletPrefabMud, transform.position, Quaternion.identity);
                // Each bullet carries skillData.power and has the bot as its owner.
                _bullet.InitData(GIVE_DAMAGE_TYPE.BULLET, true, 0, skillData.power, targetCharacter);
                _bulletNum +=1;
                // _temp keeps the drop point for the next distance check.
                _temp = transform.position;
                yield return Yielders.Get(1);
            }
        }

        if (OnCompleteAction != null)
        {
            OnCompleteAction();
            OnCompleteAction = null;
        }
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
