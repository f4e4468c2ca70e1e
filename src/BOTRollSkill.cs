/*
 * Makes a bot roll in a random direction. Spawn enables the skill collider, sets the body's
 * velocity to skillData.speed along a random unit direction, and starts a tween that spins the
 * View child for the length of the roll. The same length starts a countdown that Update watches.
 * When it ends, the body stops, the view rotation and animator reset, and OnCompleteAction fires
 * once. Touching a character during the roll deals damage.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class BOTRollSkill : BaseBOTSkill
{
    private Transform _view;

    float _temp_countDown = MzU.StopValue;

    public override void InitData(CharacterMainController controller, SkillStat skillStat)
    {
        base.InitData(controller, skillStat);
    }

    void Update()
    {
        if (MzU.ManualCountdown(ref _temp_countDown, 0) == 1)
        {
            targetCharacter.Body.velocity = Vector2.zero;
            _view.transform.localRotation=Quaternion.identity;
            targetCharacter.Animator_SkillID = 0;
            // Turning the collider off ends contact damage until the next Spawn.
            ColliderBody.enabled = false;
            if (OnCompleteAction != null)
            {
                Debug.Log("YO");
                OnCompleteAction();
                OnCompleteAction = null;
            }
        }
    }
    
    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        Debug.Log("spawn skill++++++");
        ColliderBody.enabled = true;
        targetCharacter.Animator_SkillID = 1;
        Vector3 _dir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        _dir.Normalize();
        targetCharacter.Body.velocity = _dir * skillData.speed;
        float _roZ = 0;
        // The roll lasts distance divided by speed. For example, effectiveRange 10 and speed 5
        // give a 2 second roll.
        _temp_countDown = (skillData.effectiveRange / skillData.speed);
        _view = targetCharacter.characterMainView.transform.Find("View");
        // The tween moves _roZ from 0 to 3650 degrees (ten full turns plus 50 degrees) over the
        // roll time and writes it into the view's world rotation.
        DOTween.To(() => _roZ, x => 
        {
            _roZ = x;
            _view.eulerAngles = (new Vector3(0, 0, _roZ));
        }, 3650, _temp_countDown).OnComplete(() =>
        {
            _view.transform.localRotation=Quaternion.identity;
        });
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject != null)
        {
            if (collision.gameObject.layer==(int)LayerType.Character)
            {
                // The collider is disabled on the first character hit, so one roll deals damage at
                // most once.
                ColliderBody.enabled = false;
                CharacterHealthController characterHealthController =
                    collision.gameObject.GetComponent<CharacterHealthController>();
                if (characterHealthController != null)
                {
                    characterHealthController.TakeDamage(skillData.power, this);
                }
            }
        }
    }
}
