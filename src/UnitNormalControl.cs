/*
 * Drives one standard battle unit through four states: locomotion, light, attack and die.
 * UpdateSystem, about every 0.1 s, picks the nearest enemy that is ahead and in range as the
 * target, then starts an attack or walks on toward the enemy base. The animation callbacks for
 * entering, the middle of and leaving the attack move that cycle along: the middle frame deals the
 * hit and the exit returns the unit to idle locomotion. Damage, knockback, destruction and the
 * chosen target go through UnitNetworkBehaviour, with the target identified by its PhotonView id
 * or -1 for none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitNormalControl : UnitControl
{
    [NonSerialized] public UnitNormalDataBiding dataBinding;

    public FSM_UnitNormalLocomotionState locomotionState;
    public FSM_UnitNormalLight lightState;
    public FSM_UnitNormalAttack attackState;
    public FSM_UnitNormalDie dieState;

    public UnitControl currentUnitTarget;
    public UnitControl currentUnitAttack;

    private float timeCheckDetect;
    public float rangeAttackY;
    public float rangeDetectY;

    [NonSerialized] public UnitNetworkBehaviour networkBehaviour;

    private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();

    /// <summary>
    /// A unit counts as attacking when it has a unit target or is hitting the base.
    /// </summary>
    public override bool IsAttack
    {
        get
        {
            return currentUnitAttack != null || isAttackingBase;
        }
    }
    #region UNITY CALLBACKS

    protected override void Awake()
    {
        base.Awake();

        dataBinding = GetComponent<UnitNormalDataBiding>();
        dataBinding.Setup(animator);

        // Each state is registered and given this unit as its parent before any GoToState call can
        // reach it.
        AddState(locomotionState); locomotionState.parent = this;
        AddState(lightState); lightState.parent = this;
        AddState(attackState); attackState.parent = this;
        AddState(dieState); dieState.parent = this;
    }
    #endregion

    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
    {
        base.Setup(_dataCreateUnit, posSpawn);

        networkBehaviour = GetComponent<UnitNetworkBehaviour>();

        // Starting timeAttack at the unit's attack speed lets the first attack happen without
        // waiting a full interval.
        timeAttack = dataCreateUnit.attackSpeed;

        rangeAttackY = _dataCreateUnit.rangeAttackY;
        rangeDetectY = _dataCreateUnit.rangeDetectY;

        trans.position = posSpawn;

        OnLocomotionState(false);
    }

    public override void OnMissionEnding(BattleResult btRs, bool isLeftWin)
    {
        base.OnMissionEnding(btRs, isLeftWin);

        currentUnitTarget = null;
        currentUnitAttack = null;

        // Units on the winning side, or on both sides in a draw, go back to locomotion, and the
        // rest die.
        if(isLeftWin == IsLeft || btRs == BattleResult.Draw)
        {
            GoToState(locomotionState);
        }
        else
        {
            GoToState(dieState);
        }
    }
    public override void OnLocomotionState(bool isIdle)
    {
        if (isDie)
            return;

        // Changes state only when needed. If the unit is already in locomotion, it just switches
        // between idle and walking when that differs.
        if (CurrentState != locomotionState)
        {
            GoToState(locomotionState, isIdle);
        }
        else if (locomotionState.isIdle != isIdle)
        {
            locomotionState.OnLocomotion(isIdle);
        }
    }

    public override void OnHit(int damageTaken, UnitControl unitAttack = null)
    {
        base.OnHit(damageTaken, unitAttack);
        
        if (isDie)
            return;

        // The unit strikes back only when it has no current unit target and the attacker is in an
        // attackable zone and within AttackRange on x and rangeAttackY on y.
        if (unitAttack != null && currentUnitAttack == null)
        {
            if (ListZoneCanAttack.Contains(unitAttack.ZoneActiveType))
            {
                if (Math.Abs(trans.position.x - unitAttack.trans.position.x) <= AttackRange) //In Range Attack
                {
                    if (Math.Abs(trans.position.y - unitAttack.trans.position.y) <= rangeAttackY)
                    {
                        currentUnitAttack = unitAttack;
                    }
                }
            }
        }

        // Damage is passed to the network layer after the retaliation check. For example, a unit
        // on 30 of 100 HP that takes 40 reaches -10 and gets -0.1 as its bar ratio.
        networkBehaviour.OnTakeDamage(damageTaken);
    }

    public override void OnTakeDamage(int damage)
    {
        currentHp -= damage;
        hpControl.UpdateHp((float)currentHp / HP);

        // Checking the die state keeps repeated lethal hits from entering it again.
        if (currentHp <= 0 && CurrentState != dieState)
        {
            GoToState(dieState);
            return;
        }
    }
    public override void OnKnockBack(float power, float distanceKnockBack)
    {
        networkBehaviour.OnKnockBack(power, distanceKnockBack);
    }
    public override void OnDead()
    {
        base.OnDead();
        dataBinding.Die = true;
    }

    public override void OnDestroyImmediately()
    {
        networkBehaviour.OnDestroyImmediately();
    }

    public override void OnLightState(float timeLight)
    {
        if (isDie)
            return;

        GoToState(lightState, timeLight);
    }
  
    public override void UpdateSystem()
    {
        if (!gameObject)
            return;

        base.UpdateSystem();

        // A dead unit, or one in the light state, neither looks for targets nor attacks.
        if (isDie || CurrentState == lightState)
            return;

        DetectUnit();
        CheckAttack();
    }

   
    void DetectUnit()
    {
        if (!IsInAttackZone)
            return;

        timeCheckDetect -= Time.deltaTime;
        if (timeCheckDetect >= 0)
            return;

        // Detection runs about every 0.1 s rather than every frame.
        timeCheckDetect = 0.1f;

        // Melee units keep their target until it dies or leaves range, while range units search
        // again on every check so they can switch to a nearer enemy.
        if (currentUnitAttack == null || currentUnitAttack.isDie || dataCreateUnit.attackType == AttackType.Range)
        {
            listUnitInRangeDetect.Clear();

            foreach (UnitControl unitEnemy in listUnitEnemy)
            {
                if (!unitEnemy) continue;
                if (!ListZoneCanAttack.Contains(unitEnemy.ZoneActiveType)) continue;

                if (unitEnemy.isVisbile || unitEnemy.isDie) continue;

                float dist = Mathf.Abs(trans.position.x - unitEnemy.trans.position.x);

                if (dist <= dataCreateUnit.rangeDetect)
                {
                    if (Math.Abs(trans.position.y - unitEnemy.trans.position.y) <= rangeDetectY)
                    {
                        // The product is negative only when the enemy is ahead in the facing
                        // direction. With checkPosXLeftRight 1, x 0 and an enemy at x 3, it is -3,
                        // so the enemy counts.
                        if ((trans.position.x - unitEnemy.trans.position.x) * checkPosXLeftRight < 0 && unitEnemy.IsInAttackZone)
                        {
                            OnDetectUnitTarget(unitEnemy);

                            // Skips an enemy that is not attacking when reaching its row would
                            // take too long. With a local y of 2, SpeedMove 1, a local x of 4 and
                            // enemy speed 2, the result is 2/1/0.75 ≈ 2.67 > 4/2 = 2, so the enemy
                            // is skipped. OnDetectUnitTarget has already run for it.
                            if (!unitEnemy.IsAttack)
                            {
                                Vector2 posEnemy = trans.InverseTransformPoint(unitEnemy.trans.position);
                                if (Mathf.Abs(posEnemy.y) / SpeedMove / 0.75f > Mathf.Abs(posEnemy.x) / unitEnemy.SpeedMove)
                                {
                                    continue;
                                }
                            }

                
                            // Defense enemies are kept only if they are already within attack
                            // range on y.
                            if(unitEnemy.dataCreateUnit.unitType == UnitType.Defense)
                            {
                                if(Mathf.Abs(unitEnemy.trans.position.y - trans.position.y) > rangeAttackY)
                                {
                                    continue;
                                }
                            }

                            listUnitInRangeDetect.Add(unitEnemy);
                        }
                    }
                }
            }

            if (listUnitInRangeDetect.Count > 0)
            {
                // Sorting nearest first makes index 0 the target.
                listUnitInRangeDetect.Sort((unitA, unitB) =>
                {
                    return Vector2.Distance(trans.position, unitA.trans.position)
                        .CompareTo(Vector2.Distance(trans.position, unitB.trans.position));
                });

                currentUnitTarget = listUnitInRangeDetect[0];

                if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY)
                {
                    if (Math.Abs(trans.position.x - currentUnitTarget.trans.position.x) <= AttackRange)
                    {
                        currentUnitAttack = currentUnitTarget;
                        OnDetectUnitAttack(currentUnitAttack);

                        isAttackingBase = false;
                    }
                    else
                    {
                        // A range unit that has a nearer target out of reach stops hitting the
                        // base and walks on. Otherwise it drops an attack target that is no longer
                        // the nearest.
                        if (dataCreateUnit.attackType == AttackType.Range && isAttackingBase)
                        {
                            isAttackingBase = false;
                            OnLocomotionState(false);
                        }
                        else
                        if (dataCreateUnit.attackType == AttackType.Range && currentUnitAttack && !currentUnitAttack.isDie)
                        {
                            if (currentUnitTarget != currentUnitAttack)
                            {
                                currentUnitAttack = null;
                            }
                        }
                    }
                }
                else
                {
                    if (dataCreateUnit.attackType == AttackType.Range && isAttackingBase)
                    {
                        isAttackingBase = false;
                        OnLocomotionState(false);
                    }
                    else
                    if (dataCreateUnit.attackType == AttackType.Range && currentUnitAttack && !currentUnitAttack.isDie)
                    {
                        if (currentUnitTarget != currentUnitAttack)
                        {
                            currentUnitAttack = null;
                        }
                    }
                }
            }
            else
            {
                currentUnitTarget = null;
            }
        }
        else //If has unit attack
        {
            if (currentUnitAttack != null)
            {
                // An attack target is dropped once it is behind the unit, beyond AttackRange on x
                // or rangeAttackY on y, or out of the attack zone.
                if (((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight >
                    0) || // Not in range attack anymore
                    (Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange) ||
                    (Math.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY) ||
                    (!currentUnitAttack.IsInAttackZone)
                    )
                {
                    currentUnitAttack = null;
                }
            }
        }
    }
    void CheckAttack()
    {
        // Nothing runs, and the attack timer does not grow, while an attack animation is in
        // progress.
        if (isAttacking)
            return;

        timeAttack += Time.deltaTime;

        if (currentUnitAttack != null && !currentUnitAttack.isDie)
        {
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
            {
                GoToState(attackState);
                isAttackingBase = false;
            }
            else
            {
                // A target that exists but cannot be struck yet makes the unit stand idle instead
                // of walking.
                OnLocomotionState(true);
            }
        }
        else //NO UNIT TO ATTACK
        {
            DetectBase();
        }
    }

    void DetectBase()
    {
        // The aim point sits 0.5 before the base on the unit's own y, so the distance is only
        // horizontal. With a base at x 10 and checkPosXLeftRight -1, the aim point is x 9.5.
        Vector3 posTarget = new Vector3(posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, posBase.z);

        float dist = Vector2.Distance(trans.position, posTarget);

        if (dist <= AttackRange)
        {
            // A range unit that still has a live target it cannot reach keeps walking rather than
            // firing at the base.
            if(currentUnitTarget != null && !currentUnitTarget.isDie && dataCreateUnit.attackType == AttackType.Range)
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

    public override void OnAttack()
    {
        // The target is synced before the hit is applied.
        OnSyncState();

        if (isAttackingBase)
        {
            AttackBase();
        }
        else if(!currentUnitAttack && dataCreateUnit.attackType != AttackType.Range)
        {
            AttackBase();
        }
        else if (currentUnitAttack)
        {
            AttackUnit(currentUnitAttack);
        }
    }
    public override void OnSyncState()
    {
        if (currentUnitAttack != null)
        {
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
        OnLocomotionState(true);
    }

    public override void AttackStateMecanimOnEnter()
    {
        base.AttackStateMecanimOnEnter();

        isAttacking = true;
    }
    public override void AttackStateMecanimOnMiddle()
    {
        OnAttack();

        // A suicide unit goes to the die state straight after landing its hit.
        if (isSuicide && CurrentState != dieState)
        {
            GoToState(dieState);
        }
    }
    public override void AttackStateMecanimOnExit()
    {
        base.AttackStateMecanimOnExit();

        isAttacking = false;

        // A unit in the light state or a dead unit is not returned to locomotion when its attack
        // animation ends.
        if (CurrentState == lightState)
            return;

        if (isDie)
            return;

        CheckActionEnd();
    }
    public override void LightingStateMecanimOnEnter()
    {
    }
    public override void LightingStateMecanimOnExit()
    {
    }
}
