/*
 * On entry fires the Die trigger, then hands off to the owner's OnDead handling.
 */
using UnityEngine;
using System;

[Serializable]
public class DaddyZombieDeadState : FSMState
{
    [NonSerialized]
    public DaddyZombieControl parent;
    public override void OnEnter()
    {
        base.OnEnter();
        parent.dataBinding.Die = true;
        parent.OnDead();
    }
}
