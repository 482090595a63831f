/*
 * Runs one networked soldier through four states: locomotion, light, attack and die. Each
 * UpdateSystem tick, unless the unit is dead or lit, DetectUnit picks the nearest eligible enemy
 * and CheckAttack either starts an attack when the cooldown allows or falls back to marching on
 * the enemy base. Animator callbacks bracket each attack: Enter sets isAttacking, Middle lands the
 * hit through OnAttack, and Exit lets CheckActionEnd choose between idling and walking. Incoming
 * damage, knockback and destruction go to networkBehaviour, while OnTakeDamage subtracts HP
 * locally. Awake must run before Setup so the states and animator binding exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnitSteelDollControl : UnitControl
{
    [NonSerialized]
    public SteelDollDataBinding dataBinding;
    [SerializeField]
    public SteelDollLocomotionState locomotionState;
    [SerializeField]
    public SteelDollLightState lightState;
    [SerializeField]
    public SteelDollAttackState attackState;
    [SerializeField]
    public SteelDollDieState dieState;
    //Caching Attack
    private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();
    /// <summary>
    /// currentUnitTarget is the nearest detected enemy, which may still be out of reach;
    /// currentUnitAttack is the enemy actually being attacked.
    /// </summary>
    public UnitControl currentUnitTarget, currentUnitAttack;
    /// <summary>
    /// Countdown for enemy scans; it is reset to 0.1 seconds after each expiry, which limits
    /// rescans to about ten per second.
    /// </summary>
    float timeCheckDetect;
    public float rangeAttackY, rangeDetectY;
    /// <summary>
    /// While this and isAttackingBase are both true, DetectUnit skips scanning; the attack middle
    /// and StateMecanimBuildUpEnergyEffect clear it.
    /// </summary>
    public bool isBuildingUpEnergy;

    //Network
    [NonSerialized]
    public UnitNetworkBehaviour networkBehaviour;
    /// <summary>
    /// Other units' DetectUnit reads this through unit.IsAttack to decide whether to judge this
    /// unit by the speed test.
    /// </summary>
    public override bool IsAttack {
		get {
			return currentUnitAttack != null || isAttackingBase;
		}
	}
    /// <summary>
    /// Base Awake runs first because dataBinding.Setup uses its animator; each state is then
    /// registered and given this unit as parent.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        dataBinding = GetComponent<SteelDollDataBinding>();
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

    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
    {
        base.Setup(_dataCreateUnit, posSpawn);
        networkBehaviour = GetComponent <UnitNetworkBehaviour>();
        // The attack timer starts at the configured attack speed instead of zero, so the first
        // cooldown check can pass without a full wait.
        timeAttack = dataCreateUnit.attackSpeed;
        rangeAttackY = _dataCreateUnit.rangeAttackY;
        rangeDetectY = _dataCreateUnit.rangeDetectY;
        trans.position = posSpawn;
        GetComponent<SteelDollShootEffect>().Setup(_dataCreateUnit.isEnemy);
        // Every unit starts walking, since isIdle is false.
        OnLocomotionState(false);
    }

	public override void OnMissionEnding(BattleResult btRs, bool isLeftWin) {
		base.OnMissionEnding(btRs, isLeftWin);
		currentUnitTarget = null;
		currentUnitAttack = null;
		// The winning side, or both sides on a draw, returns to locomotion; the losing side goes
		// to the die state.
		if (isLeftWin == IsLeft || btRs == BattleResult.Draw) {
			GoToState(locomotionState);
		} else {
			GoToState(dieState);
		}
	}

    #region STATE
    /// <summary>
    /// Does nothing once dead. When already in locomotion it only toggles idle or walk if the value
    /// differs, so the state is never re-entered.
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

    #endregion

    #region Hit, Die, Damage
    /// <summary>
    /// If the unit is alive and has no attack target, it retaliates against an attacker in an
    /// attackable zone that is within AttackRange in x and rangeAttackY in y.
    /// </summary>
    public override void OnHit(int damageTaken, UnitControl unitAttack = null)
    {
        base.OnHit(damageTaken, unitAttack);
        if (isDie)
        {
            return;
        }
        //check unit big attack
        if (unitAttack != null && currentUnitAttack == null && ListZoneCanAttack.Contains(unitAttack.ZoneActiveType))
        {
            if (Math.Abs(trans.position.x - unitAttack.trans.position.x) <= AttackRange)
            {
                if (Math.Abs(trans.position.y - unitAttack.trans.position.y) <= rangeAttackY)
                {
                    currentUnitAttack = unitAttack;
                }
            }
        }
        // The damage amount is handed to networkBehaviour here; OnTakeDamage is where HP is
        // actually subtracted.
        networkBehaviour.OnTakeDamage(damageTaken);
    }

    public override void OnTakeDamage(int damage)
    {
        currentHp -= damage;
        // Multiplying by 1f avoids integer division; for example, 50 of 200 HP gives 0.25 instead
        // of 0.
        hpControl.UpdateHp(currentHp / (HP * 1f));
        if (currentHp <= 0)
        {
            GoToState(dieState);
        }
    }

    public override void OnDead()
    {
        base.OnDead();
        // Sets the animator's death flag after the base death handling.
        dataBinding.Die = true;
    }

    public override void OnKnockBack(float power, float distanceKnockBack)
    {
        // Knockback is only forwarded to the network component; nothing moves the unit here.
        networkBehaviour.OnKnockBack(power, distanceKnockBack);
    }
    public override void OnDestroyImmediately() {
        networkBehaviour.OnDestroyImmediately();
    }
    public override void OnLightState(float timeLight)
    {
        if (isDie)
        {
            return;
        }
        // The duration is passed to the light state. While it is active, UpdateSystem skips
        // detection and attacking, and attack exit leaves the state alone.
        GoToState(lightState, timeLight);
    }


    #endregion

    #region Detect, check Attack
    public override void UpdateSystem()
    {
        if (!gameObject)
        {
            return;
        }
        base.UpdateSystem();
        // Detection runs before CheckAttack so the attack check sees the target chosen on the same
        // tick.
        if (isDie || CurrentState == lightState)
        {
            return;
        }
        //Detect
        DetectUnit();
        CheckAttack();
    }

    void DetectUnit()
    {
        // Scans only while this unit is in an attack zone, and at most once per expired countdown.
        if (!IsInAttackZone)
        {
            return;
        }
        timeCheckDetect -= Time.deltaTime;
        if (timeCheckDetect >= 0)
        {
            return;
        }
        timeCheckDetect = 0.1f;
        if (isBuildingUpEnergy && isAttackingBase)
        {
            return;
        }
        // Ranged units rescan every time so they can switch to the nearest enemy. Melee units
        // rescan only when their attack target is missing or dead, and otherwise just check that
        // it stays reachable.
        if (currentUnitAttack == null || currentUnitAttack.isDie || dataCreateUnit.attackType == AttackType.Range)
        {
            //reload current unit
            listUnitInRangeDetect.Clear();
            foreach (var unit in listUnitEnemy)
            {
                if (!ListZoneCanAttack.Contains(unit.ZoneActiveType))
                {
                    continue;
                }
                // Enemies that have isVisbile set, or are dead, are never candidates.
                if (unit.isVisbile || unit.isDie)
                {
                    continue;
                }
                float distanceX = Mathf.Abs(trans.position.x - unit.trans.position.x);
                if (distanceX <= dataCreateUnit.rangeDetect)
                {
                    float distanceY = Mathf.Abs(trans.position.y - unit.trans.position.y);
                    if (distanceY <= rangeDetectY)
                    {
                        // The sign test keeps enemies on the side given by checkPosXLeftRight.
                        // With +1 and this unit at x=0, an enemy at x=2 gives (0-2)*1=-2 and
                        // passes.
                        if ((trans.position.x - unit.trans.position.x) * checkPosXLeftRight < 0 && unit.IsInAttackZone)
                        {
                            // Fires for every enemy that passes the side test, including ones the
                            // checks below then skip.
                            OnDetectUnitTarget(unit);
                            if (!unit.IsAttack)
                            {
                                Vector2 posUnit = trans.InverseTransformPoint(unit.trans.position);
                                // A non-attacking enemy is skipped if closing the local y gap, at
                                // 0.75 of own speed, takes longer than the enemy needs for the x
                                // gap. With own speed 2, enemy speed 1 and offset (3, 1.5),
                                // 1.5/2/0.75=1 is under 3/1=3, so the enemy is kept; a y of 6
                                // gives 4, so it is skipped.
                                if (Mathf.Abs(posUnit.y) / SpeedMove / 0.75f > Mathf.Abs(posUnit.x) / unit.SpeedMove)
                                {
                                    continue;
                                }
                            }
                            // Defense units count only when they are already within vertical
                            // attack range.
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
                //sort
                listUnitInRangeDetect.Sort((unitA, unitB) => Vector2.Distance(trans.position, unitA.trans.position).CompareTo(Vector2.Distance(trans.position, unitB.trans.position)));
                currentUnitTarget = listUnitInRangeDetect[0];
                if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY)
                {
                    // Because && binds tighter than ||, a ranged unit that is already fighting
                    // retargets without an x check; any other case needs the target within
                    // AttackRange in x. Choosing a unit also stops a base attack.
                    if ((currentUnitAttack != null || isAttackingBase) && dataCreateUnit.attackType == AttackType.Range || Math.Abs(trans.position.x - currentUnitTarget.trans.position.x) <= AttackRange)
                    {
                        currentUnitAttack = currentUnitTarget;
                        OnDetectUnitAttack(currentUnitAttack);
                        isAttackingBase = false;
                    }
                }
            }
            else
            {
                // With no candidates only the target is cleared; currentUnitAttack is left as it
                // is.
                currentUnitTarget = null;
            }
        }
        else if (currentUnitAttack != null)
        {
            // The melee attack target is dropped once it is behind this unit, beyond AttackRange
            // in x, or beyond rangeAttackY in y.
            if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight > 0 || Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange || Math.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY)
            {
                currentUnitAttack = null;
            }
        }
    }

    void CheckAttack()
    {
        // isAttacking is true from attack Enter to Exit, so no new decision is made mid-swing.
        if (isAttacking)
        {
            return;
        }
        timeAttack += Time.deltaTime;
        if (currentUnitAttack != null && !currentUnitAttack.isDie)
        {
            // A live target is attacked only from locomotion once the cooldown has elapsed;
            // otherwise the unit idles in place and waits.
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
            {
                GoToState(attackState);
                isAttackingBase = false;
            }
            else
            {
                OnLocomotionState(true);
            }
        }
        else
        {
            DetectBase();
        }
    }

    void DetectBase()
    {
        // The aim point sits half a unit past the base in this unit's facing direction, where its
        // locomotion stops, on this unit's own y, so only the x distance really counts.
        Vector3 posBaseAttack = new Vector3(this.posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, this.posBase.z);
        float distance = Vector2.Distance(trans.position, posBaseAttack);
        // In range, a ranged unit that still has a live detected target keeps walking instead of
        // hitting the base. For example, with posBase.x 10, checkPosXLeftRight -1 and the unit at
        // x 12, the distance to 9.5 is 2.5, which is within an AttackRange of 3.
        if (distance <= AttackRange)
        {
            if (currentUnitTarget != null && !currentUnitTarget.isDie && dataCreateUnit.attackType == AttackType.Range)
            {
                OnLocomotionState(false);
            }
            else if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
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
    #endregion

    #region ONATTACK
    public override void OnAttack()
    {
        // The target is sent to the network before the hit is applied.
        OnSyncState();
        if (isAttackingBase)
        {
            //Attack Base
            AttackBase();
        }
        else
        {    //Attack Unit
            AttackUnit(currentUnitAttack);
        }
    }
    public override void OnSyncState()
    {
        if (currentUnitAttack != null)
        {
            // Sends the attack target's PhotonView viewID, or -1 when there is none, such as
            // during a base attack; the target must carry a PhotonView.
            networkBehaviour.OnSyncState(currentUnitAttack.GetComponent<PhotonView>().viewID);
        }
        else
        {
            networkBehaviour.OnSyncState(-1);
        }
    }
    public override void SetUnitAttackTarget(UnitControl unitControl)
    {
        if (currentUnitAttack != unitControl)
        {
            currentUnitAttack = unitControl;
        }
    }
    public void CheckActionEnd()
    {
        // Walks when there is no live unit to attack and no base attack, or when a ranged unit
        // attacking the base has a detected target; otherwise idles until the next cooldown. The
        // Unity bool check also treats a destroyed target as missing.
        if ((!currentUnitAttack || currentUnitAttack.isDie) && !isAttackingBase || isAttackingBase && currentUnitTarget != null && dataCreateUnit.attackType == AttackType.Range)
        {
            OnLocomotionState(false);
        }
        else
        {
            OnLocomotionState(true);
        }
    }

    public bool StateMecanimBuildUpEnergyEffect()
    {
        // Returns true and cancels the build-up when the unit target is gone and the base is not
        // being attacked; returns false to let it continue.
        if (!currentUnitAttack || currentUnitAttack.isDie)
        {
            if (!isAttackingBase)
            {
                isBuildingUpEnergy = false;
                dataBinding.EndBuildUpEnergy = true;
                OnLocomotionState(false);
                return true;
            }
        }
        return false;
    }
    #endregion

    #region State Machine
    public override void AttackStateMecanimOnEnter()
    {
        base.AttackStateMecanimOnEnter();
        // Setting isAttacking here blocks CheckAttack until Exit.
        isAttacking = true;
    }

    public override void AttackStateMecanimOnMiddle()
    {
        // The hit lands mid-animation. Suicide units then enter the die state right after
        // delivering it.
        OnAttack();
        isBuildingUpEnergy = false;
        if (isSuicide)
        {
            GoToState(dieState);
        }
    }

    public override void AttackStateMecanimOnExit()
    {
        base.AttackStateMecanimOnExit();
        // If the attack was interrupted into the light state, or the unit died, the current state
        // is left as is.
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

    /// <summary>
    /// Both light callbacks are intentionally empty overrides.
    /// </summary>
    public override void LightingStateMecanimOnEnter()
    {
    }

    public override void LightingStateMecanimOnExit()
    {
    }
    #endregion
}
