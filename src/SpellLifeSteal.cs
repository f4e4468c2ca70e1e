/*
 * Passive that heals its owner by a percent of each damage dealt. InitData subscribes OnGiveDamage
 * to the character's onGiveDamage event. InitPassiveLevel must then set passiveData before any
 * damage arrives, because the handler reads it.
 */
using UnityEngine;

public class SpellLifeSteal : BasePassive
{
    private CharacterHealthController healthController;

    public override void InitData(CharacterMainController controller, Passive passiveStat)
    {
        base.InitData(controller, passiveStat);
        healthController = characterMainController.GetComponent<CharacterHealthController>();
        if (characterMainController != null)
        {
            characterMainController.onGiveDamage += OnGiveDamage;
        }
    }

    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
    }

    private void OnGiveDamage(float damage, CharacterHealthController objectGotDamage)
    {
        Debug.Log("Life Steal: " + damage);
        // The heal is damage * percent / 100, truncated. For example, 57 damage at 10 percent
        // heals 5.
        healthController.AddHealth((int)((damage * passiveData.percent) / 100));
        // Only the main player gets a green floating number. It is placed 0.3 above the health
        // text with a small random horizontal offset.
        if (healthController.CharacterController.isMainPlayer)
        {
            TextDamage textDamage = SimplePool.Spawn<TextDamage>(Singleton<IngamePoolObject>.Instance.textDamage);
            textDamage.transform.position = healthController.textHealth.transform.position + new Vector3(Random.Range(-0.3f, 0.2f), 0.3f, 0f);
            textDamage.SetColor(Color.green);
            textDamage.SetDamage((int)((damage * passiveData.percent) / 100));
        }
    }
}
