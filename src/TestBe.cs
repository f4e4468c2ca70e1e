using UnityEngine;

/// <summary>
/// This behaviour lives on the Animator Controller asset, so character and aiController cannot
/// point at scene objects from the Inspector. They must be set in code before any state runs, or
/// these calls throw.
/// </summary>
public class TestBe : StateMachineBehaviour {
    public CharacterMainController character;
    public BotAIMainController aiController;
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller) {
        base.OnStateEnter(animator, stateInfo, layerIndex, controller);
        // Speed is synced before the current skill sees the state, on both enter and exit.
        character.View_Animator_SyncSpeedFromState(stateInfo);
        aiController?._skill_current?.OnStateEnter(stateInfo);
	}

    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex) {
        character.View_Animator_SyncSpeedFromState(animatorStateInfo);
        aiController?._skill_current?.OnStateExit(animatorStateInfo);

    }

    // OnStateMove is called before OnStateMove is called on any state inside this state machine
	override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller) {
        base.OnStateMove(animator, stateInfo, layerIndex, controller);

	}

    // OnStateMachineEnter is called when entering a statemachine via its Entry Node
    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
        base.OnStateMachineEnter(animator, stateMachinePathHash);
	}

}
