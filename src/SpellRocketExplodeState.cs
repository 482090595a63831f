/*
 * Entering fires the rocket's Explode trigger; SpellRocketControl's AttackStateMecanimOnMiddle
 * deals the damage.
 */
using System;
using UnityEngine;

[Serializable]
public class SpellRocketExplodeState : FSMState {

	[NonSerialized]
	public SpellRocketControl parent;

	public override void OnEnter()
	{
		parent.dataBinding.Explode = true;

		base.OnEnter();
	}

}
