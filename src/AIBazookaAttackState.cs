/*
 * Attack state that fires the bazooka's Attack animation trigger on entry.
 */
using System;

[Serializable]
public class AIBazookaAttackState : FSMState
{
	[NonSerialized]
	public AIBazookaControl parent;

	public override void OnEnter()
	{
		parent.dataBinding.Attack = true;
	}
}
