/*
 * Moves an enemy toward a point half a unit from its target base, stopping in range of it. Inside
 * the attack zone, with no live target, the walk is cut into phases: TimeMove sets how long it
 * walks and TimeWait how long it stands. A live target instead pulls the unit to the target's
 * height and stops it within attack range of it. The waiting flag lives on the parent, so it
 * outlasts a change of state.
 */
using UnityEngine;

/// <summary>
/// An enemy's walk toward the player's base, in bursts of walking and waiting, as the baby
/// zombie's locomotion does; each enemy's state gives its animation speed, target, height range
/// and walk and wait times.
/// </summary>
[System.Serializable]
public abstract class EnemyLocomotionState<T> : FSMState where T : UnitControl
{
    [System.NonSerialized]
    public T parent;

    protected abstract float Velocity { set; }

    protected abstract UnitControl Target { get; }

    protected abstract float RangeAttackY { get; }

    protected abstract bool IsWaitingToMove { get; set; }

    protected abstract float TimeMove();

    protected abstract float TimeWait();

    public bool isIdle = true;
    private float timeMove;
    private float timeWaitToMove;


    /// <summary>
    /// Entering without data leaves the unit idle; entering with a bool picks idle or walking.
    /// </summary>
    public override void OnEnter()
    {
        parent.isStart = false;
        Velocity = 0;
    }

    public override void OnEnter(object userData)
    {
        // userData must be a boxed bool, true for idle; any other value makes the cast throw.
        OnLocomotion((bool)userData);
    }

    public void OnLocomotion(bool _isIdle)
    {
        isIdle = _isIdle;
        if (isIdle)
        {
            parent.isStart = false;
            Velocity = 0;
        }
        else
        {
            parent.isStart = true;
            Velocity = 1;
            // Each walk starts with a fresh walk time and clears the waiting flag.
            timeMove = TimeMove();
            IsWaitingToMove = false;
        }
    }

    public override void OnUpdate()
    {
        // Outside the attack zone, or with a live target, the walk-and-wait cycle is skipped and
        // the unit keeps moving.
        if (parent.IsInAttackZone)
        {
            if (!Target || Target.isDie)
            {
                if (IsWaitingToMove)
                {
                    timeWaitToMove -= Time.deltaTime;
                    if (timeWaitToMove <= 0)
                    {
                        Velocity = 1;
                        timeMove = TimeMove();
                        IsWaitingToMove = false;
                    }
                    // A waiting unit does not move this frame, even on the frame its wait ends.
                    return;
                }
                timeMove -= Time.deltaTime;
                if (timeMove <= 0)
                {
                    Velocity = 0;
                    timeWaitToMove = TimeWait();
                    IsWaitingToMove = true;
                    return;
                }
            }
        }

        // With posBase.x = 10 and checkPosXLeftRight = -1, the attack point's x is 10 + 0.5 × -1 =
        // 9.5.
        Vector3 posBaseAttack = new Vector3(parent.posBase.x + 0.5f * parent.checkPosXLeftRight, parent.trans.position.y, parent.posBase.z);

        // The unit keeps moving while farther than AttackRange from that point on x, or while it
        // attacks at range and has a live target; otherwise it stops.
        if (System.Math.Abs(parent.trans.position.x - posBaseAttack.x) > parent.AttackRange || (parent.dataCreateUnit.attackType == AttackType.Range && Target && !Target.isDie))
        {
            if (Target && !Target.isDie)
            {
                // A target out of the height range is approached vertically at half the move
                // speed.
                if (Mathf.Abs(parent.trans.position.y - Target.trans.position.y) > RangeAttackY)
                {
                    Vector3 pos = new Vector3(parent.trans.position.x, Target.trans.position.y, parent.trans.position.z);
                    parent.trans.position = Vector3.MoveTowards(parent.trans.position, pos, (parent.SpeedMove / 2) * Time.deltaTime);
                }
                // Within attack range of the target on x, the unit stops walking toward the base
                // this frame.
                if (System.Math.Abs(parent.trans.position.x - Target.trans.position.x) <= parent.AttackRange)
                {
                    return;
                }
            }
            // Walks only on x, since posBaseAttack keeps this unit's y.
            parent.trans.position = Vector3.MoveTowards(parent.trans.position, posBaseAttack, parent.SpeedMove * Time.deltaTime);
        }
        else
        {
            OnLocomotion(true);
        }
    }

    public override void OnExit()
    {
        parent.isStart = false;
    }
}
