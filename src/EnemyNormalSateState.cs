/*
 * Three states of an enemy state machine that act on a shared EnemyNormalControl parent, which is
 * not serialized and must be assigned before the states run. The attack state picks its attack,
 * the dead state plays the death animation and calls OnDead, and the light state counts down a
 * duration before calling CheckActionEnd once.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyNormalAttackState : FSMState
{
    [NonSerialized] public EnemyNormalControl parent;
    
    public override void OnEnter() 
    {
        parent.timeAttack = 0;
        // Random.value lies in [0,1], so a percentKnockBack of 30 gives a 0.3 chance of the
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
public class EnemyNormalDeadState : FSMState
{
    [NonSerialized] public EnemyNormalControl parent;
    public override void OnEnter() 
    {
        parent.dataBinding.Die = true;
        parent.OnDead();
        base.OnEnter();
    }
}

[Serializable]
public class EnemyNormalLightState : FSMState
{
    [NonSerialized] public EnemyNormalControl parent;
    float timeLightState;
    bool isLightState;

    public override void OnEnter(object userData) 
    {
        parent.dataBinding.Lighting = true;
        parent.isStart = true;
        // userData must be a boxed float, or this cast throws.
        timeLightState = (float) userData;
        isLightState = true;

        base.OnEnter(userData);
    }

    public override void OnUpdate() 
    {
        timeLightState -= Time.deltaTime;
        // isLightState makes CheckActionEnd run only once per entry.
        if(timeLightState <= 0 && isLightState)
        {
            isLightState = false;
            parent.CheckActionEnd();
        }
    }

    public override void OnExit() 
    {
        parent.isStart = false;

        // After death, exit stops here, so neither EndLighting nor base.OnExit runs.
        if(parent.isDie)
            return;

        parent.dataBinding.EndLighting = true;

        base.OnExit();
    }
}
