/*
 * Holds the zombie stunned for the seconds passed as entry data. Entry fires the Lighting trigger,
 * and the update counts down, asking the owner once to pick its next action. Exit fires
 * EndLighting unless the owner has died.
 */
using UnityEngine;
using System;

[Serializable]
public class DaddyZombieLightingState : FSMState
{
    [NonSerialized]
    public DaddyZombieControl parent;

    private float timeLightState; // thời gian bị sét đánh của đội mình
    private bool isLightState; // bạn có đang bị sét đánh? 
    public override void OnEnter(object userData)
    {
        parent.dataBinding.Lighting = true;
        parent.isStart = true;
        // userData must be a boxed float; any other type throws on this cast.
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
        if(parent.isDie) return;
        parent.dataBinding.EndLighting = true;
        base.OnExit();
    }
}
