/*
 * Animator state behaviour that reports the start and end of the defender's shield drop animation
 * to the DefenderControl found above the animator.
 */
using UnityEngine;

public class StateMecanimDefenderDropShield : StateMachineBehaviour
{
    private DefenderControl defenderControl;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The controller is looked up once, on the first enter, and exit relies on that cached
        // value.
        if (defenderControl == null)
        {
            defenderControl = animator.GetComponentInParent<DefenderControl>();
        }

        defenderControl.DropShieldStateMecanimOnEnter();
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        defenderControl.DropShieldStateMecanimOnExit();
        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
