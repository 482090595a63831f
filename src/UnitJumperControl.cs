/*
 * Drives a jumper unit that spawns airborne and is grounded once its health falls to half. Each
 * frame, UpdateSystem runs a throttled enemy scan. The scan picks the nearest candidate ahead as
 * target, and as attack target when it is inside the attack box. CheckAttack then starts an
 * attack, holds position, or heads for the enemy base. UnitJumperMoveState does the per-frame
 * movement. Animator callbacks apply the hit and choose the next locomotion mode. Damage,
 * knockback and the attack target are relayed through a network behaviour, with targets identified
 * by PhotonView id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

/// <summary>
/// Locomotion state; parent is not serialized and is assigned in UnitJumperControl.Awake. isIdle
/// records whether the last request was to hold position or to advance.
/// </summary>
[Serializable]
public class UnitJumperMoveState : FSMState
{
    [NonSerialized]
    public UnitJumperControl parent;
    public bool isIdle = true;

    /// <summary>
    /// Plain entry only fires the EndAttack trigger and leaves the unit standing; the userData
    /// overload below also chooses idle or moving.
    /// </summary>
    public override void OnEnter()
    {
        parent.isStart = false;
        parent.dataBinding.EndAttack = true;
    }

    /// <summary>
    /// userData must be a boxed bool, true meaning idle; any other value makes the cast throw.
    /// isStart always ends up as the inverse of isIdle.
    /// </summary>
    public override void OnEnter(object userData)
    {
        isIdle = (bool)userData;
        parent.isStart = false;
        parent.dataBinding.EndAttack = true;
        if (isIdle)
        {
            parent.isStart = false;
        }
        else
        {
            parent.isStart = true;
        }
    }

    /// <summary>
    /// Switches between idle and moving while already in this state, without re-entering it, so
    /// EndAttack is not fired again.
    /// </summary>
    public void OnLocomotion(bool _isIdle)
    {
        isIdle = _isIdle;

        if (isIdle)
        {
            parent.isStart = false;
        }
        else
        {
            parent.isStart = true;
        }
    }

    public override void OnUpdate()
    {
        // Move to Base

        Vector3 targetMove = new Vector3(parent.posBase.x + 0.5f * parent.checkPosXLeftRight, parent.trans.position.y, parent.posBase.z);
        // The stand point sits half a unit off posBase on the side given by checkPosXLeftRight, at
        // the unit's own height; e.g. posBase.x 10 with checkPosXLeftRight -1 gives x 9.5.
        // Movement continues while the horizontal gap to it exceeds AttackRange, or for ranged
        // units while a live target exists; otherwise the state switches to idle.
        if (Math.Abs(parent.trans.position.x - targetMove.x) > parent.AttackRange ||
            (parent.dataCreateUnit.attackType == AttackType.Range && parent.currentUnitTarget && !parent.currentUnitTarget.isDie))
        {
            if (parent.currentUnitTarget && !parent.currentUnitTarget.isDie)
            {
                // With a live target more than rangeAttackY away vertically, the unit closes the
                // height gap at half speed, moving straight up or down.
                if (Mathf.Abs(parent.trans.position.y - parent.currentUnitTarget.trans.position.y) > parent.rangeAttackY)
                {
                    Vector3 target = new Vector3(parent.trans.position.x, parent.currentUnitTarget.trans.position.y, parent.trans.position.z);
                    parent.trans.position = Vector3.MoveTowards(parent.trans.position, target, parent.SpeedMove / 2f * Time.deltaTime);
                }

                // Once the target is within AttackRange horizontally, horizontal travel stops for
                // this frame, so the unit does not pass it on the way to the base.
                if (Math.Abs(parent.trans.position.x - parent.currentUnitTarget.trans.position.x) <= parent.AttackRange)
                {
                    return;
                }
            }

            parent.trans.position = Vector3.MoveTowards(parent.trans.position, targetMove, parent.SpeedMove * Time.deltaTime);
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


public class UnitJumperControl : UnitControl
{
    [NonSerialized]
    public UnitJumperDataBinding dataBinding;
    public UnitJumperMoveState locomotionState;
    public UnitJumperLightingState lightState;
    public UnitJumperAttackState attackState;
    public UnitJumperDeadState dieState;

    /// <summary>
    /// Nearest detected enemy ahead; it may still be outside attack reach.
    /// </summary>
    public UnitControl currentUnitTarget;
    /// <summary>
    /// Enemy being attacked; it is set only when inside AttackRange horizontally and rangeAttackY
    /// vertically, either by detection or by being hit.
    /// </summary>
    public UnitControl currentUnitAttack;
    List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();

    /// <summary>
    /// Countdown that limits DetectUnit scans to one per 0.1 seconds.
    /// </summary>
    float timeCheckDetect;

    public bool isFlying = true;
    public float rangeAttackY;
    public float rangeDetectY;
    public Transform transSkeleton;
    public Transform transRotate;
    /// <summary>
    /// True while the landing tween runs; lightning is ignored during that time.
    /// </summary>
    bool isLanding;

    /// <summary>
    /// Losing flight moves the unit from the Flying zone to the Ground zone, which changes the zone
    /// that ListZoneCanAttack checks are made against.
    /// </summary>
    public override ZoneType ZoneActiveType => isFlying ? ZoneType.Flying : ZoneType.Ground;

    public override bool IsAttack => currentUnitAttack != null || isAttackingBase;


    /// <summary>
    /// Each state's parent must be set here before any state callback runs, because that field is
    /// not serialized.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        dataBinding = GetComponent<UnitJumperDataBinding>();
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

    [SpineBone]
    [SerializeField]
    protected string[] gunBoneNameArray;
    [SerializeField]
    protected Bone[] gunHeadBoneArray;
    [NonSerialized]
    public UnitNetworkBehaviour networkBehaviour;
    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
    {
        base.Setup(_dataCreateUnit, posSpawn);

        networkBehaviour = GetComponent<UnitNetworkBehaviour>();

        // Each configured bone name is resolved to a skeleton Bone once, keeping the same indices.
        // Ranged attacks later pick one of them at random as the muzzle.
        gunHeadBoneArray = new Bone[gunBoneNameArray.Length];
        for (int i = 0; i < gunBoneNameArray.Length; i++)
        {
            gunHeadBoneArray[i] = skeletonAnim.skeleton.FindBone(gunBoneNameArray[i]);
        }

        rangeAttackY = _dataCreateUnit.rangeAttackY;
        rangeDetectY = _dataCreateUnit.rangeDetectY;

        // Every spawn starts airborne and moving toward the base, not idle.
        isFlying = true;

        trans.position = posSpawn;
        OnLocomotionState(false);
    }

    public override void OnMissionEnding(BattleResult btRS, bool isLeftWin)
    {
        base.OnMissionEnding(btRS, isLeftWin);

        currentUnitTarget = null;
        currentUnitAttack = null;

        // isLeftWin == IsLeft means this unit's side won. Winners and draws return to locomotion,
        // and losers go straight to the die state.
        if (isLeftWin == IsLeft || btRS == BattleResult.Draw)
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
        {
            return;
        }

        // Re-entering would rerun OnEnter and fire EndAttack again, so when already in locomotion
        // only the idle flag is updated.
        if (CurrentState != locomotionState)
        {
            GoToState(locomotionState, isIdle);
        }
        else
        {
            locomotionState.OnLocomotion(isIdle);
        }
    }

    public override void OnHit(int damageTaken, UnitControl unitAttack = null)
    {
        base.OnHit(damageTaken, unitAttack);

        if (isDie)
        {
            return;
        }

        // The attacker is adopted as attack target only when none is set and it is in an
        // attackable zone inside the attack box. A unit already fighting is therefore not pulled
        // away.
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

        // HP is not reduced here; the amount goes to the network behaviour, and HP changes happen
        // in OnTakeDamage.
        networkBehaviour.OnTakeDamage(damageTaken);
    }

    public override void OnTakeDamage(int damage)
    {
        currentHp -= damage;
        // Multiplying by 1f makes the ratio floating-point, e.g. 75 of 200 HP gives 0.375.
        hpControl.UpdateHp(1f * currentHp / HP);

        if (currentHp <= 0)
        {
            GoToState(dieState);
        }

        // Losing flight is one-way: at or below half HP, e.g. 100 of 200, isFlying and the
        // animator's IsFlying flag are cleared. This also runs on the killing hit.
        if (isFlying && 1f * currentHp / HP <= 0.5f)
        {
            isFlying = false;
            dataBinding.IsFlying = false;
        }
    }

    public override void OnKnockBack(float power, float distanceKnockBack)
    {
        // Flying units ignore knockback; grounded ones relay it to the network behaviour.
        if (!isFlying)
        {
            networkBehaviour.OnKnockBack(power, distanceKnockBack);
        }
    }

    public override void OnDestroyImmediately()
    {
        networkBehaviour.OnDestroyImmediately();
    }

    public override void OnLightState(float timeLight)
    {
        // Lightning is ignored while dead or while the landing tween runs.
        if (isDie || isLanding)
        {
            return;
        }

        GoToState(lightState, timeLight);
    }

    public override void UpdateSystem()
    {
        // Unity's overloaded null check also catches a destroyed object.
        if (!gameObject)
        {
            return;
        }

        base.UpdateSystem();

        // A unit that is dead or in the light state makes no targeting or attack decisions.
        // DetectUnit runs first so that CheckAttack sees this frame's targets.
        if (isDie || CurrentState == lightState)
        {
            return;
        }           

        DetectUnit();
        CheckAttack();
    }

    protected override void AttackUnit(UnitControl unitAttack)
    {
        if (unitAttack == null)
        {
            return;
        }

        // Melee hits land at once; ranged hits land only when the bullet's callback runs.
        if (dataCreateUnit.attackType == AttackType.Melee)
        {
            if (dataCreateUnit.attackTargetType == AttackTargetType.AOE)
            {
                MakeDamageAOE(unitAttack.trans.position);
            }
            else
            {
                unitAttack.OnHit(Damage, this);
            }
        }
        else if (dataCreateUnit.attackType == AttackType.Range)
        {
            // The muzzle is a random gun bone; the integer Random.Range excludes its upper bound,
            // so the index stays inside the array.
            SpawnBullet(gunHeadBoneArray[UnityEngine.Random.Range(0, gunHeadBoneArray.Length)].GetWorldPosition(skeletonAnim.transform), transPrebabBullet.name, unitAttack.transHit.position,
                () =>
                {
                    if (dataCreateUnit.attackTargetType == AttackTargetType.AOE)
                    {
                        MakeDamageAOE(unitAttack.transHit.position);
                    }
                    else
                    {
                        unitAttack.OnHit(Damage, this);
                    }
                });
        }

        SingletonMono<SoundManager>.instance.UnitAttackSFX(dataCreateUnit.nameAttackClipSFX);
    }

    protected override void AttackBase()
    {
        // A melee base attack always damages the base directly, and AOE units add area damage at
        // posBase on top.
        if (dataCreateUnit.attackType == AttackType.Melee)
        {
            logicEnemy.OnTakeDamage(Damage);
            if (dataCreateUnit.attackTargetType == AttackTargetType.AOE)
            {
                MakeDamageAOE(posBase);
            }
        }
        else if (dataCreateUnit.attackType == AttackType.Range)
        {
            // The bullet aims at the base's x, and at the ground anchor's height when one is
            // assigned, otherwise at gunHeadBone's current height.
            SpawnBullet(gunHeadBoneArray[UnityEngine.Random.Range(0, gunHeadBoneArray.Length)].GetWorldPosition(skeletonAnim.transform), transPrebabBullet.name,
                new Vector2(posBase.x, transAnchorGround ? transAnchorGround.position.y: gunHeadBone.GetWorldPosition(skeletonAnim.transform).y),
                () =>
                {
                    logicEnemy.OnTakeDamage(Damage);
                    if (dataCreateUnit.attackTargetType == AttackTargetType.AOE)
                    {
                        MakeDamageAOE(posBase);
                    }
                });
        }

        SingletonMono<SoundManager>.instance.UnitAttackSFX(dataCreateUnit.nameAttackClipSFX);
    }

    void DetectUnit()
    {
        // Scans run only inside the attack zone and at most once every 0.1 seconds.
        if (!IsInAttackZone)
        {
            return;
        }

        {
            timeCheckDetect -= Time.deltaTime;
            if (timeCheckDetect < 0)
            {
                timeCheckDetect = 0.1f;
                // A full rescan happens when there is no live attack target, and always for ranged
                // units, so they can switch enemies. Melee units otherwise keep their attack
                // target and only check that it is still reachable.
                if (currentUnitAttack == null || currentUnitAttack.isDie || dataCreateUnit.attackType == AttackType.Range)
                {
                    listUnitInRangeDetect.Clear();

                    foreach (var childUnit in listUnitEnemy)
                    {
                        // Skips units outside attackable zones, units with isVisbile set, and dead
                        // units.
                        if (!ListZoneCanAttack.Contains(childUnit.ZoneActiveType) || childUnit.isVisbile || childUnit.isDie)
                        {
                            continue;
                        }

                        var distance = Mathf.Abs(trans.position.x - childUnit.trans.position.x);
                        if (distance <= dataCreateUnit.rangeDetect) //Detect
                        {
                            if (Mathf.Abs(trans.position.y - childUnit.trans.position.y) <= rangeDetectY)
                            {
                                // The sign test keeps only enemies ahead. With checkPosXLeftRight
                                // 1 and self at x 0, an enemy at x 3 gives (0 - 3) * 1 = -3 < 0
                                // and counts; an enemy at x -3 gives 3 and is behind.
                                if ((trans.position.x - childUnit.trans.position.x) * checkPosXLeftRight < 0 && childUnit.IsInAttackZone)
                                {
                                    // Every enemy inside the detection box is reported, even if a
                                    // later filter drops it as a candidate.
                                    OnDetectUnitTarget(childUnit);

                                    if (!childUnit.IsAttack)
                                    {
                                        // For an enemy that is not attacking, this compares the
                                        // time this unit needs for the vertical gap at 75% speed
                                        // with the enemy's time for the horizontal gap. With a
                                        // local offset of (3, 3) and both speeds 2: 3 / 2 / 0.75 =
                                        // 2 > 1.5, so it is skipped. With (4, 3) both sides are 2
                                        // and it stays.
                                        var posR = trans.InverseTransformPoint(childUnit.trans.position);
                                        if (Mathf.Abs(posR.y) / SpeedMove / 0.75f > Mathf.Abs(posR.x) / childUnit.SpeedMove)
                                        {
                                            continue;
                                        }
                                    }

                                    // Defense units are candidates only when already within attack
                                    // height.
                                    if (childUnit.dataCreateUnit.unitType == UnitType.Defense)
                                    {
                                        if (Mathf.Abs(childUnit.trans.position.y - trans.position.y) > rangeAttackY)
                                        {
                                            continue;
                                        }
                                    }

                                    listUnitInRangeDetect.Add(childUnit);
                                }
                            }
                        }
                    }

                    if (listUnitInRangeDetect.Count > 0)
                    {
                        // Candidates are ordered by straight-line distance, so the nearest becomes
                        // the target.
                        listUnitInRangeDetect.Sort((unitA, unitB) =>
                        {
                            return Vector2.Distance(trans.position, unitA.trans.position).CompareTo(Vector2.Distance(trans.position, unitB.trans.position));
                        });

                        currentUnitTarget = listUnitInRangeDetect[0];

                        // Within both AttackRange and rangeAttackY, the target also becomes the
                        // attack target and base attacks stop.
                        if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY && Math.Abs(trans.position.x - currentUnitTarget.trans.position.x) <= AttackRange)
                        {
                            currentUnitAttack = currentUnitTarget;
                            OnDetectUnitAttack(currentUnitAttack);

                            isAttackingBase = false;
                        }
                        else
                        {
                            // Otherwise a ranged unit abandons a base attack to move on, or drops
                            // a different live attack target.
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
                        // An empty scan clears only the target; the attack target is kept.
                        currentUnitTarget = null;
                    }
                }
                else if (currentUnitAttack != null)
                {
                    // A kept melee attack target is dropped, and the change synced, once it is
                    // behind, beyond AttackRange, or beyond rangeAttackY.
                    if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight > 0 || Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange || Mathf.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY)
                    {
                        currentUnitAttack = null;
                        OnSyncState();
                    }
                }
            }
        }
    }

    void CheckAttack()
    {
        // No decisions are made while an attack animation runs, and the cooldown does not advance
        // then.
        if (isAttacking)
        {
            return;
        }

        timeAttack += Time.deltaTime;
        if (currentUnitAttack != null && !currentUnitAttack.isDie)
        {
            // An attack starts only from locomotion, once the cooldown reaches AttackSpeed; until
            // then the unit holds position in idle.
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
        // targetMove copies the unit's own y, so this distance equals the horizontal gap to the
        // base stand point.
        Vector3 targetMove = new Vector3(posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, posBase.z);
        if (Vector2.Distance(trans.position, targetMove) <= AttackRange)
        {
            // A ranged unit near the base that has a live target keeps moving instead of hitting
            // the base.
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
        // The current attack target is synced before each hit is applied.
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
            // The attack target is sent as its PhotonView id, and -1 means none.
            networkBehaviour.OnSyncState(currentUnitAttack.GetComponent<PhotonView>().viewID);
        }
        else
        {
            networkBehaviour.OnSyncState(-1);
        }
    }

    public override void OnDead()
    {
        base.OnDead();
        dataBinding.Die = true;
    }

    public override void SetUnitAttackTarget(UnitControl unitControl)
    {
        if(currentUnitAttack != unitControl)
        {
            currentUnitAttack = unitControl;
        }
    }

    public void CheckActionEnd()
    {
        // The unit resumes moving when there is nothing live to attack and no base attack, or when
        // a ranged unit attacking the base has a target. Otherwise it idles, leaving CheckAttack
        // to start the next attack after the cooldown.
        if ((!currentUnitAttack || currentUnitAttack.isDie) && (!isAttackingBase) || (isAttackingBase && currentUnitTarget != null && dataCreateUnit.attackType == AttackType.Range))
        {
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
        // Setting isAttacking pauses CheckAttack until the exit callback clears it.
        isAttacking = true;
    }

    public override void AttackStateMecanimOnMiddle()
    {
        // The hit is applied at the animation's middle callback, not on entry.
        OnAttack();
    }

    public override void AttackStateMecanimOnExit()
    {
        base.AttackStateMecanimOnExit();
        isAttacking = false;
        // No follow-up is chosen if lightning interrupted the attack or the unit has died.
        if (CurrentState == lightState)
        {
            return;
        }

        if(isDie)
        {
            return;
        }

        CheckActionEnd();
    }

    public void LandingStateMecanimOnEnter()
    {
        // Stops tweens on the unit's transform and stops movement, then lowers the skeleton to
        // local y 0 over one second. Only when that finishes does the Landing trigger fire and
        // lightning become possible again.
        trans.DOKill();
        isStart = false;
        isLanding = true;
        transSkeleton.DOLocalMove(new Vector2(transSkeleton.localPosition.x, 0), 1f).SetEase(Ease.Linear).OnUpdate(() =>
        {
        })
            .OnComplete(() =>
            {
                dataBinding.Landing = true;
                isLanding = false;
            });
    }

    public void LandingStateMecanimOnExit()
    {
        // Same guard as on attack exit, then picks idle or moving.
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
