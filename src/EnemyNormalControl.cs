/*
 * Runs a regular enemy through locomotion, attack, stun and death FSM states, which Awake wires
 * and Setup configures from a DataCreateEnemy. On each UpdateSystem tick, unless the unit is dead,
 * paused between walks or stunned, DetectUnit rescans enemies at most every 0.1 s to pick the
 * nearest reachable target and decide whether to lock onto it. CheckAttack then starts an attack
 * once the cooldown has built up, or hands off to DetectBase to walk toward or strike the base.
 * Animator callbacks bracket each swing: entry sets isAttacking, the middle deals the hit, and
 * exit returns to idle locomotion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemyNormalControl : UnitControl {
    [NonSerialized] public EnemyNormalDataBinding dataBinding;

    public EnemyNormalLocomotionState locomotionState;
    public EnemyNormalAttackState attackState;
    public EnemyNormalLightState lightState;
    public EnemyNormalDeadState dieState;

    /// <summary>
    /// Nearest enemy found by the last scan. It may be out of attack range; DetectBase reads it to
    /// hold a ranged unit back from the base.
    /// </summary>
    public UnitControl currentUnitTarget;
    /// <summary>
    /// Enemy this unit is locked onto and swings at. A scan or retaliation in OnHit sets it, and it
    /// is dropped when it leaves reach.
    /// </summary>
    public UnitControl currentUnitAttack;

    /// <summary>
    /// Countdown that limits DetectUnit scans to one per 0.1 s.
    /// </summary>
    private float timeCheckDetect;

    /// <summary>
    /// Vertical tolerances that Setup copies from the spawn data: rangeAttackY for striking,
    /// rangeDetectY for noticing.
    /// </summary>
    public float rangeAttackY;
    public float rangeDetectY;

    private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();

    private float minTimeMove;
    private float maxTimeMove;

    private float minTimeWait;
    private float maxTimeWait;

    [NonSerialized]
    public bool isWaitingToMove;

    /// <summary>
    /// Other units read this in their own scans; a unit that is already fighting skips their
    /// interception test.
    /// </summary>
    public override bool IsAttack => currentUnitAttack != null || isAttackingBase;

    /// <summary>
    /// Each state is registered and given its back-reference here, before Setup or any GoToState
    /// can enter it.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        dataBinding = GetComponent<EnemyNormalDataBinding>();
        dataBinding.Setup(animator);
        AddState(locomotionState);
        locomotionState.parent = this;

        AddState(lightState);
        lightState.parent = this;

        AddState(attackState);
        attackState.parent = this;

        AddState(dieState);
        dieState.parent = this;
    }

    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn) {
        base.Setup(_dataCreateUnit, posSpawn);
        // The cast throws if the spawn data is not a DataCreateEnemy.
        var dataCreateEnemy = (DataCreateEnemy)_dataCreateUnit;
        minTimeMove = dataCreateEnemy.minTimeMove;
        maxTimeMove = dataCreateEnemy.maxTimeMove;
        minTimeWait = dataCreateEnemy.minTimeWait;
        maxTimeWait = dataCreateEnemy.maxTimeWait;
        rangeAttackY = dataCreateEnemy.rangeAttackY;
        rangeDetectY = dataCreateEnemy.rangeDetectY;
        trans.position = posSpawn;

        // isForceIdle true spawns the unit standing; false starts it walking.
        OnLocomotionState(dataCreateEnemy.isForceIdle);
    }

    public override void OnMissionEnding(BattleResult btRs, bool isLeftWin) {
        base.OnMissionEnding(btRs, isLeftWin);
        currentUnitTarget = null;
        currentUnitAttack = null;
        // The unit walks on if its side won or the battle was a draw, and dies otherwise; for
        // example, IsLeft false with isLeftWin true sends it to dieState.
        if (isLeftWin == IsLeft ||
            btRs == BattleResult.Draw) {
            GoToState(locomotionState);
        }
        else {
            GoToState(dieState);
        }
    }

    /// <summary>
    /// From another state, isIdle is passed as state data. Inside locomotion it switches only if
    /// the mode differs, so per-frame calls with the same value leave the walk timers untouched.
    /// </summary>
    public override void OnLocomotionState(bool isIdle) {
        if (isDie) {
            return;
        }

        if (CurrentState != locomotionState) {
            GoToState(locomotionState, isIdle);
        }
        else if (locomotionState.isIdle != isIdle) {
            locomotionState.OnLocomotion(isIdle);
        }
    }

    public float GetTimeMove() {
        return Random.Range(minTimeMove, maxTimeMove);
    }

    public float GetTimeWait() {
        return Random.Range(minTimeWait, maxTimeWait);
    }

    public override void OnHit(int damageTaken, UnitControl unitAttack = null) {
        base.OnHit(damageTaken, unitAttack);
        if (isDie) {
            return;
        }

        // Retaliation: the unit locks onto the attacker only if it has no lock yet and the
        // attacker is reachable within AttackRange horizontally and rangeAttackY vertically.
        if (unitAttack != null &&
            currentUnitAttack == null &&
            ListZoneCanAttack.Contains(unitAttack.ZoneActiveType)) {
            if (Math.Abs(trans.position.x - unitAttack.trans.position.x) <= AttackRange) {
                if (Math.Abs(trans.position.y - unitAttack.trans.position.y) <= rangeAttackY) {
                    currentUnitAttack = unitAttack;
                }
            }
        }

        currentHp -= damageTaken;
        // The float cast avoids integer division: 30 of 100 HP gives 0.3.
        hpControl.UpdateHp((float)currentHp / HP);
        // The dieState check keeps a second lethal hit from re-entering death.
        if (currentHp <= 0 &&
            CurrentState != dieState) {
            GoToState(dieState);
        }
    }

    public override void OnLightState(float timeLight) {
        if (isDie) {
            return;
        }

        GoToState(lightState, timeLight);
    }

    public override void UpdateSystem() {
        base.UpdateSystem();
        // During a move pause or a stun neither detection nor attack runs, so the unit does not
        // react until it starts walking again.
        if (isDie ||
            isWaitingToMove || CurrentState == lightState) {
            return;
        }

        DetectUnit();
        CheckAttack();
    }

    private void DetectUnit() {
        if (!IsInAttackZone) {
            return;
        }

        timeCheckDetect -= Time.deltaTime;
        if (timeCheckDetect >= 0) {
            return;
        }

        timeCheckDetect = 0.1f;

        // A full rescan runs when there is no live lock, and on every scan for ranged units so
        // they can switch targets. A melee unit with a live lock only re-checks that lock in the
        // else branch.
        if (currentUnitAttack == null ||
            currentUnitAttack.isDie ||
            dataCreateUnit.attackType == AttackType.Range
        ) {
            listUnitInRangeDetect.Clear();
            foreach (var unitControl in listUnitEnemy) {
                // forceIdle is released on the first enemy in the list, before any filtering, so
                // the unit starts walking as soon as any enemy exists.
                if (forceIdle) {
                    forceIdle = false;
                    OnLocomotionState(false);
                }

                if (!ListZoneCanAttack.Contains(unitControl.ZoneActiveType) ||
                    unitControl.isVisbile ||
                    unitControl.isDie) {
                    continue;
                }

                var disX = Mathf.Abs(trans.position.x - unitControl.trans.position.x);
                if (disX <= dataCreateUnit.rangeDetect) {
                    var disY = Mathf.Abs(trans.position.y - unitControl.trans.position.y);
                    if (disY <= rangeDetectY) {
                        // True when the enemy lies on the side checkPosXLeftRight points to: with
                        // checkPosXLeftRight 1, self at x 0 and enemy at x 2 give (0 − 2) × 1 =
                        // −2, which is below zero.
                        var isFaceNextTo = (trans.position.x - unitControl.trans.position.x) * checkPosXLeftRight < 0;
                        if (isFaceNextTo && unitControl.IsInAttackZone) {
                            if (!unitControl.IsAttack) {
                                var posRelative = trans.InverseTransformPoint(unitControl.trans.position);
                                // An enemy that is not fighting is skipped if closing the vertical
                                // gap at 0.75 of own speed takes longer than the enemy needs to
                                // cross the horizontal gap. Example: local offset (3, 1.5), own
                                // speed 1 and enemy speed 2 give 1.5 / 1 / 0.75 = 2 against 3 / 2
                                // = 1.5, so it is skipped.
                                if (Mathf.Abs(posRelative.y) / SpeedMove / 0.75f > Mathf.Abs(posRelative.x) / unitControl.SpeedMove) {
                                    continue;
                                }
                            }

                            // Defense units must already sit within the narrower rangeAttackY.
                            if (unitControl.dataCreateUnit.unitType == UnitType.Defense) {
                                if (Mathf.Abs(unitControl.trans.position.y - trans.position.y) > rangeAttackY) {
                                    continue;
                                }
                            }

                            listUnitInRangeDetect.Add(unitControl);
                        }
                    }
                }
            }

            if (listUnitInRangeDetect.Count > 0) {
                // Sorted by straight 2D distance, so index 0 is the nearest candidate.
                listUnitInRangeDetect.Sort((unitA, unitB) => {
                    var disA = Vector2.Distance(trans.position, unitA.trans.position);
                    var disB = Vector2.Distance(trans.position, unitB.trans.position);
                    return disA.CompareTo(disB);
                });
                currentUnitTarget = listUnitInRangeDetect[0];

                if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY) {
                    // && binds tighter than ||. A ranged unit already attacking a unit or the base
                    // locks onto the nearest target even beyond AttackRange; otherwise the target
                    // must be within AttackRange horizontally.
                    if (
                        (currentUnitAttack != null ||
                         isAttackingBase) &&
                        dataCreateUnit.attackType == AttackType.Range ||
                        Math.Abs(currentUnitTarget.trans.position.x - trans.position.x) <= AttackRange) {
                        currentUnitAttack = currentUnitTarget;
                        OnDetectUnitAttack(currentUnitAttack);
                        isAttackingBase = false;
                    }
                }
                else if (dataCreateUnit.attackType == AttackType.Range &&
                         isAttackingBase) {
                    // A ranged unit striking the base stops when its nearest target is out of
                    // vertical reach, and walks again.
                    isAttackingBase = false;
                    OnLocomotionState(false);
                }
                else if (dataCreateUnit.attackType == AttackType.Range &&
                         currentUnitAttack &&
                         !currentUnitAttack.isDie &&
                         currentUnitTarget != currentUnitAttack) {
                    // Unity's object conversion treats a destroyed unit as false. A ranged unit
                    // drops a live lock that is no longer the nearest target.
                    currentUnitAttack = null;
                }
            }
            else {
                // No candidates clears only the steering target; an existing lock stays.
                currentUnitTarget = null;
            }
        }
        else if (currentUnitAttack != null) {
            // A positive product means the locked unit is now behind. The lock is also dropped
            // when the unit leaves horizontal or vertical reach or the attack zone.
            if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight >
                0 ||
                Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange ||
                Math.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY ||
                !currentUnitAttack.IsInAttackZone) {
                currentUnitAttack = null;
            }
        }
    }

    private void CheckAttack() {
        // While a swing plays or the unit is held idle, the cooldown does not build. With a live
        // lock, the unit attacks once it is in locomotion and timeAttack reaches AttackSpeed;
        // until then it stands idle.
        if (isAttacking ||
            forceIdle) {
            return;
        }

        timeAttack += Time.deltaTime;
        if (currentUnitAttack != null &&
            !currentUnitAttack.isDie) {
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed) {
                GoToState(attackState);
                isAttackingBase = false;
            }
            else {
                OnLocomotionState(true);
            }
        }
        else {
            DetectBase();
        }
    }

    private void DetectBase() {
        // Aim point 0.5 units past the base in the facing direction, at the unit's own height. For
        // example, base x 10 with checkPosXLeftRight −1 gives x 9.5.
        var posBaseDetectAttack = new Vector3(posBase.x + (0.5f * checkPosXLeftRight), trans.position.y, posBase.z);
        var dis = Vector2.Distance(trans.position, posBaseDetectAttack);
        if (dis <= AttackRange) {
            // A ranged unit with a live target keeps walking instead of striking the base.
            if (currentUnitTarget != null && !currentUnitTarget.isDie && dataCreateUnit.attackType == AttackType.Range) {
                OnLocomotionState(false);
                return;
            }

            if (CurrentState == locomotionState && timeAttack >= AttackSpeed) {
                isAttackingBase = true;
                GoToState(attackState);
            }
        }
        else {
            OnLocomotionState(false);
        }
    }

    public override void OnAttack() {
        if (isAttackingBase) {
            AttackBase();
        }
        else if (dataCreateUnit.attackType == AttackType.Range) {
            // A ranged unit with no live lock hits the base; a melee unit always hits
            // currentUnitAttack.
            if (!currentUnitAttack) {
                AttackBase();
            }
            else {
                AttackUnit(currentUnitAttack);
            }
        }
        else {
            AttackUnit(currentUnitAttack);
        }
    }

    public void CheckActionEnd() {
        isWaitingToMove = false;
        OnLocomotionState(true);
    }

    public override void AttackStateMecanimOnEnter() {
        base.AttackStateMecanimOnEnter();
        // Blocks CheckAttack from building cooldown or starting another swing until the exit
        // callback.
        isAttacking = true;
    }

    public override void AttackStateMecanimOnMiddle() {
        // Damage lands mid-clip; a suicide unit then dies, and the state check avoids re-entering
        // death.
        OnAttack();
        if (isSuicide &&
            CurrentState != dieState) {
            //just go to die state
            GoToState(dieState);
        }
    }

    public override void AttackStateMecanimOnExit() {
        base.AttackStateMecanimOnExit();
        isAttacking = false;
        // A stun that began during the swing, or a death, keeps its state; otherwise the unit
        // returns to idle locomotion.
        if (CurrentState == lightState) {
            return;
        }

        if (isDie) {
            return;
        }

        CheckActionEnd();
    }

    public override void LightingStateMecanimOnEnter() {
    }

    public override void LightingStateMecanimOnExit() {
    }
}
