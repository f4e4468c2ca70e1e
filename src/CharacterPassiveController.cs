/*
 * Spawns one pooled object per passive, parents it to the character and initialises it, only once.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterPassiveController : MonoBehaviour
{
    public Passive[] passives;
    PassiveData passiveData;

    bool isInitPassive = false;
    CharacterMainController characterMainController; 
    public void ApplyPassive(Passive[] passives, int[] levels)
    {
        // Repeat calls return here, so passives are never spawned twice.
        if (isInitPassive) return;
        this.passives = passives;
        characterMainController = GetComponent<CharacterMainController>();
        for (int i = 0; i < passives.Length; i++)
        {
            Passive passive = passives[i];
            BasePassive bullet = SimplePool.Spawn(passive.passivePrefab);
            bullet.transform.parent = characterMainController.transform;
            bullet.InitData(characterMainController, passive);
            // levels must be at least as long as passives; a zero or negative level skips level
            // setup.
            if(levels[i]>0)
                bullet.InitPassiveLevel(levels[i]);
        }
        isInitPassive = true;
    }   
}
