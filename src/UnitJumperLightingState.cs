/*
 * Lighting state for the jumper. It takes a duration as user data, sets the animator binding and
 * isStart on entry, and asks the owner to check its action end once the time runs out.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitJumperLightingState : FSMState
{
	[NonSerialized]
    public UnitJumperControl parent;

	private float timeLightState;
	private bool isLightState;
    
    public override void OnEnter(object userData)
    {
      
		parent.dataBinding.Lighting = true;
		parent.isStart = true;

		timeLightState = (float)userData;
		isLightState = true;
		
		base.OnEnter(userData);
    }

	public override void OnUpdate()
	{
		timeLightState -= Time.deltaTime;
		// isLightState makes CheckActionEnd run only once per entry.
		if (timeLightState <= 0 && isLightState)
        {
			isLightState = false;
            parent.CheckActionEnd();
        }
	}

	public override void OnExit()
	{
		parent.isStart = false;
		// A dead jumper skips both the end-lighting flag and the base exit.
		if (parent.isDie) {
			return;
		}
		parent.dataBinding.EndLighting = true;
		base.OnExit();
	}
}
