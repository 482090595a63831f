/*
 * Moves or idles the zombie. Entry, or OnLocomotion with false, sets Velocity to 1 and draws a
 * move time; true stops it. In the attack zone without a live target, each update alternates
 * random move and wait periods. Otherwise it walks in x toward a point beside the base, first
 * matching a live target's y, and goes idle once within AttackRange of that point.
 */
using UnityEngine;
using System;

[Serializable]
public class DaddyZombieLocomotionState : FSMState
{
    [NonSerialized] public DaddyZombieControl parent;



    private float timeMove;
    private bool isWaitingToMove = false;
    private float timeWaitToMove;
    public bool isIdle = true;


    public override void OnEnter()
    {
        parent.isStart = false;
        parent.dataBinding.Velocity = 0f;
    }

    public override void OnEnter(object userData)
    {
        // userData must be a boxed bool.
        isIdle = (bool)userData;
        if (isIdle)
        {
            parent.isStart = false;
            parent.dataBinding.Velocity = 0f;
        }
        else
        {
            parent.isStart = true;
            parent.dataBinding.Velocity = 1f;
            timeMove = parent.GetTimeMove();
            isWaitingToMove = false;
        }
    }

    public void OnLocomotion(bool _isIdle)
    {
        isIdle = _isIdle;
        if (isIdle)
        {
            parent.isStart = false;
            parent.dataBinding.Velocity = 0f;
        }
        else
        {
            parent.isStart = true;
            parent.dataBinding.Velocity = 1f;
            timeMove = parent.GetTimeMove();
            isWaitingToMove = false;
        }
    }


    public override void OnUpdate()
    {
        if (parent.IsInAttackZone)
        {
            if (!parent.currentUnitTarget || parent.currentUnitTarget.isDie)
            {
                // While waiting it returns before the movement below, so the zombie stands still
                // until the wait ends; then it walks again for a fresh random time.
                if (isWaitingToMove)
                {
                    timeWaitToMove -= Time.deltaTime;
                    if (timeWaitToMove <= 0)
                    {
                        parent.dataBinding.Velocity = 1f;
                        timeMove = parent.GetTimeMove();
                        isWaitingToMove = false;
                    }
                    return;
                }
                else
                {
                    timeMove -= Time.deltaTime;
                    // When the move time runs out it stops and draws a wait time; the return skips
                    // this frame's movement.
                    if (timeMove <= 0)
                    {
                        parent.dataBinding.Velocity = 0f;
                        timeWaitToMove = parent.GetTimeWait();
                        isWaitingToMove = true;
                        return;
                    }
                }
            }
        }
        // Stops within attack range of a point half a unit past the base in its facing direction,
        // and keeps its own y.
        Vector3 posBaseAttack = new Vector3(parent.posBase.x + 0.5f * parent.checkPosXLeftRight, parent.trans.position.y, parent.posBase.z);
        // Keeps moving while farther than AttackRange in x from the base point. A ranged unit also
        // keeps moving while any live target exists, so it chases the target instead of settling
        // at the base.
        if( Math.Abs(parent.trans.position.x - posBaseAttack.x)> parent.AttackRange || (parent.dataCreateUnit.attackType == AttackType.Range && parent.currentUnitTarget && !parent.currentUnitTarget.isDie))
        {
            if(parent.currentUnitTarget && !parent.currentUnitTarget.isDie){
                // Closes the y gap at half speed while it is over rangeAttackY; e.g. SpeedMove 2
                // moves 1 unit per second in y.
                if(Mathf.Abs(parent.trans.position.y - parent.currentUnitTarget.trans.position.y) > parent.rangeAttackY){
                    Vector3 newPos = new Vector3(parent.trans.position.x,parent.currentUnitTarget.trans.position.y,parent.trans.position.z);
                    parent.trans.position = Vector3.MoveTowards(parent.trans.position,newPos,parent.SpeedMove/2f*Time.deltaTime);
                }
                // Once the target is within AttackRange in x, it stops advancing in x for this
                // frame.
                if(Math.Abs(parent.trans.position.x - parent.currentUnitTarget.trans.position.x) <= parent.AttackRange){
                    return;
                }
            }
            parent.trans.position = Vector3.MoveTowards(parent.trans.position, posBaseAttack, parent.SpeedMove * Time.deltaTime);
        }
        else
        {
            // In range of the base with no ranged chase under way, so it switches to idle.
            OnLocomotion(true);
        }
    }

    public override void OnExit()
    {
        parent.isStart = false;
    }
}
