using UnityEngine;

public class MeleeEvents : StateMachineBehaviour
{
    public FP_Controller controller;
    /// <summary>
    /// The controller is looked up once and then reused on later entries.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(!controller)
            controller = animator.GetComponent<FP_Controller>();

        controller.GetComponent<PlayerController>().canAttack = true;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      // Set on every frame in the state, so anything clearing it mid-state is overwritten next
      // frame.
      controller.attack = true;
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      controller.attack = false;
    }
}
