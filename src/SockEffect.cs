/*
 * Applies a shock to one character for a duration. SetData stuns it, sets isShock and lowers its
 * BaseHealth bonusDamageEffect by GameConst.EFFECT_SOCK. Update holds isShock on until the end
 * time, then clears it, adds the bonus back and despawns. OnDisable undoes the same changes if the
 * object goes away earlier. The isDestroy flag keeps each use to one undo.
 */
using UnityEngine;

public class SockEffect : MonoBehaviour
{
    CharacterMoveController characterMove;
    CharacterMainController characterShoot;
    BaseHealth baseHealth;
    float timeEndEffect;
    bool isDestroy;
    private void Update()
    {
        // The undo is made before DestroyEffect sets isDestroy, which is why the OnDisable caused
        // by the despawn skips a second add.
        if(Time.time > timeEndEffect)
        {
            characterMove.isShock = false;
            baseHealth.bonusDamageEffect += GameConst.EFFECT_SOCK;
            transform.parent = null;
            if(!isDestroy)
            {
                DestroyEffect();
            }
            
        }
        else
        {
            // isShock is set again each frame while active, so another change to it does not end
            // the shock early.
            characterMove.isShock = true;
        }
    }

    public void SetData(CharacterMainController shootController,CharacterMoveController characterMove, float duration)
    {
        this.characterShoot = shootController;
        this.characterMove = characterMove;
        this.baseHealth = characterMove.GetComponent<BaseHealth>();
        // The stun uses the same duration, so it ends together with this effect's timer.
        characterMove.GetComponent<CharacterMainController>().Stun(duration);
        timeEndEffect = Time.time + duration;
        characterMove.isShock = true;
        // The matching add is in Update when time is up, or in OnDisable if disabled earlier; they must stay paired.
        baseHealth.bonusDamageEffect -= GameConst.EFFECT_SOCK;
        isDestroy = false;
    }

    private void OnDisable()
    {
        if(!isDestroy)
        {
            // A null baseHealth means SetData never ran, so there is nothing to undo.
            if(baseHealth != null)
            {
                characterMove.isShock = false;
                baseHealth.bonusDamageEffect += GameConst.EFFECT_SOCK;
            }
            DestroyEffect();
        }    
    }
    /// <summary>
    /// isDestroy is set before Despawn, so a disable triggered by the despawn finds it true and
    /// skips the restore in OnDisable.
    /// </summary>
    void DestroyEffect()
    {
        if(isDestroy)
        {
            return;
        }
        isDestroy = true;
        SimplePool.Despawn(gameObject);
    }
}
