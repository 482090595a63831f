/*
 * Animator state behaviour for the Mommy Zombie's charge-up. On entry it finds the
 * MommyZombieControl above the Animator and, if isStateEnter is set, marks the unit charging. Each
 * update it polls StateMecanimBuildUpEnergyEffect until that reports a cancelled charge, then
 * stops polling for the rest of that state visit.
 */
using UnityEngine;

public class StateMecanimMommyZombieEffect : StateMachineBehaviour {
    private MommyZombieControl unitControl;
    [SerializeField] private bool isStateEnter;
    [SerializeField] private bool isStateExit;
   
    private bool isUnitTargetDie;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (!unitControl) {
            unitControl = animator.GetComponentInParent<MommyZombieControl>();
        }

        if (isStateEnter) {
            unitControl.isBuildingUpEnergy = true;
        }

        // Resetting the latch on each entry lets every visit cancel the charge once.
        isUnitTargetDie = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (unitControl && !isUnitTargetDie && unitControl.StateMecanimBuildUpEnergyEffect()) {
            isUnitTargetDie = true;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        isUnitTargetDie = false;
    }
}
