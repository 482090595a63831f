/*
 * Moves the Mommy Zombie toward the enemy base and handles its walk-and-pause rhythm. The idle
 * mode, set on entry from boolean state data or by OnLocomotion, drives isStart and the Velocity
 * animation value; starting a walk also draws a fresh random walk time. In the attack zone with no
 * live target, walk periods alternate with random pauses that skip movement. Otherwise the unit
 * closes vertically on a live target at half speed and advances toward a point just past the base,
 * going idle within AttackRange of it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MommyZombieLocomotionState : FSMState {
    [NonSerialized] public MommyZombieControl parent;

    private float timeMove;
    private float timeWaitToMove;
    public bool isIdle = true;

    /// <summary>
    /// Entry without state data stands the unit still.
    /// </summary>
    public override void OnEnter() {
        parent.isStart = false;
        parent.dataBinding.Velocity = 0;
    }

    /// <summary>
    /// userData must be a bool, or the unbox throws.
    /// </summary>
    public override void OnEnter(object userData) {
        isIdle = (bool)userData;
        if (isIdle) {
            parent.isStart = false;
            parent.dataBinding.Velocity = 0;
        }
        else {
            parent.isStart = true;
            parent.dataBinding.Velocity = 1;
            timeMove = parent.GetTimeMove();
            parent.isWaitingToMove = false;
        }
    }

    public void OnLocomotion(bool _isIdle) {
        isIdle = _isIdle;
        if (isIdle) {
            parent.isStart = false;
            parent.dataBinding.Velocity = 0;
        }
        else {
            parent.isStart = true;
            parent.dataBinding.Velocity = 1;
            timeMove = parent.GetTimeMove();
            parent.isWaitingToMove = false;
        }
    }

    public override void OnUpdate() {
        if (parent.IsInAttackZone) {
            if (!parent.currentUnitTarget || parent.currentUnitTarget.isDie) {
                if (parent.isWaitingToMove) {
                    timeWaitToMove -= Time.deltaTime;
                    // Pause over: walking resumes with a new random walk time.
                    if (timeWaitToMove <= 0) {
                        parent.dataBinding.Velocity = 1;
                        timeMove = parent.GetTimeMove();
                        parent.isWaitingToMove = false;
                    }

                    return;
                }
                else {
                    timeMove -= Time.deltaTime;
                    // Walk time used up: the unit stops and draws a pause length; the flag makes
                    // the next frames count down the pause.
                    if (timeMove <= 0) {
                        parent.dataBinding.Velocity = 0;
                        timeWaitToMove = parent.GetTimeWait();
                        parent.isWaitingToMove = true;
                        return;
                    }
                }
            }
        }

        var posBaseDetectAttack =
            new Vector3(parent.posBase.x + (0.5f * parent.checkPosXLeftRight), parent.trans.position.y, parent.posBase.z);

        // Moves while farther than AttackRange from the aim point horizontally, or always for a
        // ranged unit with a live target.
        if (Math.Abs(parent.trans.position.x - posBaseDetectAttack.x) > parent.AttackRange ||
            ((parent.dataCreateUnit.attackType == AttackType.Range) && parent.currentUnitTarget && !parent.currentUnitTarget.isDie)) {
            if (parent.currentUnitTarget && !parent.currentUnitTarget.isDie) {
                if (Mathf.Abs(parent.trans.position.y - parent.currentUnitTarget.trans.position.y) > parent.rangeAttackY) {
                    Vector3 posTarget = new Vector3(parent.trans.position.x, parent.currentUnitTarget.trans.position.y, parent.trans.position.z);

                    // Vertical closing runs at half speed: SpeedMove 2 with a 0.02 s frame moves
                    // 0.02 units.
                    parent.trans.position =
                        Vector3.MoveTowards(parent.trans.position, posTarget, (parent.SpeedMove / 2) * Time.deltaTime);
                }

                // Stops advancing once the target is within AttackRange horizontally.
                if (Math.Abs(parent.trans.position.x - parent.currentUnitTarget.trans.position.x) <= parent.AttackRange) {
                    return;
                }
            }


            parent.trans.position =
                Vector3.MoveTowards(parent.trans.position, posBaseDetectAttack, parent.SpeedMove * Time.deltaTime);
        }
        else {
            // Within range of the base, the unit stands idle.
            OnLocomotion(true);
        }
    }


    public override void OnExit() {
        parent.isStart = false;
    }
}
