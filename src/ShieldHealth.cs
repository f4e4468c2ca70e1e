/*
 * The hit points of a Shield. Each hit spawns pooled damage text at the damaging object's position
 * and subtracts the damage. At zero or below, health is clamped to zero and the shield is
 * disabled. The healthProcess bar is then scaled to the remaining fraction.
 */
using UnityEngine;

public class ShieldHealth : BaseHealth
{
    public Shield shield;
    public GameObject healthProcess;

    public override void TakeDamage(float damage, ObjectGiveDamage objectDamage)
    {
        TextDamage pooledTextDamage = SimplePool.Spawn(Singleton<IngamePoolObject>.Instance.textDamage);
        pooledTextDamage.transform.position = objectDamage.transform.position;

        // The text shows the damage cut to an int, while the full float value is subtracted.
        int tdamage = (int)damage;
        pooledTextDamage.SetDamage(tdamage);

        currentHealth -= damage;
        if (currentHealth <= 0)
        {
            currentHealth = 0;
            shield.DisableShield();
        }

        // The width is the remaining fraction times 0.98. For example, 40 of 100 left gives 0.392.
        // The 0.9 height stays fixed. Setup must run first because this divides by initHealth.
        healthProcess.transform.localScale = new Vector3(currentHealth / initHealth * 0.98f, 0.9f, 1);
    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Setup(int health)
    {
        // Resets current and initial health together, so a reused shield starts full.
        currentHealth = initHealth = health;
    }
}
