/*
 * Entering the dead state runs the turret's OnDead before the base entry.
 */
using System;
using UnityEngine;

[Serializable]
public class AeroGunDeadState : FSMState {

	//Component

	[NonSerialized]
	public AeroGunControl parent;

	public override void OnEnter()
	{
		parent.OnDead();
		base.OnEnter();
	}

}
