/*
 * Drives the Mommy Zombie through locomotion, attack, stun and death FSM states, which Awake wires
 * and Setup configures from a DataCreateEnemy. On each UpdateSystem tick, unless the unit is dead
 * or stunned, DetectUnit rescans enemies every 0.1 s to choose the nearest reachable target and
 * lock on, then CheckAttack attacks once the cooldown allows or lets DetectBase walk toward or
 * strike the base. An attack can charge up first: the animator behaviour can set
 * isBuildingUpEnergy, which freezes rescans, and polls StateMecanimBuildUpEnergyEffect to cancel
 * the charge if the lock is lost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MommyZombieControl : UnitControl {
    [NonSerialized] public MommyZombieDataBinding dataBinding;

    public MommyZombieLocomotionState locomotionState;
    public MommyZombieLightState lightState;
    public MommyZombieAttackState attackState;
    public MommyZombieDieState dieState;

    public UnitControl currentUnitTarget;
    /// <summary>
    /// Enemy being swung at. A scan or retaliation in OnHit sets it; currentUnitTarget is only the
    /// nearest candidate.
    /// </summary>
    public UnitControl currentUnitAttack;

    private float timeCheckDetect;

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
    /// True while a charge-up plays. DetectUnit skips scans meanwhile, so the lock holds until the
    /// hit lands or the charge is cancelled.
    /// </summary>
    public bool isBuildingUpEnergy;

    /// <summary>
    /// Other units' scans read this; a unit already fighting skips their interception test.
    /// </summary>
    public override bool IsAttack => currentUnitAttack != null || isAttackingBase;

    /// <summary>
    /// States are registered and given their back-reference before Setup or any GoToState.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        dataBinding = GetComponent<MommyZombieDataBinding>();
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

        OnLocomotionState(dataCreateEnemy.isForceIdle);
    }

    /// <summary>
    /// Targets are cleared, then the unit walks on if its side won or on a draw, and dies
    /// otherwise.
    /// </summary>
    public override void OnMissionEnding(BattleResult btRs, bool isLeftWin) {
        base.OnMissionEnding(btRs, isLeftWin);
        currentUnitTarget = null;
        currentUnitAttack = null;
        if (isLeftWin == IsLeft ||
            btRs == BattleResult.Draw) {
            GoToState(locomotionState);
        }
        else {
            GoToState(dieState);
        }
    }

    /// <summary>
    /// No-op when dead. In locomotion it switches only on a changed mode, so repeated calls keep
    /// the walk timers running.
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

        // Retaliation: the unit locks onto the attacker only when it has no lock and the attacker
        // is within AttackRange and rangeAttackY.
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
        // Any hit that leaves currentHp at or below zero enters dieState.
        if (currentHp <= 0) {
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
        // Move pauses do not stop detection here; only death or stun does.
        if (isDie || CurrentState == lightState) {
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

        // While charging or striking the base the scan is skipped, so lock and target stay as they
        // are until the swing ends.
        if (isBuildingUpEnergy ||
            isAttackingBase) {
            return;
        }

        // Full rescan when there is no live lock, or on every scan for ranged units; otherwise
        // only the lock is validated.
        if (currentUnitAttack == null ||
            currentUnitAttack.isDie ||
            dataCreateUnit.attackType == AttackType.Range
        ) {
            listUnitInRangeDetect.Clear();
            foreach (var unitControl in listUnitEnemy) {
                // Released on the first listed enemy, before filtering, so any enemy starts the
                // walk.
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
                        // With checkPosXLeftRight 1, self at x 0 and enemy at x 2 give −2, so the
                        // enemy is ahead.
                        var isFaceNextTo = (trans.position.x - unitControl.trans.position.x) * checkPosXLeftRight < 0;
                        if (isFaceNextTo && unitControl.IsInAttackZone) {
                            if (!unitControl.IsAttack) {
                                var posRelative = trans.InverseTransformPoint(unitControl.trans.position);
                                // A non-fighting enemy is skipped when the vertical gap at 0.75 of
                                // own speed takes longer than its horizontal crossing; offset (3,
                                // 1.5) with speeds 1 and 2 gives 2 against 1.5, so it is skipped.
                                if (Mathf.Abs(posRelative.y) / SpeedMove / 0.75f > Mathf.Abs(posRelative.x) / unitControl.SpeedMove) {
                                    continue;
                                }
                            }

                            // Defense units must already be within rangeAttackY.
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
                // Nearest by 2D distance ends up first.
                listUnitInRangeDetect.Sort((unitA, unitB) => {
                    var disA = Vector2.Distance(trans.position, unitA.trans.position);
                    var disB = Vector2.Distance(trans.position, unitB.trans.position);
                    return disA.CompareTo(disB);
                });
                currentUnitTarget = listUnitInRangeDetect[0];

                if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY) {
                    // && binds before ||: a ranged unit already attacking locks onto the nearest
                    // target at any horizontal distance; otherwise the target must be within
                    // AttackRange.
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
                    // A ranged unit striking the base walks again when the nearest target is out
                    // of vertical reach.
                    isAttackingBase = false;
                    OnLocomotionState(false);
                }
                else if (dataCreateUnit.attackType == AttackType.Range &&
                         currentUnitAttack &&
                         !currentUnitAttack.isDie &&
                         currentUnitTarget != currentUnitAttack) {
                    // A ranged unit drops a live lock that is no longer the nearest target.
                    currentUnitAttack = null;
                }
            }
            else {
                currentUnitTarget = null;
            }
        }
        else if (currentUnitAttack != null) {
            // A positive product means the target is behind; the lock also drops outside
            // horizontal or vertical reach or the attack zone.
            if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight >
                0 ||
                Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange ||
                Math.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY ||
                !currentUnitAttack.IsInAttackZone) {
                currentUnitAttack = null;
            }
        }
    }

    /// <summary>
    /// The cooldown builds only between swings and when the unit is not held idle. With a live lock
    /// the unit attacks when ready and stands idle until then.
    /// </summary>
    private void CheckAttack() {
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
        // Aim point sits 0.5 units past the base in this unit's facing direction, at the unit's own
        // height, so only horizontal distance counts.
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

    /// <summary>
    /// A base attack takes priority; otherwise the hit goes to currentUnitAttack.
    /// </summary>
    public override void OnAttack() {
        if (isAttackingBase) {
            AttackBase();
        }
        else {
            AttackUnit(currentUnitAttack);
        }
    }

    /// <summary>
    /// Clears the move pause and stands idle; the next CheckAttack decides whether to walk.
    /// </summary>
    public void CheckActionEnd() {
        isWaitingToMove = false;
        OnLocomotionState(true);
    }
    
    /// <summary>
    /// Polled each frame by the charge-up animator behaviour. When the lock is gone or dead and the
    /// base is not the target, it ends the charge: it clears the flag, fires EndBuildingUpEnergy,
    /// starts walking and returns true. Otherwise it returns false.
    /// </summary>
    public bool StateMecanimBuildUpEnergyEffect() {
        if (!currentUnitAttack || currentUnitAttack.isDie) {
            if (!isAttackingBase) {
                isBuildingUpEnergy = false;
                dataBinding.EndBuildUpEnergy = true;
                OnLocomotionState(false);
                return true;
            }
        }

        return false;
    }

    public override void AttackStateMecanimOnEnter() {
        base.AttackStateMecanimOnEnter();
        // Stops CheckAttack from building cooldown or starting another swing until exit.
        isAttacking = true;
    }

    public override void AttackStateMecanimOnMiddle() {
        OnAttack();
        // The charge ends once the hit lands; a suicide unit then dies.
        isBuildingUpEnergy = false;
        if (isSuicide) {
            //just go to die state
            GoToState(dieState);
        }
    }

    public override void AttackStateMecanimOnExit() {
        base.AttackStateMecanimOnExit();
        isAttacking = false;
        // A stun begun mid-swing, or a death, keeps its state; otherwise the unit goes back to
        // idle.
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
