/*
 * Controls the baby zombie enemy, which strikes in melee when its attack unit is within rangeMelee
 * and at range otherwise. Setup registers the four states and starts locomotion; each UpdateSystem
 * tick, unless dead or lit, DetectUnit rescans targets every 0.1 seconds and CheckAttack starts an
 * attack, holds idle or walks toward the base. IsAttackMelee switches AttackRange, AttackSpeed and
 * Damage together, and the attack state receives it to pick the animation. Hits land through
 * OnAttack in the animation's middle hook, and MakeDamageAOE damages enemy units around a point
 * and gives survivors a lingering damage effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class EnemyBabyZombieControl : UnitControl
{
    /// <summary>
    /// Fetched and bound to the animator in Setup, before any state uses it.
    /// </summary>
    [System.NonSerialized]
    public EnemyBabyZombieDataBinding dataBiding;

    public BabyZombieLocomotionState locomotionState;
    public BabyZombieAttackState attackState;
    public BabyZombieLightingState lightState;
    public BabyZombieDieState dieState;

    /// <summary>
    /// Nearest qualifying unit from the last scan, or null.
    /// </summary>
    public UnitControl currentUnitTarget;
    /// <summary>
    /// Unit that OnAttack strikes when the base is not the target.
    /// </summary>
    public UnitControl currentUnitAttack;
    private float timeCheckDetect;

    ///<summary>
    ///Khoảng cách theo trục y có thể tấn công đc, cần set y unit khác để quái có thể đi theo trục y khác
    ///</summary>
    public float rangeAttackY;
    /// <summary>
    /// Largest y gap at which a unit can be noticed.
    /// </summary>
    public float rangeDetectY;

    private float minTimeMove;
    private float maxTimeMove;
    private float minTimeWait;
    private float maxTimeWait;

    [System.NonSerialized]
    public bool isWaitingToMove;

    /// <summary>
    /// True from the start of a melee attack animation until its exit hook; like isAttacking, it
    /// halts CheckAttack.
    /// </summary>
    public bool isAttackingMelee;

    /// <summary>
    /// Melee reach and interval, from the data's second attack range and speed.
    /// </summary>
    private float rangeMelee;
    private float attackSpeedMelee;

    /// <summary>
    /// Spawned on units that survive an AOE hit and carry no baby zombie effect yet.
    /// </summary>
    public GameObject damageEffectPrefab;
    /// <summary>
    /// Duration passed to each new effect.
    /// </summary>
    [SerializeField]
    private float timeEffect = 2;

    private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();

    public override bool IsAttack
    {
        get
        {
            return currentUnitAttack != null || isAttackingBase;
        }
    }

    /// <summary>
    /// True only while an attack unit exists within rangeMelee in planar distance; with none held
    /// it is false.
    /// </summary>
    public bool IsAttackMelee
    {
        get
        {
            if (currentUnitAttack != null)
            {
                return Vector2.Distance(currentUnitAttack.trans.position, trans.position) <= rangeMelee;
            }
            return false;
        }
    }

    /// <summary>
    /// Range, speed and damage all follow IsAttackMelee, so they shift as the attack unit moves.
    /// </summary>
    public override float AttackSpeed
    {
        get
        {
            return IsAttackMelee ? attackSpeedMelee : base.AttackSpeed;
        }
    }

    public override float AttackRange
    {
        get
        {
            return IsAttackMelee ? rangeMelee : base.AttackRange;
        }
    }

    /// <summary>
    /// Melee hits deal 30% more, rounded down: 15 gives 19, 4 gives 5.
    /// </summary>
    public override int Damage
    {
        get
        {
            return IsAttackMelee ? Mathf.FloorToInt(base.Damage * 1.3f) : base.Damage;
        }
    }

    /// <summary>
    /// The data must be a DataCreateEnemy or the cast throws. States are registered here, after the
    /// data binding is bound, and locomotion starts last, idle if the data forces it.
    /// </summary>
    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
    {
        base.Setup(_dataCreateUnit, posSpawn);
        DataCreateEnemy dataCreateEnemy = (DataCreateEnemy)_dataCreateUnit;
        rangeMelee = dataCreateEnemy.attack_range_2;
        attackSpeedMelee = dataCreateEnemy.attack_speed_2;

        minTimeMove = dataCreateEnemy.minTimeMove;
        maxTimeMove = dataCreateEnemy.maxTimeMove;
        minTimeWait = dataCreateEnemy.minTimeWait;
        maxTimeWait = dataCreateEnemy.maxTimeWait;
        rangeAttackY = dataCreateEnemy.rangeAttackY;
        rangeDetectY = dataCreateEnemy.rangeDetectY;

        dataBiding = GetComponent<EnemyBabyZombieDataBinding>();
        dataBiding.Setup(animator);
        trans.position = posSpawn;
        AddState(locomotionState);
        locomotionState.parent = this;
        AddState(lightState);
        lightState.parent = this;
        AddState(attackState);
        attackState.parent = this;
        AddState(dieState);
        dieState.parent = this;
        OnLocomotionState(dataCreateEnemy.isForceIdle);
    }

    public override void OnMissionEnding(BattleResult btRs, bool isLeftWin)
    {
        base.OnMissionEnding(btRs, isLeftWin);
        currentUnitTarget = null;
        currentUnitAttack = null;
        // Winners and both sides on a draw return to locomotion; the loser dies.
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
    /// Dead units are ignored; asking for the current mode while in locomotion does nothing.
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
    /// A living unit with no attack unit adopts an attacker in an attackable zone and within
    /// AttackRange in x and rangeAttackY in y; AttackRange here is the ranged one, since
    /// IsAttackMelee is false while no attack unit is held.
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

        // Health falls by the damage and the bar shows the fraction left; zero or less means
        // death.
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
        // Targeting and attacks pause while dead or lit.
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
        timeCheckDetect -= Time.deltaTime;
        if (timeCheckDetect >= 0)
        {
            return;
        }
        // Scans run only in the attack zone, at most once per 0.1 seconds.
        timeCheckDetect = 0.1f;

        // A rescan happens with no live attack unit and, for ranged units, on every tick, so they
        // can switch to a nearer target.
        if (currentUnitAttack == null || currentUnitAttack.isDie || dataCreateUnit.attackType == AttackType.Range)
        {
            listUnitInRangeDetect.Clear();
            // forceIdle is cleared inside this loop, so with an empty enemy list it stays set.
            foreach (UnitControl unit in listUnitEnemy)
            {
                //Bỏ trạng thái đứng yên để tìm target
                if (forceIdle)
                {
                    forceIdle = false;
                    OnLocomotionState(false);
                }

                // Candidates must be alive, not isVisbile, in an attackable zone, within
                // rangeDetect in x and rangeDetectY in y, and ahead while in their own attack
                // zone.
                if (!ListZoneCanAttack.Contains(unit.ZoneActiveType) || unit.isVisbile || unit.isDie)
                {
                    continue;
                }
                float deltaX = Mathf.Abs(trans.position.x - unit.trans.position.x);
                if (deltaX <= dataCreateUnit.rangeDetect)
                {
                    if (Mathf.Abs(trans.position.y - unit.trans.position.y) <= rangeDetectY)
                    {
                        if ((trans.position.x - unit.trans.position.x) * checkPosXLeftRight < 0 && unit.IsInAttackZone)
                        {
                            if (!unit.IsAttack)
                            {
                                // A unit not attacking is skipped when this unit, at three
                                // quarters speed, needs longer to close the local y gap than the
                                // unit needs for the x gap; y 1.5 at speed 1 takes 2, x 6 at speed
                                // 2 takes 3, so it stays.
                                Vector2 posRelative = trans.InverseTransformPoint(unit.trans.position);
                                if (Mathf.Abs(posRelative.y) / SpeedMove / 0.75f > Mathf.Abs(posRelative.x) / unit.SpeedMove)
                                {
                                    continue;
                                }
                            }
                            // Defense units must already be within rangeAttackY in y.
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
                listUnitInRangeDetect.Sort((UnitControl unitA, UnitControl unitB) =>
                {
                    return Vector2.Distance(trans.position, unitA.trans.position).CompareTo(Vector2.Distance(trans.position, unitB.trans.position));
                });
                // The nearest candidate becomes the approach target.
                currentUnitTarget = listUnitInRangeDetect[0];
                if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY)
                {
                    // Reads as (already attacking and ranged) or within AttackRange in x: a busy
                    // ranged unit retargets to the nearest at once, others only once in reach.
                    if ((currentUnitAttack != null || isAttackingBase) && dataCreateUnit.attackType == AttackType.Range || Math.Abs(currentUnitTarget.trans.position.x - trans.position.x) <= AttackRange)
                    {
                        currentUnitAttack = currentUnitTarget;
                        OnDetectUnitAttack(currentUnitAttack);
                        isAttackingBase = false;
                    }
                }
                else
                {
                    // With the target out of y reach, a ranged unit leaves the base to walk, or
                    // drops a different live attack unit.
                    if (dataCreateUnit.attackType == AttackType.Range && isAttackingBase)
                    {
                        isAttackingBase = false;
                        OnLocomotionState(false);
                    }
                    else if (dataCreateUnit.attackType == AttackType.Range && currentUnitAttack && !currentUnitAttack.isDie && currentUnitTarget != currentUnitAttack)
                    {
                        currentUnitAttack = null;
                    }
                }
            }
            else
            {
                // No candidate clears only the approach target.
                currentUnitTarget = null;
            }
        }
        else
        {
            // A held melee attack unit is dropped once behind, beyond AttackRange in x or
            // rangeAttackY in y, or out of its attack zone.
            if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight > 0
                || Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange
                || Math.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY
                || !currentUnitAttack.IsInAttackZone)
            {
                currentUnitAttack = null;
            }
        }
    }

    private void CheckAttack()
    {
        // The timer stands still during either attack animation.
        if (isAttacking || isAttackingMelee)
        {
            return;
        }
        timeAttack += Time.deltaTime;
        if (currentUnitAttack != null && !currentUnitAttack.isDie)
        {
            // A strike starts only from locomotion once the timer reaches AttackSpeed, the melee
            // flag telling the attack state which animation to use; until then the unit idles.
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
            {
                GoToState(attackState, IsAttackMelee);
                isAttackingBase = false;
            }
            else
            {
                OnLocomotionState(true);
            }
        }
        else
        {
            // With no live attack unit, the base decides.
            DetectBase();
        }
    }

    private void DetectBase()
    {
        // The base point is half a unit off the base along checkPosXLeftRight at this unit's y, so
        // the distance is in x only.
        Vector3 posBaseAttack = new Vector3(this.posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, this.posBase.z);
        float distance = Vector2.Distance(trans.position, posBaseAttack);
        if (distance <= AttackRange)
        {
            // A ranged unit with a live target keeps walking instead of hitting the base.
            if (currentUnitTarget != null && !currentUnitTarget.isDie && dataCreateUnit.attackType == AttackType.Range)
            {
                OnLocomotionState(false);
                return;
            }
            // A base strike also needs locomotion and a ready timer.
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
            {
                isAttackingBase = true;
                GoToState(attackState, IsAttackMelee);
            }
        }
        else
        {
            OnLocomotionState(false);
        }
    }

    /// <summary>
    /// Called mid-animation; isAttackingBase picks base or unit.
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

    /// <summary>
    /// Hits enemy units in an attackable zone found inside radiusEffect of the point; a survivor's
    /// existing baby zombie effect is continued, otherwise a new one is spawned with Damage,
    /// AttackSpeed and timeEffect.
    /// </summary>
    public override void MakeDamageAOE(Vector2 position)
    {
        // Only layer 10 (bit mask 1024) is checked; the reused array is cleared first, as the loop
        // walks all of it and would otherwise hit colliders left from earlier calls.
        Array.Clear(colliderArrayDetectAOE, 0, colliderArrayDetectAOE.Length);
        int size = Physics2D.OverlapCircleNonAlloc(position, dataCreateUnit.radiusEffect, colliderArrayDetectAOE, 1024);
        if (size > 0)
        {
            foreach (Collider2D col in colliderArrayDetectAOE)
            {
                if (!col)
                {
                    continue;
                }
                UnitControl unit = col.GetComponentInParent<UnitControl>();
                if (!unit)
                {
                    continue;
                }
                if (listUnitEnemy.Contains(unit) && ListZoneCanAttack.Contains(unit.ZoneActiveType))
                {
                    unit.OnHit(Damage, this);
                    if (!unit.isDie && listUnitEnemy.Contains(unit) && ListZoneCanAttack.Contains(unit.ZoneActiveType))
                    {
                        if (unit.listEffectOverTime.Exists((EffectOverTime effect) => { return effect.effectType == EffectOverTimeType.BabyZombieEffect; }))
                        {
                            unit.listEffectOverTime.Find((EffectOverTime effect) => { return effect.effectType == EffectOverTimeType.BabyZombieEffect; }).ContinueEffect();
                        }
                        else
                        {
                            GameObject effectPrefab = GameObject.Instantiate(damageEffectPrefab);
                            effectPrefab.GetComponent<EffectOverTime>().Setup(unit, Damage, AttackSpeed, timeEffect); 
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the wait flag and asks for idle locomotion; the lighting state calls it when its time
    /// runs out.
    /// </summary>
    public void CheckActionEnd()
    {
        isWaitingToMove = false;
        OnLocomotionState(true);
    }

    /// <summary>
    /// Ranged attacks set isAttacking and melee ones isAttackingMelee; either keeps CheckAttack
    /// idle until the exit hook.
    /// </summary>
    public override void AttackStateMecanimOnEnter()
    {
        base.AttackStateMecanimOnEnter();
        if (!IsAttackMelee)
        {
            isAttacking = true;
        }
        else
        {
            isAttackingMelee = true;
        }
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
    /// Both attack flags clear; unless lit or dead, the unit returns to idle locomotion.
    /// </summary>
    public override void AttackStateMecanimOnExit()
    {
        base.AttackStateMecanimOnExit();
        isAttacking = false;
        isAttackingMelee = false;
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
}
