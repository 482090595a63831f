/*
 * Animator behaviour that forwards the attack state's enter, timed middle and exit events to the
 * UnitJumperControl found among the animator's parents, which it looks up on first entry and
 * caches. The middle hook fires each time timeMiddle seconds build up, and keeps repeating while
 * the state lasts.
 */
using UnityEngine;

public class StateMecanimJumperAttack : StateMachineBehaviour {

	private UnitJumperControl jumpeControl;
	[SerializeField]
	private float timeMiddle = 0.5f;
	private float timeAfterScale;
	private float timeCount;

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeCount = 0;
		if (jumpeControl == null) {
			jumpeControl = animator.GetComponentInParent<UnitJumperControl>();
		}
		jumpeControl.AttackStateMecanimOnEnter();
		timeAfterScale = timeMiddle;
		base.OnStateEnter (animator, stateInfo, layerIndex);
	}

	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeCount += Time.deltaTime;
		// The count resets after each call, so with timeMiddle 0.5 a 1.2 second state calls the
		// middle hook at about 0.5 and 1.0 seconds.
		if (timeCount >= timeAfterScale) {
			timeCount = 0;
			jumpeControl.AttackStateMecanimOnMiddle ();
		}
		base.OnStateUpdate (animator, stateInfo, layerIndex);
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		jumpeControl.AttackStateMecanimOnExit ();
		base.OnStateExit (animator, stateInfo, layerIndex);
	}
}
