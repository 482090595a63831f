/*
 * Forwards enter and exit of the head-up animator state to the UnitBikerControl found on the
 * animator's parents, caching it on the first enter. Exit relies on that cache having been filled
 * by an earlier enter.
 */
using UnityEngine;

public class StateMecanimBikerHeadUp : StateMachineBehaviour
{
	private UnitBikerControl bikerControl;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (bikerControl == null)
		{
			bikerControl = animator.GetComponentInParent<UnitBikerControl>();
		}
		bikerControl.HeadUpStateMecanimOnEnter();
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		bikerControl.HeadUpStateMecanimOnExit();
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
