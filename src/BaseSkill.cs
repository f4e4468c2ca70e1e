/*
 * Abstract base for skills, built on ObjectGiveDamage. InitData stores the owning character and
 * its SkillStat. Subclasses then fill skillData through InitSkillLevel or InitSkillData and act in
 * Spawn. The class caches the skill's own Collider2D and puts the skill on the player or enemy
 * skill layer to match its owner. It also maps animator states named sk1 to sk4 to their numbers.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public abstract class BaseSkill : ObjectGiveDamage
{
    private Collider2D _collider2D;

    protected Collider2D ColliderBody
    {
        get
        {
            // The collider is looked up once and then cached.
            if (_collider2D == null)
            {
                _collider2D = GetComponent<Collider2D>();
            }
            return _collider2D;
        }
    }

    public SkillStat skillStat;
    /// <summary>
    /// Skills call this when they finish. Several bot skills clear it after the call so it fires
    /// only once.
    /// </summary>
    public GameUtils.GameActionCallBack OnCompleteAction;
    public SkillData skillData;
    public int skillLevel;

    protected bool isEnemySkill;

    public abstract void InitSkillLevel(int level);
    public abstract void InitSkillData(SkillData data);
    public virtual void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        targetCharacter = controller;
        this.skillStat = skillStat;
    }

    public virtual void SetSkillLayer()
    {
        // If the owner is on any other layer, the skill's layer and isEnemySkill stay unchanged.
        if (targetCharacter.gameObject.layer == (int)LayerType.Character)
        {
            gameObject.layer = (int)LayerType.Character_Skill;
            isEnemySkill = false;
        }
        else if (targetCharacter.gameObject.layer == (int)LayerType.Enemy)
        {
            gameObject.layer = (int)LayerType.EnemySkill;
            isEnemySkill = true;
        }
    }

    public abstract void Spawn(Vector2 direction, Vector3 target, GameObject targetObject = null);

    public virtual void DeSpawn()
    {
    }

    public virtual void OnStateEnter(AnimatorStateInfo stateInfo)
    {
    }

    public virtual void OnStateExit(AnimatorStateInfo stateInfo)
    {
    }

    public virtual void ApplyEffect(CharacterMainController characterShoot, CharacterMainController target,
        SkillData data)
    {
    }

    public int CurrentStateIndex(AnimatorStateInfo stateInfo)
    {
        // Checks sk1 through sk4 in order and returns the number of the first match. It returns 0
        // when the state has none of those names.
        for (int i = 1; i <= 4; ++i)
        {
            if (stateInfo.IsName("sk" + i))
            {
                return i;
            }
        }

        return 0;
    }
}
