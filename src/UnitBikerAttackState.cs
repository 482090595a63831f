/*
 * Attack state that triggers the attack animation and restarts the attack cooldown.
 */
using System;

[Serializable]
public class UnitBikerAttackState : FSMState
{
	[NonSerialized]
	public UnitBikerControl parent;

	public override void OnEnter()
	{
		parent.dataBinding.Attack = true;
		parent.timeAttack = 0f;
	}
}
