/*
 * Ground hazard that returns to the pool after LiveTime seconds, a timer that restarts on enable.
 * It also returns on the first step an object on layer 8 stays in its trigger, after damaging that
 * object's CharacterHealthController with the inherited damage field, which the empty
 * InitObjectGiveDamage leaves at its serialized value.
 */
using UnityEngine;
using DG.Tweening;

public class MudBullet : ObjectGiveDamage
{
    float _temp_liveTime;
    int LiveTime = 5;

    public override void InitObjectGiveDamage()
    {
        
    }

    void Start ()
    {
		
	}
	
	void Update ()
    {
        if (MzU.ManualCountdown(ref _temp_liveTime) == 1)
        {
            SimplePool.Despawn(gameObject);
        }
    }


    private void OnEnable()
    {
        _temp_liveTime = LiveTime;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject != null)
        {
            if (collision.gameObject.layer == 8)
            {
                CharacterHealthController target = collision.gameObject.GetComponent<CharacterHealthController>();
                if (target != null)
                {
                    target.TakeDamage(damage, this);
                }
                SimplePool.Despawn(this.gameObject);
            }
        }
    }
}
