/*
 * Runs the baby zombie's walk and idle behaviour. Entry with a bool userData, or OnLocomotion
 * while already here, sets idle (animation velocity 0) or walking (velocity 1 with a fresh random
 * move time). OnUpdate runs walk and wait spells in the attack zone while no live target exists,
 * eases toward a live target's y, and walks toward a point just off the base until within attack
 * range, then switches to idle.
 */
using UnityEngine;

[System.Serializable]
public class BabyZombieLocomotionState : FSMState
{
    [System.NonSerialized]
    public EnemyBabyZombieControl parent;

    /// <summary>
    /// Last requested mode; the parent compares it to skip repeat switches.
    /// </summary>
    public bool isIdle = true;
    private float timeMove;
    private float timeWaitToMove;


    /// <summary>
    /// Entry without userData zeroes velocity but leaves isIdle unchanged.
    /// </summary>
    public override void OnEnter()
    {
        parent.isStart = false;
        parent.dataBiding.Velocity = 0;
    }

    public override void OnEnter(object userData)
    {
        isIdle = (bool)userData;
        if (isIdle)
        {
            parent.isStart = false;
            parent.dataBiding.Velocity = 0;
        }
        else
        {
            parent.isStart = true;
            parent.dataBiding.Velocity = 1;
            timeMove = parent.GetTimeMove();
            parent.isWaitingToMove = false;
        }
    }

    public void OnLocomotion(bool _isIdle)
    {
        isIdle = _isIdle;
        if (isIdle)
        {
            parent.isStart = false;
            parent.dataBiding.Velocity = 0;
        }
        else
        {
            parent.isStart = true;
            parent.dataBiding.Velocity = 1;
            timeMove = parent.GetTimeMove();
            parent.isWaitingToMove = false;
        }
    }

    public override void OnUpdate()
    {
        // With no live target in the attack zone, a wait spell counts down and at zero walking
        // resumes with a new move time, while a walk spell that expires starts a wait from
        // GetTimeWait. Each switch returns for that frame, and waiting skips all movement.
        if (parent.IsInAttackZone)
        {
            if (!parent.currentUnitTarget || parent.currentUnitTarget.isDie)
            {
                if (parent.isWaitingToMove)
                {
                    timeWaitToMove -= Time.deltaTime;
                    if (timeWaitToMove <= 0)
                    {
                        parent.dataBiding.Velocity = 1;
                        timeMove = parent.GetTimeMove();
                        parent.isWaitingToMove = false;
                    }
                    return;
                }
                timeMove -= Time.deltaTime;
                if (timeMove <= 0)
                {
                    parent.dataBiding.Velocity = 0;
                    timeWaitToMove = parent.GetTimeWait();
                    parent.isWaitingToMove = true;
                    return;
                }
            }
        }

        Vector3 posBaseAttack = new Vector3(parent.posBase.x + 0.5f * parent.checkPosXLeftRight, parent.trans.position.y, parent.posBase.z);

        // Moves while beyond AttackRange in x from the base point, or, for ranged units, while a
        // live target exists.
        if (System.Math.Abs(parent.trans.position.x - posBaseAttack.x) > parent.AttackRange || (parent.dataCreateUnit.attackType == AttackType.Range && parent.currentUnitTarget && !parent.currentUnitTarget.isDie))
        {
            if (parent.currentUnitTarget && !parent.currentUnitTarget.isDie)
            {
                // The y gap closes at half speed: SpeedMove 2 gives 1 unit per second. Within
                // AttackRange of the target in x, the unit holds its x.
                if (Mathf.Abs(parent.trans.position.y - parent.currentUnitTarget.trans.position.y) > parent.rangeAttackY)
                {
                    Vector3 pos = new Vector3(parent.trans.position.x, parent.currentUnitTarget.trans.position.y, parent.trans.position.z);
                    parent.trans.position = Vector3.MoveTowards(parent.trans.position, pos, (parent.SpeedMove / 2) * Time.deltaTime);
                }
                if (System.Math.Abs(parent.trans.position.x - parent.currentUnitTarget.trans.position.x) <= parent.AttackRange)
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
