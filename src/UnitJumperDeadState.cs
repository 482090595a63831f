/*
 * Dead state for the jumper: entering it calls the owner's OnDead before the base enter.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitJumperDeadState : FSMState
{
	[NonSerialized]
    public UnitJumperControl parent;
    
    public override void OnEnter()
    {
        parent.OnDead();
		base.OnEnter();
	}
}
