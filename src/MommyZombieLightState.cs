/*
 * Stun state: entry sets the Lighting trigger, sets isStart and reads the stun duration from state
 * data, which must be a boxed float. OnUpdate counts the duration down and calls CheckActionEnd
 * once, moving the unit to idle locomotion. Exit clears isStart and sets EndLighting unless the
 * unit is dead.
 */
using System;
using UnityEngine;

[Serializable]
public class MommyZombieLightState : FSMState {
    [SerializeField] public MommyZombieControl parent;
        
    private float timeLightState;
    private bool isLightState;

    public override void OnEnter(object userData) {
        parent.dataBinding.Lighting = true;
        parent.isStart = true;
        timeLightState = (float) userData;
        isLightState = true;
        base.OnEnter(userData);
    }

    public override void OnUpdate() {
        timeLightState -= Time.deltaTime;
        if (timeLightState <= 0 && isLightState) {
            isLightState = false;
            parent.CheckActionEnd();
        }
    }

    public override void OnExit() {
        parent.isStart = false;
        if (parent.isDie) {
            return;
        }
        
        parent.dataBinding.EndLighting = true;
        base.OnExit();
    }
}
