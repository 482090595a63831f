/*
 * Defines the defender's attack, die and stun states, each of which calls back into its
 * DefenderControl parent, assigned by the controller in Awake.
 */
using System;
using UnityEngine;

[Serializable]
public class DefenderAttackState : FSMState
{
    [NonSerialized]
    public DefenderControl parent;

    public override void OnEnter()
    {
        parent.dataBinding.Attack = true;
        // Resetting timeAttack starts the cooldown that CheckAttack counts up against AttackSpeed.
        parent.timeAttack = 0;
        if (parent.isSuicide)
        {
            // A suicide unit is marked dead as the swing starts, which halts its updates until the
            // mid-swing callback sends it to the die state.
            parent.isDie = true;
        }
    }
}

[Serializable]
public class DefenderDieState : FSMState
{
    [NonSerialized]
    public DefenderControl parent;

    public override void OnEnter()
    {
        parent.OnDead();
        base.OnEnter();
    }
}

[Serializable]
public class DefenderLightingState : FSMState
{
    [NonSerialized]
    public DefenderControl parent;

    private float                   timeLightState;
    private bool                    isLightState;

    public override void OnEnter(object userData)
    {
        parent.dataBinding.Lighting = true;

        parent.isStart = true;
        // userData must be a boxed float, the stun length given to OnLightState; any other type
        // throws here.
        timeLightState = (float)userData;
        isLightState = true;
        base.OnEnter(userData);
    }

    public override void OnUpdate()
    {
        timeLightState -= Time.deltaTime;
        // isLightState lets the expiry call CheckActionEnd only once, which moves the unit back to
        // locomotion and so out of this state.
        if (timeLightState <= 0 && isLightState)
        {
            isLightState = false;
            parent.CheckActionEnd();
        }
    }

    public override void OnExit()
    {
        parent.isStart = false;
        // A dead unit gets no EndLighting trigger and skips base.OnExit.
        if (parent.isDie) return;
        parent.dataBinding.EndLighting = true;
        base.OnExit();
    }
}
