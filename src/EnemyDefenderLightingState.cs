/*
 * Keeps the defender stunned for the seconds given as entry data. Entry fires the Lighting
 * trigger, and the update counts down, asking the owner once to choose its next action. Exit fires
 * EndLighting unless the owner is dead.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyDefenderLightingState : FSMState
{
    [NonSerialized]
    public EnemyDefenderControl parent;
    private float timeLightState; // thời gian bị sét đánh của đội mình
    private bool isLightState; // bạn có đang bị sét đánh? 
    public override void OnEnter(object userData)
    {
        parent.dataBinding.Lighting = true;
        parent.isStart = true;
        // userData must be a boxed float; another type throws InvalidCastException.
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
        if (parent.isDie) return;
        parent.dataBinding.EndLighting = true;
        base.OnExit();
    }
}
