/*
 * Animator behaviour that reports the landing state's enter and exit to the UnitJumperControl
 * found among the animator's parents, which it looks up once and caches. It also counts time and
 * sets isGetMiddle after timeMiddle seconds; neither hook is told of that flag.
 */
using UnityEngine;

public class StateMecanimJumperLanding : StateMachineBehaviour {

	private UnitJumperControl jumperControl;
	[SerializeField]
	private float timeMiddle = 0.5f;
	private float timeCount;
	private bool isGetMiddle;

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeCount = 0;
		isGetMiddle = false;

		if (jumperControl == null) {
			jumperControl = animator.GetComponentInParent<UnitJumperControl>();
		}
		jumperControl.LandingStateMecanimOnEnter();
		base.OnStateEnter (animator, stateInfo, layerIndex);
	}

	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timeCount += Time.deltaTime;
		// The flag latches once per entry, since OnStateEnter clears both it and the timer.
		if (timeCount >= timeMiddle && !isGetMiddle) {
			isGetMiddle = true;
		}
		base.OnStateUpdate (animator, stateInfo, layerIndex);
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		jumperControl.LandingStateMecanimOnExit ();
		base.OnStateExit (animator, stateInfo, layerIndex);
	}
}
