/*
 * Dead state that runs the unit's death handling, then base entry.
 */
using System;

[Serializable]
public class AIBazookaDeadState : FSMState
{
	[NonSerialized]
	public AIBazookaControl parent;

	public override void OnEnter()
	{
		parent.OnDead();
		base.OnEnter();
	}
}
