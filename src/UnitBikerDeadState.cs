/*
 * Dead state that runs the biker's death handling, then base entry.
 */
using System;

[Serializable]
public class UnitBikerDeadState : FSMState
{
	[NonSerialized]
	public UnitBikerControl parent;

	public override void OnEnter()
	{
		parent.OnDead();
		base.OnEnter();
	}
}
