/*
 * An area that damages and slows. SetData stores the shooter and values, clears the hit list,
 * builds the damage data and picks layer 9 or 14 from the shooter's layer. Each character health
 * touching the trigger is damaged once and, unless that character avoids effects, slowed. If the
 * target already has a SlowEffect among its children, that effect's duration is reset; otherwise a
 * new one is spawned under the effect container.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class SnareBombExploision : ObjectGiveDamage
{
    public SlowEffect slowEffectPrefab;
    private CharacterMainController shootController;
    private float range;
    private float duration;
    private float percent;
    private float timeEndEffect;
    private SkillStat skillStat;
    private int level;

    /// <summary>
    /// Health controllers already hit by this spawn. SetData clears it for the reused pooled
    /// instance.
    /// </summary>
    List<CharacterHealthController> listCharacterHealth = new List<CharacterHealthController>();

    private void Start()
    {
    }

    private void Update()
    {
    }


    public void SetData(CharacterMainController shootController, float damage, float range, float duration, float percent)
    {
        this.shootController = shootController;
        this.damage = damage;
        this.range = range;
        this.duration = duration;
        this.percent = percent;
        listCharacterHealth.Clear();

        timeEndEffect = Time.time + 0.5f;

        InitObjectGiveDamage();

        // The layer comes from shootController's own layer. Owner layer 8 gives 9 and 11 gives 14;
        // any other layer keeps the current one.
        if (shootController.gameObject.layer == 8)
        {
            gameObject.layer = 9;
        }
        else if (shootController.gameObject.layer == 11)
        {
            gameObject.layer = 14;
        }
    }

    public void SetSkillData(SkillStat skillStat, int level)
    {
        this.skillStat = skillStat;
        this.level = level;
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnSlow(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        OnSlow(collision);
    }

    void OnSlow(Collider2D collision)
    {
        CharacterHealthController temp = collision.GetComponent<CharacterHealthController>();
        if (temp !=null && !listCharacterHealth.Contains(temp))
        {
            // A health that cannot take damage is not recorded, so stay events retry it while it
            // remains in the area.
            if (!temp.CanTakeDamage)
                return;

            // Recorded before damage, so further trigger-stay calls do not hit it again.
            listCharacterHealth.Add(temp);
            temp.TakeDamage(damage, this);

            // Effect-avoiding characters still take the damage but get no slow.
            if (temp.CharacterController.isAvoidEffect)
            {
                return;
            }

            if (canGiveDamage)
            {
                ApplyEffectToObject(temp.CharacterController, true);
            }
        }
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, true, 0, damage, shootController);
    }


    public void ApplyEffectToObject(CharacterMainController temp, bool sendRPC)
    {
        if (sendRPC)
        {
            // Uses skillStat.ID and level, so SetSkillData must be called after SetData and before
            // any hit.
            temp.OnlineApplyEffect(skillStat.ID, level, 0, GIVE_DAMAGE_TYPE.SKILL);
        }
        // Searches the whole child hierarchy, so slows do not stack. A second hit only calls
        // SetDuration, and the first slow's percent stays.
        SlowEffect tempSlow = temp.transform.GetComponentInChildren<SlowEffect>();

        if (tempSlow == null)
        {
            SlowEffect slow = SimplePool.Spawn<SlowEffect>(slowEffectPrefab);

            slow.transform.parent = temp.RendersController.effectContainer;
            slow.transform.localPosition = Vector3.zero;
            slow.SetData(temp.MoveController, duration, percent);
        }
        else
        {
            tempSlow.SetDuration(duration);
        }
    }


    /// <summary>
    /// Same slow logic driven by SkillData, with no damage and no online call; the duration and
    /// percent come from data.
    /// </summary>
    public void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target, SkillData data)
    {
        SlowEffect tempSlow = target.transform.GetComponentInChildren<SlowEffect>();

        if (tempSlow == null)
        {
            SlowEffect slow = SimplePool.Spawn<SlowEffect>(slowEffectPrefab);

            slow.transform.parent = target.RendersController.effectContainer;
            slow.transform.localPosition = Vector3.zero;
            slow.SetData(target.MoveController, data.effectiveDuration, data.powerPercent);
        }
        else
        {
            tempSlow.SetDuration(data.effectiveDuration);
        }
    }
}
