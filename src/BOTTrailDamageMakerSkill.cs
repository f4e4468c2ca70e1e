/*
 * Starts a damage trail behind a bot. Spawn finds the TrailDamange under the bot's view, unlocks
 * movement and reports completion at once. After that, Update passes the bot's position to the
 * trail in each frame where the bot has moved.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BOTTrailDamageMakerSkill : BaseBOTSkill
{
    private TrailDamange trailDamage;
    private Vector3 _temp_lastPos;

    void Update()
    {
        if (trailDamage != null && Vector3.Distance(transform.position, _temp_lastPos) > 0)
        {
            _temp_lastPos = transform.position;
            trailDamage.UpdateLine(_temp_lastPos);
        }
    }

    public override void Spawn(Vector2 direction, Vector3 target, GameObject targetObject)
    {
        trailDamage = targetCharacter.characterMainView.GetComponentInChildren<TrailDamange>();
        targetCharacter.AIController.CanMove = true;
        Debug.Log(trailDamage.name);
        OnCompleteAction?.Invoke();
    }
}
