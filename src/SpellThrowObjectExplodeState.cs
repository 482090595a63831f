/*
 * On landing, shows the impact object, applies the area effect at the current position, then ends
 * the spell.
 */
using System;
using UnityEngine;

[Serializable]
public class SpellThrowObjectExplodeState : FSMState {

	[NonSerialized]
	public SpellThrowObjectControl parent;

	public override void OnEnter()
	{
		parent.goImpact.SetActive(true);
		parent.MakeDamageAOE(parent.trans.position);
		parent.OnDead();
	}

}
