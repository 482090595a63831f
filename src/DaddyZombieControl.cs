/*
 * Controls the daddy zombie enemy through its locomotion, lighting, attack and death states,
 * registered in Awake. Each UpdateSystem tick, unless dead or lit, DetectUnit chooses targets at
 * most every 0.1 seconds and CheckAttack decides between striking a unit, striking the base or
 * walking. The attack animation calls the Mecanim hooks: the middle one deals the hit through
 * OnAttack, the exit one returns to idle locomotion. currentUnitTarget is the unit to approach and
 * currentUnitAttack the unit to strike; isAttackingBase tells OnAttack which to hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class DaddyZombieControl : UnitControl
{
    [System.NonSerialized]
    public DaddyZombieDataBinding dataBinding;

    public DaddyZombieLocomotionState locomotionState;
    public DaddyZombieAttackState attackState;
    public DaddyZombieLightingState lightState;
    public DaddyZombieDeadState dieState;

    /// <summary>
    /// Unit chosen by the last scan, the nearest ranged one before the nearest of any kind, or null
    /// when none qualified.
    /// </summary>
    public UnitControl currentUnitTarget;
    /// <summary>
    /// Unit struck when the base is not the target; set by a scan or by being hit, dropped once
    /// dead or fallen behind.
    /// </summary>
    public UnitControl currentUnitAttack;
    private float timeCheckDetect;

    ///<summary>
    ///Khoảng cách theo trục y có thể tấn công đc, cần set y unit khác để quái có thể đi theo trục y khác
    ///</summary>
    public float rangeAttackY;
    public float rangeDetectY;

    private float minTimeMove;
    private float maxTimeMove;
    private float minTimeWait;
    private float maxTimeWait;

    [System.NonSerialized]
    public bool isWaitingToMove;

    /// <summary>
    /// While set, Damage returns twice the base value, e.g. 10 becomes 20.
    /// </summary>
    public bool isSpecialAttack;

    private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();

    public override int Damage
    {
        get
        {
            return isSpecialAttack ? base.Damage * 2 : base.Damage;
        }
    }

    /// <summary>
    /// Other units' scans read this to skip their intercept test on a unit that is busy attacking.
    /// </summary>
    public override bool IsAttack
    {
        get
        {
            return currentUnitAttack != null || isAttackingBase;
        }
    }

    /// <summary>
    /// Registers the four states and gives each this control as parent; here this happens in Awake,
    /// whereas the baby zombie does it in Setup.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        dataBinding = GetComponent<DaddyZombieDataBinding>();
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

    /// <summary>
    /// The data must be a DataCreateEnemy or the cast throws; after copying timings and y ranges,
    /// it places the unit and starts locomotion, idle if the data forces it.
    /// </summary>
    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
    {
        base.Setup(_dataCreateUnit, posSpawn);
        DataCreateEnemy dataCreateEnemy = (DataCreateEnemy)_dataCreateUnit;

        minTimeMove = dataCreateEnemy.minTimeMove;
        maxTimeMove = dataCreateEnemy.maxTimeMove;
        minTimeWait = dataCreateEnemy.minTimeWait;
        maxTimeWait = dataCreateEnemy.maxTimeWait;
        rangeAttackY = dataCreateEnemy.rangeAttackY;
        rangeDetectY = dataCreateEnemy.rangeDetectY;

        trans.position = posSpawn;
        OnLocomotionState(dataCreateEnemy.isForceIdle);
    }

    public override void OnMissionEnding(BattleResult btRs, bool isLeftWin)
    {
        base.OnMissionEnding(btRs, isLeftWin);
        currentUnitTarget = null;
        currentUnitAttack = null;
        // The winning side and both sides on a draw return to locomotion; the loser dies.
        if (isLeftWin == IsLeft || btRs == BattleResult.Draw)
        {
            GoToState(locomotionState);
        }
        else
        {
            GoToState(dieState);
        }
    }

    /// <summary>
    /// Dead units are ignored; asking for the current mode while already in locomotion does
    /// nothing.
    /// </summary>
    public override void OnLocomotionState(bool isIdle)
    {
        if (isDie)
        {
            return;
        }
        if (CurrentState != locomotionState)
        {
            GoToState(locomotionState, isIdle);
        }
        else if (locomotionState.isIdle != isIdle)
        {
            locomotionState.OnLocomotion(isIdle);
        }
    }

    public float GetTimeMove()
    {
        return UnityEngine.Random.Range(minTimeMove, maxTimeMove);
    }

    public float GetTimeWait()
    {
        return UnityEngine.Random.Range(minTimeWait, maxTimeWait);
    }

    /// <summary>
    /// The base handling runs first; a living unit with no attack unit then adopts an attacker
    /// standing in an attackable zone and within AttackRange in x and rangeAttackY in y.
    /// </summary>
    public override void OnHit(int damageTaken, UnitControl unitAttack = null)
    {
        base.OnHit(damageTaken, unitAttack);
        if (isDie)
        {
            return;
        }
        //Set unit tấn công là unit đánh trong phạm vi cho phép
        if (unitAttack != null && currentUnitAttack == null)
        {
            if (ListZoneCanAttack.Contains(unitAttack.ZoneActiveType))
            {
                if (Math.Abs(trans.position.x - unitAttack.trans.position.x) <= AttackRange)
                {
                    if (Math.Abs(trans.position.y - unitAttack.trans.position.y) <= rangeAttackY)
                    {
                        currentUnitAttack = unitAttack;
                    }
                }
            }
        }

        // Health falls by the full damage and the bar shows what is left, e.g. 30 of 100 gives
        // 0.3; zero or less means death.
        currentHp -= damageTaken;
        hpControl.UpdateHp((float)currentHp / HP);
        if (currentHp <= 0)
        {
            GoToState(dieState);
        }
    }

    public override void OnLightState(float timeLight)
    {
        if (isDie)
        {
            return;
        }
        GoToState(lightState, timeLight);
    }

    public override void UpdateSystem()
    {
        base.UpdateSystem();
        // Targeting and attacks pause while dead or lit; the base update still runs.
        if (isDie || CurrentState == lightState)
        {
            return;
        }
        DetectUnit();
        CheckAttack();
    }

    private void DetectUnit()
    {
        if (!IsInAttackZone)
        {
            return;
        }
        // Scans run inside the attack zone only, at most once per 0.1 seconds.
        timeCheckDetect -= Time.deltaTime;
        if (timeCheckDetect >= 0)
        {
            return;
        }
        timeCheckDetect = 0.1f;
        // An attack target is dropped once it is dead or more than half a unit behind this unit in
        // its facing direction; otherwise it is kept without rescanning.
        if (currentUnitAttack)
        {
            if (currentUnitAttack.isDie || (trans.position.x - currentUnitAttack.trans.position.x + 0.5f) * checkPosXLeftRight > 0)
            {
                currentUnitAttack = null;
            }
        }
        else if (currentUnitAttack == null || currentUnitAttack.isDie)
        {
            // Without an attack unit, candidates are rebuilt: alive, not isVisbile, in an
            // attackable zone, within rangeDetect in x and rangeDetectY in y, and ahead while in
            // their own attack zone.
            listUnitInRangeDetect.Clear();
            foreach (UnitControl unit in listUnitEnemy)
            {
                if (!ListZoneCanAttack.Contains(unit.ZoneActiveType) || unit.isVisbile || unit.isDie)
                {
                    continue;
                }
                float deltaX = Mathf.Abs(trans.position.x - unit.trans.position.x);
                if (deltaX <= dataCreateUnit.rangeDetect)
                {
                    if (Mathf.Abs(trans.position.y - unit.trans.position.y) <= rangeDetectY)
                    {
                        // Ahead means a negative product: at x 2 with checkPosXLeftRight 1, a unit
                        // at x 5 gives -3.
                        if ((trans.position.x - unit.trans.position.x) * checkPosXLeftRight < 0 && unit.IsInAttackZone)
                        {
                            if (!unit.IsAttack)
                            {
                                // A unit not attacking is skipped when closing the local y gap at
                                // three quarters of this unit's speed takes longer than the unit
                                // needs to cross the x gap: y 3 at speed 2 takes 2, x 4 at speed 4
                                // takes 1, so it is skipped.
                                Vector2 posRelative = trans.InverseTransformPoint(unit.trans.position);
                                if (Mathf.Abs(posRelative.y) / SpeedMove / 0.75f > Mathf.Abs(posRelative.x) / unit.SpeedMove)
                                {
                                    continue;
                                }
                            }
                            if (unit.dataCreateUnit.unitType == UnitType.Defense)
                            {
                                if (Mathf.Abs(unit.trans.position.y - trans.position.y) > rangeAttackY)
                                {
                                    continue;
                                }
                            }
                            listUnitInRangeDetect.Add(unit);
                        }
                    }
                }
            }
            if (listUnitInRangeDetect.Count > 0)
            {
                // Sorted nearest first; the nearest ranged unit then wins over closer melee ones.
                listUnitInRangeDetect.Sort((UnitControl unitA, UnitControl unitB) =>
                {
                    return Vector2.Distance(trans.position, unitA.trans.position).CompareTo(Vector2.Distance(trans.position, unitB.trans.position));
                });
                currentUnitTarget = listUnitInRangeDetect[0];
                foreach (UnitControl o in listUnitInRangeDetect)
                {
                    if (o.dataCreateUnit.attackType == global::AttackType.Range)
                    {
                        currentUnitTarget = o;
                        break;
                    }
                }
                // Within reach on both axes, the target becomes the attack unit without a state
                // change and is reported through OnDetectUnitAttack.
                if (Math.Abs(currentUnitTarget.trans.position.x - trans.position.x) <= AttackRange)
                {
                    if (Math.Abs(currentUnitTarget.trans.position.y - trans.position.y) <= rangeAttackY)
                    {
                        currentUnitAttack = currentUnitTarget;
                        OnDetectUnitAttack(currentUnitAttack);
                        isAttackingBase = false;
                        return;
                    }
                }
                // Out of reach, it still becomes the attack unit and the attack state is entered
                // with it as userData.
                currentUnitAttack = currentUnitTarget;
                GoToState(attackState, currentUnitTarget);
            }
            else
            {
                currentUnitTarget = null;
            }
        }
    }

    /// <summary>
    /// Runs every frame: a live unit target in reach is struck once the attack timer allows;
    /// without one, the base is checked.
    /// </summary>
    private void CheckAttack()
    {
        // The timer grows every frame, attacks included; a strike needs it at AttackSpeed or above
        // and starts only from locomotion.
        timeAttack += Time.deltaTime;
        // A live attack unit ends the method here, so the base is never checked meanwhile.
        if (currentUnitAttack && !currentUnitAttack.isDie)
        {
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed) { isAttackingBase = false; GoToState(attackState); }
            return;
        }
        // The base point is half a unit off the base along checkPosXLeftRight at this unit's y, so
        // the distance measures x alone.
        Vector3 posBaseAttack = new Vector3(this.posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, this.posBase.z);
        float distance = Vector2.Distance(trans.position, posBaseAttack);

        if (distance <= AttackRange)
        {
            if (currentUnitTarget != null && !currentUnitTarget.isDie && dataCreateUnit.attackType == AttackType.Range)
            {
                OnLocomotionState(false);
                return;
            }
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
            {
                isAttackingBase = true;
                GoToState(attackState);
            }
        }
        else
        {
            OnLocomotionState(false);
        }
    }

    private void DetectBase()
    {
        Vector3 posBaseAttack = new Vector3(this.posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, this.posBase.z);
        float distance = Vector2.Distance(trans.position, posBaseAttack);
        if (distance <= AttackRange)
        {
            if (currentUnitTarget != null && !currentUnitTarget.isDie && dataCreateUnit.attackType == AttackType.Range)
            {
                OnLocomotionState(false);
                return;
            }
            isAttackingBase = true;
            GoToState(attackState);
        }
        else
        {
            OnLocomotionState(false);
        }
    }

    /// <summary>
    /// Runs from the attack animation's middle hook; isAttackingBase picks base or unit.
    /// </summary>
    public override void OnAttack()
    {
        if (isAttackingBase)
        {
            AttackBase();
        }
        else
        {
            AttackUnit(currentUnitAttack);
        }
    }

    public void CheckActionEnd()
    {
        isWaitingToMove = false;
        OnLocomotionState(true);
    }

    /// <summary>
    /// With an attack unit held, slides over 0.3 seconds to AttackRange short of it: target x 10,
    /// range 2 and checkPosXLeftRight 1 give x 8.
    /// </summary>
    public void AttackStateSpecialAttackEnter()
    {
        if (!currentUnitAttack)
        {
            return;
        }
        isAttacking = true;
        Vector3 pos = currentUnitAttack.trans.position;
        pos.x -= AttackRange * checkPosXLeftRight;
        trans.DOMove(pos, 0.3f);
    }

    public override void AttackStateMecanimOnEnter()
    {
        base.AttackStateMecanimOnEnter();
        isAttacking = true;
    }

    /// <summary>
    /// The hit lands mid-animation; suicide units then die.
    /// </summary>
    public override void AttackStateMecanimOnMiddle()
    {
        OnAttack();
        if (isSuicide)
        {
            GoToState(dieState);
        }
    }

    /// <summary>
    /// Unless lit or dead, the unit returns to idle locomotion so CheckAttack can start the next
    /// action.
    /// </summary>
    public override void AttackStateMecanimOnExit()
    {
        base.AttackStateMecanimOnExit();
        isAttacking = false;
        if (CurrentState == lightState)
        {
            return;
        }
        if (isDie)
        {
            return;
        }
        CheckActionEnd();
    }


    public override void LightingStateMecanimOnEnter()
    {
    }

    public override void LightingStateMecanimOnExit()
    {
    }
}
