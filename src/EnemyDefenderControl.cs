/*
 * Drives a shielded enemy unit through four FSM states. Unless the unit is dead or stunned,
 * UpdateSystem runs DetectUnit every 0.1 s to pick the nearest reachable enemy as target, and as
 * attack target when it is in range. CheckAttack then enters the attack state once timeAttack
 * reaches AttackSpeed, or falls back to the base. Animator callbacks close the loop: the attack's
 * middle deals damage, and its exit calls CheckActionEnd to choose moving or idling. While the
 * shield holds, ranged or sourceless hits are scaled down.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyDefenderControl : UnitControl
{
    [System.NonSerialized]
    public EnemyDefenderDataBinding dataBinding;

    public EnemyDefenderLocomotionState locomotionState;
    public EnemyDefenderLightingState lightState;
    public EnemyDefenderAttackState attackState;
    public EnemyDefenderDieState dieState;


    /// <summary>
    /// Nearest valid enemy found by DetectUnit; it may still be out of attack range.
    /// </summary>
    public UnitControl currentUnitTarget;
    /// <summary>
    /// The unit OnAttack strikes, unless the base is being attacked.
    /// </summary>
    public UnitControl currentUnitAttack;
    private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();
    /// <summary>
    /// Countdown to the next detection pass; it starts at zero, so the first pass runs on the first
    /// update in the zone.
    /// </summary>
    float timeCheckDetect = 0f;

    public override bool IsAttack { get => currentUnitAttack != null || isAttackingBase; }

    public float rangeAttackY;
    public float rangeDetectY;



    /// <summary>
    /// Khiên
    /// </summary>
    public bool isShield;
    [SerializeField]
    private float rateDecreaseDamage = 0.05f; // tỉ lệ giảm sát thương khi còn khiên
    [SerializeField]
    private float rateHpDropShield = 0.8f; // tỉ lệ máu tụt khiên
    [SerializeField]
    private float rateBass = 0.1f;
    [SerializeField]
    private float timeBass = 0.2f;


    /// <summary>
    /// Thời gian đi lại
    /// </summary>
    float minTimeMove;
    float maxTimeMove;
    float minTimeWait;
    float maxTimeWait;
    [System.NonSerialized]
    public bool isWaitingToMove = false;

    protected override void Awake()
    {
        base.Awake();
        dataBinding = GetComponent<EnemyDefenderDataBinding>();
        dataBinding.Setup(animator);



        // khơi tạo isShield
        isShield = true;

        // khởi tạo chuyển động
        AddState(locomotionState);
        locomotionState.parent = this;

        // khởi tạo ánh sáng
        AddState(lightState);
        lightState.parent = this;

        //khởi tạo đánh
        AddState(attackState);
        attackState.parent = this;

        AddState(dieState);
        dieState.parent = this;
    }

    /// <summary>
    /// The cast needs a DataCreateEnemy. Copies the random move and wait bounds, then enters
    /// locomotion, idle if isForceIdle is set.
    /// </summary>
    public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
    {
        base.Setup(_dataCreateUnit, posSpawn);
        DataCreateEnemy data = (DataCreateEnemy)_dataCreateUnit;
        minTimeMove = data.minTimeMove;
        maxTimeMove = data.maxTimeMove;
        minTimeWait = data.minTimeWait;
        maxTimeWait = data.maxTimeWait;
        rangeAttackY = _dataCreateUnit.rangeAttackY;
        rangeDetectY = _dataCreateUnit.rangeDetectY;
        trans.position = posSpawn;


        OnLocomotionState(data.isForceIdle);
    }

    /// <summary>
    /// Targets are cleared first. The winning side, or either side on a draw, returns to
    /// locomotion; the loser dies.
    /// </summary>
    public override void OnMissionEnding(BattleResult btRs, bool isLeftWin)
    {
        base.OnMissionEnding(btRs, isLeftWin);
        currentUnitTarget = null;
        currentUnitAttack = null;
        if (isLeftWin == IsLeft || btRs == BattleResult.Draw)
        {
            GoToState(locomotionState);
        }
        else
        {
            GoToState(dieState);
        }
    }
    public float GetTimeMove()
    {
        return Random.Range(minTimeMove, maxTimeMove);
    }

    public float GetTimeWait()
    {
        return Random.Range(minTimeWait, maxTimeWait);
    }


    /// <summary>
    /// Chuyển déng, nếu truyền vào true thì sẽ đứng im
    /// </summary>

    public override void OnLocomotionState(bool isIdle)
    {
        if (isDie) return;
        if (CurrentState != locomotionState)
        {
            GoToState(locomotionState, isIdle);
        }
        else
        {
            if (locomotionState.isIdle != isIdle)
            {
                locomotionState.OnLocomotion(isIdle);
            }
        }
    }


    /// <summary>
    /// Damage is cut only while shielded and when the hit is ranged or has no attacker. E.g. 40
    /// damage at rate 0.05 gives CeilToInt(2.0) = 2, and any positive hit costs at least 1.
    /// </summary>
    public override void OnHit(int damageTaken, UnitControl unitAttack = null)
    {
        base.OnHit(damageTaken, unitAttack);
        if (isDie) return;
        //Damaged here
        float rate = isShield && (unitAttack == null || unitAttack.dataCreateUnit.attackType == AttackType.Range) ? rateDecreaseDamage : 1f;
        // An attacker in a zone this unit may attack becomes the attack target if none is set and
        // it is within AttackRange in x and rangeAttackY in y.
        if (unitAttack != null && currentUnitAttack == null && ListZoneCanAttack.Contains(unitAttack.ZoneActiveType))
        {
            if (Mathf.Abs(trans.position.x - unitAttack.trans.position.x) <= AttackRange)
            {
                if (Mathf.Abs(trans.position.y - unitAttack.trans.position.y) <= rangeAttackY)
                {
                    currentUnitAttack = unitAttack;
                }
            }

        }
        currentHp -= Mathf.CeilToInt(rate * damageTaken);
        hpControl.UpdateHp((float)currentHp / HP);
        if (currentHp <= 0)
        {
            GoToState(dieState);
        }
        else
        {
            // The shield drops only once, when health is at or below rateHpDropShield of the
            // maximum. E.g. HP 100 at 0.8 drops it at 80 or less.
            if (isShield && ((float)currentHp / HP) <= rateHpDropShield)
            {
                isShield = false;
                dataBinding.DropShield = true;
            }
        }
    }




    /// <summary>
    /// ánh sáng
    /// </summary>
    public override void OnLightState(float timeLight)
    {
        if (isDie) return;
        GoToState(lightState, timeLight);
    }






    public override void UpdateSystem()
    {
        base.UpdateSystem();
        // A stunned unit keeps its targets but neither rescans nor starts attacks.
        if (isDie || CurrentState == lightState) return;
        DetectUnit();
        CheckAttack();
    }


    private void DetectUnit()
    {
        if (!IsInAttackZone) return; // nếu không trong vùng sẵn sàng đánh thì không check hành động
        timeCheckDetect -= Time.deltaTime;
        if (timeCheckDetect < 0f)
        {
            timeCheckDetect = 0.1f;
            // Ai là đích đến
            if (currentUnitAttack == null || currentUnitAttack.isDie || dataCreateUnit.attackType == AttackType.Range)
            {
                listUnitInRangeDetect.Clear();
                foreach (UnitControl unit in listUnitEnemy)
                {
                    // The first scan with any enemy listed clears forceIdle and starts moving,
                    // whether or not that enemy qualifies.
                    if (forceIdle)
                    {
                        forceIdle = false;
                        OnLocomotionState(false);
                    }
                    if (!ListZoneCanAttack.Contains(unit.ZoneActiveType) || unit.isVisbile || unit.isDie) continue;
                    float distanceX = Mathf.Abs(trans.position.x - unit.trans.position.x);
                    if (distanceX <= dataCreateUnit.rangeDetect)
                    {
                        if (Mathf.Abs(trans.position.y - unit.trans.position.y) <= rangeDetectY)
                        {
                            // Keeps only enemies ahead. With checkPosXLeftRight 1 and this unit at
                            // x 0, an enemy at x 3 gives -3 and passes; one at x -3 gives 3 and is
                            // skipped.
                            if ((trans.position.x - unit.trans.position.x) * checkPosXLeftRight < 0f && unit.IsInAttackZone)
                            {

                                if (!unit.IsAttack)
                                {

                                    // tính toán thời gian di chuyển xem nên đánh cái nào trc
                                    // tính toán panh lại thì sẽ mất thời gian cho đoạn Y, còn vẫn giữ tốc độ di chuyển thì chỉ giảm  45% đến 50%  tốc độ di chuyển (do y di chuyển ngầm nên giahr định s0)
                                    Vector2 posRelative = trans.InverseTransformPoint(unit.trans.position);
                                    // thời giạn đánh mục tiêu 1 và đích đến là Y
                                    if ((Mathf.Abs(posRelative.y) / SpeedMove / 0.75f) > (Mathf.Abs(posRelative.x) / unit.SpeedMove))
                                    {
                                        continue;
                                    }

                                }

                                if (unit.dataCreateUnit.unitType == UnitType.Defense)
                                {
                                    if (Mathf.Abs((unit.trans.position.y - trans.position.y)) > rangeAttackY)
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
                    listUnitInRangeDetect.Sort((unitA, unitB) => Vector2.Distance(trans.position, unitA.trans.position).CompareTo(Vector2.Distance(trans.position, unitB.trans.position)));
                    currentUnitTarget = listUnitInRangeDetect[0];
                    if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY)
                    {
                        // It becomes the attack target when it is within AttackRange in x. A
                        // ranged unit already attacking something or the base also takes it, which
                        // lets it retarget mid-fight.
                        if (((currentUnitAttack != null || isAttackingBase) && dataCreateUnit.attackType == AttackType.Range) || System.Math.Abs(currentUnitTarget.trans.position.x - trans.position.x) <= AttackRange)
                        {
                            currentUnitAttack = currentUnitTarget;
                            OnDetectUnitAttack(currentUnitAttack);
                            isAttackingBase = false;
                        }
                    }
                    else
                    {
                        // The nearest enemy is out of attack range in y. A ranged unit stops
                        // attacking the base and moves, or drops a different current attack
                        // target.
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
                    currentUnitTarget = null;
                }
            }
            // nếu có end sẵn thì phải xác định xem mục tiêu nằm đúng vị trí và có sẵn dug
            else
            {
                // A melee unit with a live attack target drops it when the target is behind,
                // beyond AttackRange in x or rangeAttackY in y, or outside its attack zone.
                if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight > 0f || Mathf.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange || Mathf.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY || !currentUnitAttack.IsInAttackZone)
                {
                    currentUnitAttack = null;
                }
            }

        }
    }
    // nếu có đích đến => nếu ở trong vùng xác định đích đến thì tiến hành tản công

    private void CheckAttack()
    {
        // No new attack starts while an attack animation runs or while forced idle; timeAttack
        // builds up between attacks.
        if (isAttacking || forceIdle) return;

        timeAttack += Time.deltaTime;
        // nếu có unit enemy
        if (currentUnitAttack != null && !currentUnitAttack.isDie)
        {
            // It attacks only from locomotion once AttackSpeed seconds have passed; otherwise it
            // idles in place to wait.
            if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
            {
                GoToState(attackState);
                isAttackingBase = false;
            }
            else
            {
                // Cập nhật lại hành động
                OnLocomotionState(true);
            }
        }
        else
        {
            DetectBase();
        }
    }

    /// <summary>
    /// Measures 2D distance to a point half a unit past posBase toward checkPosXLeftRight, at the
    /// unit's own y. Out of range the unit walks. In range it attacks the base after the cooldown,
    /// unless it is ranged with a live target, in which case it moves on instead.
    /// </summary>
    private void DetectBase()
    {
        Vector3 posBaseAttack = new Vector3(posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, posBase.z);
        float rangeAttack = Vector2.Distance(trans.position, posBaseAttack);
        if (rangeAttack <= AttackRange)
        {
            // base quá giá vũ khí đánh xa và có unit mục tiêu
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
        if (isAttackingBase) AttackBase();
        else AttackUnit(currentUnitAttack);
    }

    /// <summary>
    /// After the base hit, a live victim is stunned for timeBass seconds with chance rateBass; 0.1
    /// gives about one hit in ten.
    /// </summary>
    protected override void AttackUnit(UnitControl unitAttack)
    {
        base.AttackUnit(unitAttack);
        if (!unitAttack) return;

        if (Random.value <= rateBass)
        {
            unitAttack.OnLightState(timeBass);
        }
    }

    /// <summary>
    /// Picks the next action after an attack or a stun. It moves when there is no live attack
    /// target and no base attack, or when a ranged unit attacking the base has a target. Otherwise
    /// it idles until the next attack.
    /// </summary>
    public void CheckActionEnd()
    {
        if ((!currentUnitAttack || currentUnitAttack.isDie) && !isAttackingBase)
        {
            OnLocomotionState(false);
        }
        else if (isAttackingBase && currentUnitTarget != null && dataCreateUnit.attackType == AttackType.Range)
        {
            OnLocomotionState(false);
        }
        else
        {
            // Cập nhật lại hành động
            OnLocomotionState(true);
        }
    }

    /// <summary>
    /// check trạng thái thả khiên
    /// </summary>
    public void CheckEndDropShieldAction()
    {
        isWaitingToMove = false;
        OnLocomotionState(true);
    }

    public override void AttackStateMecanimOnEnter()
    {
        base.AttackStateMecanimOnEnter();
        isAttacking = true;
    }
    public override void AttackStateMecanimOnMiddle()
    {
        // Damage lands at the animation's middle; a suicide unit then enters the die state.
        OnAttack();
        if (isSuicide) //unit tự hủy nếu là suicide
        {
            GoToState(dieState);
        }

    }

    public override void AttackStateMecanimOnExit()
    {
        base.AttackStateMecanimOnExit();
        isAttacking = false;
        // While stunned, CheckActionEnd is skipped, since the lighting state calls it when the
        // stun ends.
        if (CurrentState == lightState)
        {
            return;
        }
        if (isDie) return;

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
        if (CurrentState == lightState)
        {
            return;
        }
        if (isDie) return;
        CheckEndDropShieldAction();
    }



}
