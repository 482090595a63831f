/*
 * Animator state behaviour that shows the steel doll's shoot effect on entering a state and hides
 * it at the first frame StateMecanimBuildUpEnergyEffect returns true, or on exit, as the two
 * inspector flags select. Both components are found once in the parent hierarchy and cached.
 */
using UnityEngine;

public class StateMecanimSteelDollEffect : StateMachineBehaviour
{
	private SteelDollShootEffect steelDollEffect;

	private UnitSteelDollControl unitControl;

	[SerializeField]
	private bool isStateEnter;

	[SerializeField]
	private bool isStateExit;

	private bool isUnitTargetDie;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!steelDollEffect)
		{
			steelDollEffect = animator.GetComponentInParent<SteelDollShootEffect>();
		}
		if (!unitControl)
		{
			unitControl = animator.GetComponentInParent<UnitSteelDollControl>();
		}
		if (isStateEnter)
		{
			// The unit's energy build-up flag is set together with showing the effect.
			unitControl.isBuildingUpEnergy = true;
			steelDollEffect.ShowEffect();
		}
		isUnitTargetDie = false;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// isUnitTargetDie makes the hide happen at most once per visit to the state; it is cleared
		// on entry and exit.
		if (unitControl && !isUnitTargetDie && unitControl.StateMecanimBuildUpEnergyEffect())
		{
			isUnitTargetDie = true;
			steelDollEffect.HideEffect();
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		isUnitTargetDie = false;
		if (isStateExit)
		{
			steelDollEffect.HideEffect();
		}
	}
}
