/*
 * Counts time spent in an animator state and sets isGetMiddle once timeMiddle seconds have passed,
 * resolving UnitNormalControl from the parents on first entry. Nothing else in the class reads the
 * flag or the cached control.
 */
using UnityEngine;

public class StateMecanimUnitLightState : StateMachineBehaviour
{
	private UnitNormalControl unitControl;

	public float timeMiddle = 0.5f;

	private float timeCount;

	private bool isGetMiddle;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The counter and flag are reset on each entry, so every visit to the state measures its
		// own time.
		timeCount = 0f;
		isGetMiddle = false;
		if (unitControl == null)
		{
			unitControl = animator.GetComponentInParent<UnitNormalControl>();
		}
		base.OnStateEnter(animator, stateInfo, layerIndex);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeCount += Time.deltaTime;
		if (timeCount >= timeMiddle && !isGetMiddle)
		{
			isGetMiddle = true;
		}
		base.OnStateUpdate(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit(animator, stateInfo, layerIndex);
	}
}
