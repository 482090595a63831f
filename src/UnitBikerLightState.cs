/*
 * Timed state: entry fires the Lighting trigger, marks the biker started and stores its duration.
 * Each update counts down, and at zero it asks the biker once to choose its next locomotion. Exit
 * fires EndLighting only while the biker is alive.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitBikerLightState : FSMState
{
	[NonSerialized]
	public UnitBikerControl parent;

	private float timeLightState;

	private bool isLightState;

	public override void OnEnter(object userData)
	{
		parent.dataBinding.Lighting = true;
		parent.isStart = true;
		// userData must be a boxed float, as passed by OnLightState.
		timeLightState = (float)userData;
		isLightState = true;
		base.OnEnter(userData);
	}

	public override void OnUpdate()
	{
		timeLightState -= Time.deltaTime;
		if (timeLightState <= 0f && isLightState)
		{
			isLightState = false;
			parent.CheckActionEnd();
		}
	}

	public override void OnExit()
	{
		parent.isStart = false;
		if (!parent.isDie)
		{
			parent.dataBinding.EndLighting = true;
			base.OnExit();
		}
	}
}
