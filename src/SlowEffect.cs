/*
 * Slows one move controller for a set time. SetData multiplies its speed by (1 - percent/100).
 * When the time is up, or the object is disabled first, StopEffect multiplies by the reciprocal
 * and despawns. The isStopEffect flag makes sure the reverse step runs only once per use.
 */
using UnityEngine;

public class SlowEffect : MonoBehaviour
{
    [SerializeField] CharacterMoveController target;
    float timeEndEffect;
    float percent;
    bool isStopEffect;
   
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > timeEndEffect && !isStopEffect)
        {
            transform.parent = null;
            StopEffect();
        }
    }

    public void SetData(CharacterMoveController target, float duration, float percent)
    {
        this.target = target;
        timeEndEffect = Time.time + duration;
        this.percent = percent;
        // For example, percent 30 applies a factor of 0.7.
        target.SpeedUp(1 - percent/100f);
        isStopEffect = false;
    }

    /// <summary>
    /// Only moves the end time. The slow factor is not applied again.
    /// </summary>
    public void SetDuration(float duration)
    {
        timeEndEffect = Time.time + duration;
    }

    void StopEffect()
    {
        isStopEffect = true;
        if(target != null)
        {
            // The reciprocal of the earlier factor: 1 / 0.7 for percent 30.
            target.SpeedUp(1 / (1 - percent / 100f));
        }
        SimplePool.Despawn(gameObject);
    }

    /// <summary>
    /// If disabling happens before expiry, the speed is still restored. When StopEffect has already
    /// run, including when its own despawn disables the object, the flag makes this return early.
    /// </summary>
    private void OnDisable()
    {
        if(isStopEffect)
        {
            return;
        }
        StopEffect();
    }
}
