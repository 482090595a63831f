/*
 * Die state for a defense unit: entering it runs the owner's OnDead before the base enter.
 */
using UnityEngine;
using System;

[Serializable]
public class FSM_UnitDefenseDieState : FSMState
{
	[NonSerialized]
	public UnitDefenseControl parent;

	public override void OnEnter()
	{
		parent.OnDead();
		base.OnEnter();
	}
}
