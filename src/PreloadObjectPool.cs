/*
 * Preloads the IngamePoolObject prefabs into SimplePool with its own counts. With 10 players that
 * is 5 of each death effect, 10 damage texts and 10 foot smokes.
 */
using UnityEngine;

public class PreloadObjectPool : Singleton<PreloadObjectPool>
{
	void Start ()
	{

	}
	
	void Update ()
	{
	
	}

    public void PreSpawn(int numberPlayer) 
	{
		SimplePool.Preload(Singleton<IngamePoolObject>.Instance.effectAllyDie, numberPlayer/2);
		SimplePool.Preload(Singleton<IngamePoolObject>.Instance.effectEnemyDie, numberPlayer/2);
		SimplePool.Preload(Singleton<IngamePoolObject>.Instance.textDamage.gameObject, numberPlayer);
		SimplePool.Preload(Singleton<IngamePoolObject>.Instance.footSmoke, numberPlayer);
    }

    public void PreloadPlayer(PlayerOnlineInfor info, bool isPlayerSide)
    {
		
    }
}
