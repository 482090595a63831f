/*
 * Plays a timed lighting reaction. Entry fires the lighting trigger and takes the duration from
 * userData as a boxed float; updates count it down and call the parent's CheckActionEnd once, when
 * it first reaches zero.
 */
using UnityEngine;

[System.Serializable]
public class BabyZombieLightingState : FSMState
{
    [System.NonSerialized]
    public EnemyBabyZombieControl parent;

    private float timeLightState;
    private bool isLightState;

    public override void OnEnter(object userData)
    {
        parent.dataBiding.Lighting = true;
        parent.isStart = true;
        timeLightState = (float)userData;
        isLightState = true;
        base.OnEnter(userData);
    }

    public override void OnUpdate()
    {
        timeLightState -= Time.deltaTime;
        if (timeLightState <= 0 && isLightState)
        {
            isLightState = false;
            parent.CheckActionEnd();
        }
    }

    public override void OnExit()
    {
        parent.isStart = false;
        // A dead parent skips the end trigger and the base exit.
        if (parent.isDie)
        {
            return;
        }
        parent.dataBiding.EndLighting = true;
        base.OnExit();
    }
}
