/*
 * Dashes the caster. Spawn makes its move controller dash for castRange divided by speed seconds
 * and starts the front and back dash effects on the character's animators for the same time.
 * Update despawns the skill once that time has passed.
 */
using UnityEngine;

public class DashSkill : BaseSkill {
    private CharacterMoveController characterMove;

    private float timeEnd;
    public DashEffect dashEffectFront;
    public DashEffect dashEffectBack;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.time > timeEnd)
        {
            dashEffectFront.transform.parent = transform;
            dashEffectBack.transform.parent = transform;
            SimplePool.Despawn(gameObject);
        }
    }

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
    }

    public override void InitSkillLevel(int level) {
        Debug.Log("Init Skill level: " + level);
        skillData = skillStat.GetSkillData(level);
        InitObjectGiveDamage();
    }

    public override void InitSkillData(SkillData data) {
        skillData = data;
        InitObjectGiveDamage();
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        characterMove = targetCharacter.GetComponent<CharacterMoveController>();
        // Example: a castRange of 6 and a speed of 12 give a 0.5 second dash. timeEnd uses the
        // same quotient, so cleanup matches the dash length.
        float time = skillData.castRange / skillData.speed;
        characterMove.Dash(time, skillData.speed);

        timeEnd = Time.time + skillData.castRange / skillData.speed;

        dashEffectFront.Init(targetCharacter.frontAnimator.transform, time);
        dashEffectBack.Init(targetCharacter.backAnimator.transform, time);
    }

    public override void InitObjectGiveDamage()
    {
        InitData(GIVE_DAMAGE_TYPE.EFFECT_NORMAL, false, 0, 0, targetCharacter);
    }
}
