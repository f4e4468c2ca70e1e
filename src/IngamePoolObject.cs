/*
 * Holds the prefabs used in a match and preloads pooled copies sized to the player count. With 10
 * players that is 20 damage texts, 5 of each death effect and 20 foot smokes.
 */
using UnityEngine;

public class IngamePoolObject : Singleton<IngamePoolObject>
{
    public TextDamage textDamage;
    public TrickserEffect trickserEffect;
  


    public GameObject effectAllyDie;
    public GameObject effectEnemyDie;

    public GameObject footSmoke;

    public void Preload(int numberPlayer)
    {
        textDamage.gameObject.SetActive(false);
		SimplePool.Preload<TextDamage>(textDamage, numberPlayer * 2);

		effectAllyDie.SetActive(false);
        SimplePool.Preload(effectAllyDie, numberPlayer / 2);
        effectEnemyDie.SetActive(false);
        SimplePool.Preload(effectEnemyDie, numberPlayer / 2);

        footSmoke.SetActive(false);
        SimplePool.Preload(footSmoke, numberPlayer*2);
    }






}
