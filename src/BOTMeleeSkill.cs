/*
 * Performs a bot's close-range hit. Spawn turns the bot to the target and plays the skill
 * animation for skill_Time seconds. It deals damage at once if the target stands within the aoe
 * radius. Update runs the countdown that Spawn sets. When the countdown ends, Update resets the
 * animator and calls OnCompleteAction once.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BOTMeleeSkill : BaseBOTSkill
{
    private float skill_Time = 1;
    float _temp_countDown = MzU.StopValue;

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
    }

    void Update()
    {
        // A return value of 1 from ManualCountdown marks the end of the countdown. The null check
        // and the clearing stop the completion callback from firing twice.
        if (MzU.ManualCountdown(ref _temp_countDown, 0) == 1)
        {
            targetCharacter.View_AnimatorDuration = 0;
            targetCharacter.Animator_SkillID = 0;
            if (OnCompleteAction != null)
            {
                OnCompleteAction();
                OnCompleteAction = null;
                Debug.Log("End melee");
            }
        }
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        Debug.Log("spawn skill++++++");
        targetCharacter.LookAt2D(target);
        targetCharacter.Animator_SkillID =1;
        targetCharacter.View_AnimatorDuration = skill_Time;
        _temp_countDown = skill_Time;
        // Both positions go through MzU.GetVector3WithoutZ before their distance is compared with
        // aoe.
        if (Vector3.Distance(MzU.GetVector3WithoutZ(transform.position), MzU.GetVector3WithoutZ(targetObject.transform.position)) <= skillData.aoe)
        {
            Debug.Log("DAMANGER "+skillStat.Power+"_current Anim="+targetCharacter.Animator_SkillID);
            CharacterHealthController characterHealthController =
                targetObject.GetComponent<CharacterHealthController>();
            if (characterHealthController != null)
            {
                // The damage is skillData.power. A target without a CharacterHealthController
                // takes no damage.
                characterHealthController.TakeDamage(skillData.power, this);
            }
        }
    }
}
