/*
 * Entering death sets the Die trigger, then runs the unit's OnDead before the base enter.
 */
using System;
using UnityEngine;

[Serializable]
public class MommyZombieDieState : FSMState {
    [NonSerialized] public MommyZombieControl parent;
    
    public override void OnEnter() {
        parent.dataBinding.Die = true;
        parent.OnDead();
        base.OnEnter();
    }
}
