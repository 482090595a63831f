/*
 * Controls a suicide biker that rides toward the enemy base, picks off nearby enemy units, and
 * gets faster and stronger after a head-up animation. Each UpdateSystem runs DetectUnit to choose
 * a target and an attack target, then CheckAttack to decide between attacking, idling or moving,
 * while the locomotion state does the actual movement. Attacks are gated by timeAttack, which the
 * attack state resets. The animation's middle event deals the hit and then sends the biker into
 * its dead state. Damage and movement go through networkBehaviour, and the target's PhotonView id
 * is synced before each attack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitBikerControl : UnitControl
{
	[NonSerialized]
	public UnitBikerDataBiding dataBinding;

	public UnitBikerLocomotionState locomotionState;

	public UnitBikerLightState lightState;

	public UnitBikerAttackState attackState;

	public UnitBikerDeadState dieState;

	/// <summary>
	/// currentUnitTarget is the nearest detected enemy the biker steers toward; currentUnitAttack
	/// is the unit it will actually hit.
	/// </summary>
	public UnitControl currentUnitTarget;

	public UnitControl currentUnitAttack;

	private float timeCheckDetect;

	public float rangeAttackY;

	public float rangeDetectY;

	/// <summary>
	/// Ensures the HeadUp trigger fires only once per life.
	/// </summary>
	private bool isHeadUp;

	private float timer;

	[NonSerialized]
	public UnitNetworkBehaviour networkBehaviour;

	private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();

	/// <summary>
	/// Multipliers on speed and damage; they stay at 1 until the head-up animation exits.
	/// </summary>
	private float originSpeed = 1f;

	private float originDamage = 1f;

	[SerializeField]
	private float speedIncrease = 1.5f;

	[SerializeField]
	private float damageIncrease = 1.3f;

	[SerializeField]
	private float timeHeadUp = 3f;

	/// <summary>
	/// For example, base damage 25 after head-up gives floor(25 × 1.3) = 32.
	/// </summary>
	public override int Damage => Mathf.FloorToInt(base.Damage * originDamage);

	public override float SpeedMove => base.SpeedMove * originSpeed;

	public override bool IsAttack
	{
		// Counts as attacking whenever an attack target exists; otherwise it reports whether the
		// biker is attacking the base.
		get
		{
			if (!currentUnitAttack)
			{
				return isAttackingBase;
			}
			return true;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		dataBinding = GetComponent<UnitBikerDataBiding>();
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
		networkBehaviour = GetComponent<UnitNetworkBehaviour>();
		// Marks the unit so that its first attack hit also kills it.
		isSuicide = true;
		rangeAttackY = _dataCreateUnit.rangeAttackY;
		rangeDetectY = _dataCreateUnit.rangeDetectY;
		trans.position = posSpawn;
		OnLocomotionState(isIdle: false);
	}

	public override void OnMissionEnding(BattleResult btRs, bool isLeftWin)
	{
		base.OnMissionEnding(btRs, isLeftWin);
		currentUnitTarget = null;
		currentUnitAttack = null;
		// The biker keeps riding when its own side won or the battle was a draw, and dies
		// otherwise.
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
		if (isDie)
		{
			return;
		}
		// Entering passes isIdle as userData; when already in locomotion it only toggles idle or
		// moving, and only if that value changes.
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
		if (!isDie)
		{
			// Uses a box check, AttackRange on x and rangeAttackY on y, and adopts the attacker
			// only when no attack target is held.
			if (unitAttack && !currentUnitAttack && ListZoneCanAttack.Contains(unitAttack.ZoneActiveType) && Math.Abs(trans.position.x - unitAttack.trans.position.x) <= AttackRange && Math.Abs(trans.position.y - unitAttack.trans.position.y) <= rangeAttackY)
			{
				currentUnitAttack = unitAttack;
			}
			networkBehaviour.OnTakeDamage(damageTaken);
		}
	}

	public override void OnTakeDamage(int damage)
	{
		currentHp -= damage;
		hpControl.UpdateHp((float)currentHp / HP);
		// The state check keeps hits taken after death from entering dieState again.
		if (currentHp <= 0 && CurrentState != dieState)
		{
			GoToState(dieState);
		}
	}

	public override void OnKnockBack(float power, float distanceKnockBack)
	{
		networkBehaviour.OnKnockBack(power, distanceKnockBack);
	}

	public override void OnDestroyImmediately()
	{
		networkBehaviour.OnDestroyImmediately();
	}

	public override void OnLightState(float timeLight)
	{
		if (!isDie)
		{
			GoToState(lightState, timeLight);
		}
	}

	public override void UpdateSystem()
	{
		if (!base.gameObject)
		{
			return;
		}
		base.UpdateSystem();
		if (!isDie)
		{
			DetectUnit();
			CheckAttack();
			timer += Time.deltaTime;
			// After timeHeadUp seconds alive, for example 3, the HeadUp trigger fires; the boosts
			// apply only when that animation exits.
			if (timer >= timeHeadUp && !isHeadUp)
			{
				isHeadUp = true;
				dataBinding.HeadUp = true;
			}
		}
	}

	private void DetectUnit()
	{
		// Detection runs only while the biker itself is in an attack zone.
		if (!IsInAttackZone)
		{
			return;
		}
		timeCheckDetect -= Time.deltaTime;
		if (timeCheckDetect < 0f)
		{
			// Rescans every 0.1 s instead of every frame.
			timeCheckDetect = 0.1f;
			if (currentUnitAttack)
			{
				// The target is dropped when (own x − target x) × checkPosXLeftRight is positive,
				// or when it is beyond AttackRange on x or rangeAttackY on y.
				if ((trans.position.x - currentUnitAttack.trans.position.x) * checkPosXLeftRight > 0f || Math.Abs(trans.position.x - currentUnitAttack.trans.position.x) > AttackRange || Math.Abs(trans.position.y - currentUnitAttack.trans.position.y) > rangeAttackY)
				{
					currentUnitAttack = null;
				}
			}
			else if (!currentUnitAttack || currentUnitAttack.isDie || dataCreateUnit.attackType == global::AttackType.Range)
			{
				// This branch runs only when there is no attack target, since a held target is
				// handled above.
				listUnitInRangeDetect.Clear();
				foreach (UnitControl item in listUnitEnemy)
				{
					if (!ListZoneCanAttack.Contains(item.ZoneActiveType) || item.isVisbile || item.isDie)
					{
						continue;
					}
					float distanceX = Mathf.Abs(trans.position.x - item.trans.position.x);
					// Valid targets lie within rangeDetect on x and rangeDetectY on y, on the side
					// where (own x − item x) × checkPosXLeftRight is negative, and must be in an
					// attack zone.
					if (distanceX > dataCreateUnit.rangeDetect || Mathf.Abs(trans.position.y - item.trans.position.y) > rangeDetectY || (trans.position.x - item.trans.position.x) * checkPosXLeftRight >= 0f || !item.IsInAttackZone)
					{
						continue;
					}
					OnDetectUnitTarget(item);
					if (!item.IsAttack)
					{
						Vector2 posRelative = trans.InverseTransformPoint(item.trans.position);
						// A non-attacking unit is skipped when lining up vertically would take
						// longer than the unit needs to cross the horizontal gap. For example, |y|
						// 1.5 at speed 2 gives 1.5 / 2 / 0.75 = 1.0, and |x| 3 at unit speed 2
						// gives 1.5; since 1.0 is not greater than 1.5, the unit is kept.
						if (Mathf.Abs(posRelative.y) / SpeedMove / 0.75f > Mathf.Abs(posRelative.x) / item.SpeedMove)
						{
							continue;
						}
					}
					// Defense units must also be within the tighter rangeAttackY vertically.
					if (item.dataCreateUnit.unitType == UnitType.Defense && Mathf.Abs(item.trans.position.y - trans.position.y) > rangeAttackY)
					{
						continue;
					}
					listUnitInRangeDetect.Add(item);
				}
				if (listUnitInRangeDetect.Count > 0)
				{
					// Sorted nearest first by straight-line distance.
					listUnitInRangeDetect.Sort((UnitControl unitA, UnitControl unitB) => Vector2.Distance(trans.position, unitA.trans.position).CompareTo(Vector2.Distance(trans.position, unitB.trans.position)));
					currentUnitTarget = listUnitInRangeDetect[0];
					// The nearest unit becomes the attack target when it is within rangeAttackY on
					// y and either within AttackRange on x or the biker is ranged and already
					// attacking something; the base attack is then dropped.
					if (Mathf.Abs(trans.position.y - currentUnitTarget.trans.position.y) <= rangeAttackY && (((currentUnitAttack || isAttackingBase) && dataCreateUnit.attackType == global::AttackType.Range) || Math.Abs(trans.position.x - currentUnitTarget.trans.position.x) <= AttackRange))
					{
						currentUnitAttack = currentUnitTarget;
						OnDetectUnitAttack(currentUnitAttack);
						isAttackingBase = false;
					}
				}
				else
				{
					currentUnitTarget = null;
				}
			}
		}
	}

	private void CheckAttack()
	{
		// Attack timer is frozen while the attack animation plays or the biker is stunned.
		if (isAttacking || CurrentState == lightState)
		{
			return;
		}
		// timeAttack counts up from the reset done by the attack state, so AttackSpeed works as a
		// cooldown in seconds.
		timeAttack += Time.deltaTime;
		if (currentUnitAttack && !currentUnitAttack.isDie)
		{
			if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
			{
				GoToState(attackState);
				isAttackingBase = false;
			}
			else
			{
				// With a target but still cooling down, or outside locomotion, the biker waits
				// idle.
				OnLocomotionState(isIdle: true);
			}
		}
		else
		{
			DetectBase();
		}
	}

	private void DetectBase()
	{
		// The base attack point is 0.5 units off posBase.x toward checkPosXLeftRight, at the
		// biker's own y. With posBase.x 8 and checkPosXLeftRight -1 it is 7.5, so the distance is
		// purely horizontal.
		Vector3 posBaseAttack = new Vector3(posBase.x + 0.5f * checkPosXLeftRight, trans.position.y, posBase.z);
		float distance = Vector2.Distance(trans.position, posBaseAttack);
		if (distance <= AttackRange)
		{
			// A ranged biker with a living target keeps moving instead of hitting the base.
			if (currentUnitTarget && !currentUnitTarget.isDie && dataCreateUnit.attackType == global::AttackType.Range)
			{
				OnLocomotionState(isIdle: false);
			}
			else if (CurrentState == locomotionState && timeAttack >= AttackSpeed)
			{
				isAttackingBase = true;
				GoToState(attackState);
			}
		}
		else
		{
			OnLocomotionState(isIdle: false);
		}
	}

	public override void OnAttack()
	{
		OnSyncState();
		// isAttackingBase was set when the attack state was entered, so the hit goes where the
		// attack was aimed.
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
		if (currentUnitAttack)
		{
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
		if (currentUnitAttack != unitControl)
		{
			currentUnitAttack = unitControl;
		}
	}

	public void CheckActionEnd()
	{
		// With no live target and no base attack, it rides on. A ranged biker hitting the base
		// while it has a target also rides on. Otherwise it waits idle for the next attack.
		if ((!currentUnitAttack || currentUnitAttack.isDie) && !isAttackingBase)
		{
			OnLocomotionState(isIdle: false);
		}
		else if (isAttackingBase && currentUnitTarget && dataCreateUnit.attackType == global::AttackType.Range)
		{
			OnLocomotionState(isIdle: false);
		}
		else
		{
			OnLocomotionState(isIdle: true);
		}
	}

	public override void AttackStateMecanimOnEnter()
	{
		base.AttackStateMecanimOnEnter();
		isAttacking = true;
	}

	public override void AttackStateMecanimOnMiddle()
	{
		OnAttack();
		// Because isSuicide is set in Setup, each biker lands one hit and then dies.
		if (isSuicide && CurrentState != dieState)
		{
			GoToState(dieState);
		}
	}

	public override void AttackStateMecanimOnExit()
	{
		base.AttackStateMecanimOnExit();
		isAttacking = false;
		// The next action is chosen only when the biker is alive and not in lightState, which
		// calls CheckActionEnd itself when it ends.
		if (CurrentState != lightState && !isDie)
		{
			CheckActionEnd();
		}
	}

	/// <summary>
	/// Empty overrides, so the base class's versions of these hooks don't run for the biker.
	/// </summary>
	public override void LightingStateMecanimOnEnter()
	{
	}

	public override void LightingStateMecanimOnExit()
	{
	}

	public void HeadUpStateMecanimOnEnter()
	{
		dataBinding.IsHeadingUp = true;
	}

	public void HeadUpStateMecanimOnExit()
	{
		dataBinding.IsHeadingUp = false;
		// After head-up, both the animation speed and the movement speed use speedIncrease, and
		// damage uses damageIncrease.
		animator.speed = speedIncrease;
		originSpeed = speedIncrease;
		originDamage = damageIncrease;
	}
}
