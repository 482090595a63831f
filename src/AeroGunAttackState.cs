/*
 * Entering attack only fires the Attack animator trigger; AeroGunControl's animation callbacks
 * deal the damage.
 */
using System;
using UnityEngine;

[Serializable]
public class AeroGunAttackState : FSMState {

	//Component

	[NonSerialized]
	public AeroGunControl parent;

	public override void OnEnter()
	{
		parent.dataBinding.Attack = true;
	}

}
