/*
 * Drives a shielded defender unit through locomotion, attack, stun and death states, and chooses
 * which enemy or base it attacks. UpdateSystem runs a throttled scan that yields a nearest target
 * and an attack target. CheckAttack then starts swings when the cooldown allows, or falls back to
 * the enemy base, and the animator callbacks end each swing and re-decide between moving and
 * idling. Hits are reduced while the shield is up, and damage, knockback, removal and target sync
 * go through the network behaviour. The shield drops once, when health falls to a set share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefenderControl : UnitControl
{
   [NonSerialized]
    public DefenderDataBiding dataBinding;

    public DefenderLocomotionState locomotionState;
    public DefenderLightingState   lightState;
    public DefenderAttackState    attackState;
    public DefenderDieState       dieState;

    public UnitControl currentUnitTarget;
    public UnitControl currentUnitAttack;

    private float timeCheckDetect;
    public  float rangeAttackY;
    public  float rangeDetectY;

    public bool isShield;

    /// <summary>
    /// Damage multiplier used while the shield is up and the hit is ranged or has no attacker.
    /// </summary>
    [SerializeField]
    private float rateDecreaseDamage = 0.05f;

    /// <summary>
    /// Health share at or below which the shield drops: with 200 HP it goes at 160 or less.
    /// </summary>
    [SerializeField]
    private float rateHpDropShield = 0.8f;

    /// <summary>
    /// Chance per unit attack to stun the target, paired with the stun length in seconds that is
    /// passed to the target's light state.
    /// </summary>
    [SerializeField]
    private float rateBass = 0.1f;
    [SerializeField]
    private float timeBass = 0.2f;

    [NonSerialized]
    public UnitNetworkBehaviour networkBehaviour;

    /// <summary>
    /// Damage multiplier chosen in OnHit and applied later by OnTakeDamage.
    /// </summary>
    private float                   rateHit;
    private List<UnitControl>       listUnitInRangeDetect = new List<UnitControl>();

    /// <summary>
    /// True while an enemy unit is held as the attack target or the base is being attacked;
    /// DetectUnit reads this on other units to judge whether they are already engaged.
    /// </summary>
    public override bool IsAttack
    {
        get { return currentUnitAttack != null || isAttackingBase; }
    }

    /// <summary>
    /// Each state is given this controller as parent, which its callbacks use to reach the binding
    /// and the controller's flags; isShield starts true to match the IsShield bool that the binding
    /// sets.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        dataBinding = GetComponent<DefenderDataBiding>();
        dataBinding.Setup(animator);
        isShield = true;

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
        networkBehaviour = GetComponent<UnitNetworkBehaviour>();

        rangeAttackY = _dataCreateUnit.rangeAttackY;
        rangeDetectY = _dataCreateUnit.rangeDetectY;
        
        trans.position = posSpawn;
        // A newly spawned unit starts walking rather than idling.
        OnLocomotionState(false);
    }

    public override void OnMissionEnding(BattleResult btRs, bool isLeftWin)
    {
        base.OnMissionEnding(btRs, isLeftWin);
        
        currentUnitTarget = null;
        currentUnitAttack = null;
        
        // Units on the winning side, and both sides on a draw, return to locomotion; the losing
        // side is sent to the die state.
        if (isLeftWin == IsLeft || btRs == BattleResult.Draw)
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
        if (isDie) return;

        // Re-entering only when another state is active, and otherwise just flipping idle, avoids
        // restarting locomotion when only idle changes; a matching idle flag does nothing.
        if (CurrentState != locomotionState)
            GoToState(locomotionState, isIdle);
        else if (locomotionState.isIdle != isIdle)
            locomotionState.OnLocomotion(isIdle);
    }

    public override void OnHit(int damageTaken, UnitControl unitAttack = null)
    {
        base.OnHit(damageTaken, unitAttack);
        if (isDie) return;

        // With the shield up, a ranged or sourceless hit of 100 is later taken as CeilToInt(0.05 ×
        // 100) = 5, while a melee hit stays at 100.
        rateHit = isShield && (unitAttack == null || unitAttack.dataCreateUnit.attackType == AttackType.Range) ? rateDecreaseDamage : 1;

        // An attacker becomes the retaliation target only when none is held, its zone is
        // attackable, and it is within AttackRange horizontally and rangeAttackY vertically.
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

        // The raw, unscaled damage is passed on; the reduction happens in OnTakeDamage through the
        // rateHit stored above.
        networkBehaviour.OnTakeDamage(damageTaken);
    }

    public override void OnTakeDamage(int damage)
    {
        // CeilToInt keeps any positive hit at one or more: 10 at 0.05 is 0.5, which is taken as 1.
        currentHp -= Mathf.CeilToInt(rateHit * damage);
        hpControl.UpdateHp(currentHp / (float)HP);

        // Death returns before the shield check, so a killing blow never triggers the shield drop.
        if (currentHp <= 0)
        {
            GoToState(dieState);
            return;
        }

        // Setting isShield to false makes this run only once, and later hits count fully from any
        // attacker.
        if (isShield && currentHp / (float)HP <= rateHpDropShield)
        {
            isShield             = false;
            dataBinding.DropShield = true;
        }
    }

    public override void OnKnockBack(float power, float distanceKnockBack)
    {
        // Knockback is not applied here but forwarded to the network behaviour, as is removal
        // below.
        networkBehaviour.OnKnockBack(power, distanceKnockBack);
    }

    public override void OnDestroyImmediately()
    {
        networkBehaviour.OnDestroyImmediately();
    }

    public override void OnLightState(float timeLight)
    {
        if (isDie) return;
        // The stun length is passed as a boxed float, which the light state casts back.
        GoToState(lightState, timeLight);
    }

    public override void OnDead()
    {
        base.OnDead();
        dataBinding.Die = true;
    }

    public override void UpdateSystem()
    {
        // Unity's null check on gameObject skips a destroyed unit.
        if (!gameObject)
        {
            return;
        }

        base.UpdateSystem();
        // While dead or stunned, the unit neither scans nor starts attacks.
        if (isDie || CurrentState == lightState) return;

        DetectUnit();

        CheckAttack();
    }

    private void DetectUnit()
    {
        if (!IsInAttackZone)
        {
            return;
        }

        // The countdown makes the scan run about ten times a second rather than every frame.
        timeCheckDetect -= Time.deltaTime;
        if (timeCheckDetect >= 0)
        {
            return;
        }

        timeCheckDetect = 0.1f;

        // A full rescan happens when there is no live attack target; ranged units rescan every
        // time, so they can switch to a nearer enemy.
        if (currentUnitAttack == null || currentUnitAttack.isDie || dataCreateUnit.attackType == AttackType.Range)
        {
            listUnitInRangeDetect.Clear();
            foreach (var unit in listUnitEnemy)
            {
                if (!ListZoneCanAttack.Contains(unit.ZoneActiveType) || unit.isVisbile || unit.isDie)
                {
                    continue;
                }

                float distance = Mathf.Abs(trans.position.x - unit.trans.position.x);
                if (distance <= dataCreateUnit.rangeDetect)
                {
                    if (Mathf.Abs(trans.position.y - unit.trans.position.y) <= rangeDetectY)
                    {
                        // The sign test keeps enemies on the side that checkPosXLeftRight points
                        // to: with it at 1, an enemy at x 5 seen from x 0 gives -5 and passes.
                        if ((trans.position.x - unit.trans.position.x) * checkPosXLeftRight < 0 && unit.IsInAttackZone)
                        {
                            if (!unit.IsAttack)
                            {
                                Vector2 posUnitRotation = trans.InverseTransformPoint(unit.trans.position);
                                // For an enemy that is not attacking, the time this unit needs to
                                // reach its lane, scaled by 0.75, is compared with the time the
                                // enemy needs to close the horizontal gap, and the enemy is
                                // skipped if reaching the lane is slower. With local offset (4,
                                // 3), own speed 2 and enemy speed 1, 2 is not above 4, so it is
                                // kept; at offset (1, 3) it is skipped.
                                if ((Mathf.Abs(posUnitRotation.y) / SpeedMove) / 0.75f > Mathf.Abs(posUnitRotation.x) / unit.SpeedMove)
                                {
                                    continue;
                                }
                            }

                            if (unit.dataCreateUnit.unitType == UnitType.Defense)
                            {
                                // Defense-type enemies must also sit within the tighter vertical
                                // attack range.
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
                // Sorting by 2D distance puts the nearest candidate at index 0, and it becomes the
                // tracked target even when it is out of attack range.
                listUnitInRangeDetect.Sort((UnitControl unitA, UnitControl unitB) => Vector2.Distance(trans.position, unitA.trans.position).CompareTo(Vector2.Distance(trans.position, unitB.trans.position)));
                currentUnitTarget = listUnitInRangeDetect[0];

                if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY)
                {
                    // The nearest target becomes the attack target when it is within AttackRange
                    // horizontally, or when this ranged unit is already attacking a unit or the
                    // base, which lets it switch without closing in; either way, base attacking
                    // stops.
                    if (((currentUnitAttack != null || isAttackingBase) && dataCreateUnit.attackType == AttackType.Range) || Math.Abs(trans.position.x - currentUnitTarget.trans.position.x) <= AttackRange)
                    {
                        currentUnitAttack = currentUnitTarget;
                        OnDetectUnitAttack(currentUnitAttack);
                        isAttackingBase = false;
                    }
                }
            }
            else
            {
                currentUnitTarget = null;
            }
        }
        else
        {
            if (currentUnitAttack != null)
            {
                // A held melee target is dropped once it is behind this unit or outside the
                // horizontal or vertical attack range, so the next scan picks a new one.
                if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight > 0 ||
                    Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) >
                    AttackRange || Math.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY)
                {
                    currentUnitAttack = null;
                }
            }
        }
    }

    private void CheckAttack()
    {
        // No cooldown counting or decisions happen while a swing animation runs.
        if (isAttacking)
        {
            return;
        }

        // timeAttack is reset to zero when the attack state is entered, so this counts the time
        // since the last swing began.
        timeAttack += Time.deltaTime;

        if (currentUnitAttack != null && !currentUnitAttack.isDie)
        {
            // With a live target, the unit attacks once it is in locomotion with the cooldown met,
            // and otherwise stands idle in place.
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

    private void DetectBase()
    {
        // The aim point is half a unit past the base on the side checkPosXLeftRight gives, at this
        // unit's own height, so the distance is horizontal: with checkPosXLeftRight at -1, a base
        // at x 10 gives 9.5.
        Vector3 targetBase = new Vector3(posBase.x + 0.5f * checkPosXLeftRight , trans.position.y, posBase.z);
        float distance = Vector2.Distance(trans.position, targetBase);

        if (distance <= AttackRange)
        {
            // In range of the base, a ranged unit with a live tracked enemy keeps moving instead
            // of attacking the base; otherwise the base is attacked once the cooldown allows, and
            // until then the current state is left as it is.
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

    public override void OnAttack()
    {
        // The target is synced before each hit is applied.
        OnSyncState();

        if (isAttackingBase)
        {
            AttackBase();
        }
        else
        {
            AttackUnit(currentUnitAttack);
        }
    }

    public override void OnSyncState()
    {
        if (currentUnitAttack != null)
        {
            // The target is sent as its PhotonView view ID, or as -1 when there is none.
            networkBehaviour.OnSyncState(currentUnitAttack.GetComponent<PhotonView>().viewID);
        }
        else
        {
            networkBehaviour.OnSyncState(-1);
        }
    }

    protected override void AttackUnit(UnitControl unitAttack)
    {
        base.AttackUnit(unitAttack);
        if (!unitAttack) return;

        // Random.value lies between 0 and 1, so with rateBass at 0.1 about one hit in ten stuns
        // the target for timeBass seconds.
        if (UnityEngine.Random.value <= rateBass)
        {
            unitAttack.OnLightState(timeBass);
        }
    }

    public void CheckActionEnd()
    {
        // The unit moves on when there is no live unit target and the base isn't being attacked,
        // or when a ranged unit attacking the base has a tracked enemy; otherwise it idles to wait
        // for the next swing.
        if ((!currentUnitAttack || currentUnitAttack.isDie) && !isAttackingBase
            || isAttackingBase && currentUnitTarget != null && dataCreateUnit.attackType == AttackType.Range)
        {
            OnLocomotionState(false);
        }
        else
        {
            OnLocomotionState(true);
        }
    }

    public void CheckEndDropShieldAction()
    {
        if ((!currentUnitAttack || currentUnitAttack.isDie) && !isAttackingBase
            || isAttackingBase && currentUnitTarget != null && dataCreateUnit.attackType == AttackType.Range)
        {
            // Forcing isIdle to true while walking makes the call below see a change and restart
            // movement through OnLocomotion, which OnLocomotionState would otherwise skip.
            if (CurrentState == locomotionState && !locomotionState.isIdle)
            {
                locomotionState.isIdle = true;
            }

            OnLocomotionState(false);
        }
        else
        {
            OnLocomotionState(true);
        }
    }

    public override void AttackStateMecanimOnEnter()
    {
        base.AttackStateMecanimOnEnter();
        // isAttacking blocks CheckAttack until the exit callback clears it.
        isAttacking = true;
    }

    public override void AttackStateMecanimOnMiddle()
    {
        // The hit lands mid-animation; a suicide unit, already marked dead when the attack state
        // began, then enters the die state.
        OnAttack();
        if (isSuicide)
        {
            GoToState(dieState);
        }
    }

    public override void AttackStateMecanimOnExit()
    {
        base.AttackStateMecanimOnExit();
        isAttacking = false;
        // A stunned or dead unit keeps its state; only a normal swing end re-decides between
        // moving and idling.
        if (CurrentState == lightState) return;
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

    public void DropShieldStateMecanimOnEnter()
    {
        isStart = false;
    }

    public void DropShieldStateMecanimOnExit()
    {
        // After the shield drop animation, the unit re-decides as it does after a swing, unless it
        // is stunned or dead.
        if (CurrentState == lightState) return;
        if (isDie) return;
        CheckEndDropShieldAction();
    }
}
