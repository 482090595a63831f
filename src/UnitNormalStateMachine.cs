/*
 * Three FSM states for a normal unit, each reaching its owner through parent. The attack state
 * resets the cooldown and rolls for knockback, and the die state notifies the network behaviour.
 * The light state counts down its duration and then hands control back through CheckActionEnd.
 */
using System;
using UnityEngine;

[Serializable]
public class FSM_UnitNormalAttack : FSMState
{
    [NonSerialized]
    public UnitNormalControl parent;

    public override void OnEnter()
    {
        parent.timeAttack = 0;
        // Random.value lies in [0, 1], so a percentKnockBack of 25 gives a 25% chance of the
        // knockback attack.
        if(UnityEngine.Random.value < parent.percentKnockBack / 100f)
        {
            parent.isAttackKnockBack = true;
            parent.dataBinding.AttackIndex = parent.indexAttackKnockBack;
        }
        else
        {
            parent.isAttackKnockBack = false;
            parent.dataBinding.AttackIndex = 1;
        }
    }
}


[Serializable]
public class FSM_UnitNormalDie : FSMState
{
    [NonSerialized]
    public UnitNormalControl parent;

    public override void OnEnter()
    {
        parent.networkBehaviour.OnDead();
        base.OnEnter();
    }
}



[Serializable]
public class FSM_UnitNormalLight : FSMState
{
    [SerializeField]
    public UnitNormalControl parent;
    float timeLightState;
    bool isLightState;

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
        // The flag makes CheckActionEnd run only once when the time runs out, even if the state is
        // not left that frame.
        if (timeLightState <= 0 && isLightState)
        {
            isLightState = false;
            parent.CheckActionEnd();
        }
    }

    public override void OnExit()
    {
        parent.isStart = false;
        if(parent.isDie)
        {
            return;
        }
        parent.dataBinding.EndLighting = true;
        base.OnExit();
    }
}
