/*
 * Plays the particles on entry and, 0.1 s later, deals the area damage once and ends the spell.
 */
using System;
using UnityEngine;

[Serializable]
public class SpellThunderInitState : FSMState {

	//Component

	[NonSerialized]
	public SpellThunderControl parent;

	//Values

	float timer;
	bool isExplode;

	public override void OnEnter()
	{
		base.OnEnter();

		timer = 0;
		isExplode = false;

		parent.isStart = true;
		parent.particleSys.Play();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		timer += Time.deltaTime;

		// isExplode keeps the strike to one per entry if OnUpdate keeps running.
		if(timer >= 0.1f && !isExplode)
		{
			isExplode = true;
			parent.MakeDamageAOE(parent.trans.position);
			parent.OnDead();

			parent.isStart = false;
		}
    }

}
