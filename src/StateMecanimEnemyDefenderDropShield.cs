/*
 * Relays the defender's shield-drop animation to its control. Entry caches the control found in
 * the parents and reports the start; exit reports the end, so the control can resume locomotion.
 */
using UnityEngine;

public class StateMecanimEnemyDefenderDropShield : StateMachineBehaviour
{
    private EnemyDefenderControl defenderControl;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (defenderControl == null)
        {
            defenderControl = animator.GetComponentInParent<EnemyDefenderControl>();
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
