/*
 * Forwards an animator attack state's enter, midpoint and exit to the parent UnitControl. The
 * midpoint call fires once after timeMiddle seconds of state time.
 */
using UnityEngine;

public class StateMecanimUnitAttackState : StateMachineBehaviour
{
	private UnitControl unitControl;

	[SerializeField]
	private float timeMiddle = 0.5f;

	private float timeAfterScale;

	private float timeCount;

	private bool isGetMiddle;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeCount = 0f;
		isGetMiddle = false;
		if (unitControl == null)
		{
			unitControl = animator.GetComponentInParent<UnitControl>();
		}
		unitControl.AttackStateMecanimOnEnter();
		// The delay is counted in seconds of Time.deltaTime, not normalized state time, so
		// changing the clip speed does not move it.
		timeAfterScale = timeMiddle;
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeCount += Time.deltaTime;
		// With timeMiddle 0.5 at 60 fps this fires on about the 30th frame; if the state exits
		// sooner the midpoint call is skipped while the exit call still runs.
		if (timeCount >= timeAfterScale && !isGetMiddle)
		{
			unitControl.AttackStateMecanimOnMiddle();
			isGetMiddle = true;
		}
		base.OnStateUpdate(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		unitControl.AttackStateMecanimOnExit();
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
