/*
 * Runs a stationary bazooka unit that drops in from above, loses its own HP over a set lifetime,
 * and fires area-damage rockets at the unit that hit it. Setup tweens the unit down from y = 3 to
 * its spawn point, and only when the tween completes does it sync an empty target and enter idle.
 * UpdateSystem deducts a fixed HP chunk each second through OnHit. OnHit also picks the first
 * in-range attacker as the target. The attack animation's middle event shoots the rocket, and its
 * exit returns to idle unless the unit is dead.
 */
using DG.Tweening;
using PathologicalGames;
using System;
using UnityEngine;
public class AIBazookaControl : UnitControl
{
	[NonSerialized]
	public AIBazookaDataBinding dataBinding;

	public AIBazookaIdleState idleState;

	public AIBazookaAttackState attackState;

	public AIBazookaDeadState deadState;

	private int hpLostPerSecond;

	private float timer;

	public UnitControl currentUnitAttack;

	[SerializeField]
	private Transform transSpawnRocket;

	[SerializeField]
	private Transform transPosDirectionA;

	[SerializeField]
	private Transform transPosdirectionB;

	[NonSerialized]
	public UnitNetworkBehaviour networkBehaviour;

	public float timeLife = 10f;

	protected override void Awake()
	{
		base.Awake();
		AddState(idleState);
		idleState.parent = this;
		AddState(attackState);
		attackState.parent = this;
		AddState(deadState);
		deadState.parent = this;
	}

	public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
	{
		base.Setup(_dataCreateUnit, posSpawn);
		networkBehaviour = GetComponent<UnitNetworkBehaviour>();
		dataBinding = GetComponent<AIBazookaDataBinding>();
		dataBinding.Setup(animator);
		// The per-second loss is HP divided by timeLife, floored, so the unit drains in about
		// timeLife ticks: HP 250 and timeLife 10 give 25 per second. HP 5 would floor to 0, so the
		// clamp below raises it to 1.
		hpLostPerSecond = Mathf.FloorToInt((float)HP / (timeLife / 1f));
		if (hpLostPerSecond < 1)
		{
			hpLostPerSecond = 1;
		}
		trans.position = new Vector2(posSpawn.x, 3f);
		trans.DOMove(posSpawn, 0.5f).OnComplete(delegate
		{
			networkBehaviour.OnSyncState(-1);
			GoToState(idleState);
		});
	}

	public override void UpdateSystem()
	{
		if (!base.gameObject)
		{
			return;
		}
		base.UpdateSystem();
		timer += Time.deltaTime;
		// The timer is reset to zero rather than reduced by one second, so any leftover fraction
		// of a frame is dropped.
		if (timer >= 1f)
		{
			timer = 0f;
			// No attacker is passed, so target selection in OnHit is skipped and only the damage
			// goes through the network path.
			OnHit(hpLostPerSecond);
		}
	}

	public override void OnHit(int damageTaken, UnitControl unitAttack = null)
	{
		base.OnHit(damageTaken, unitAttack);
		if (!isDie)
		{
			// An attacker is adopted only when there is no target yet, its zone is attackable, and
			// it lies within AttackRange as a straight-line distance.
			if (unitAttack != null && currentUnitAttack == null && ListZoneCanAttack.Contains(unitAttack.ZoneActiveType) && Vector2.Distance(trans.position, unitAttack.trans.position) < AttackRange)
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
		// Any hit that takes HP to zero or below enters deadState.
		if (currentHp <= 0)
		{
			GoToState(deadState);
		}
	}

	public override void OnDestroyImmediately()
	{
		networkBehaviour.OnDestroyImmediately();
	}

	public override void OnAttack()
	{
		OnSyncState();
		AttackUnit(currentUnitAttack);
	}

	public override void OnSyncState()
	{
		if (currentUnitAttack)
		{
			// Peers receive the target's PhotonView id, or -1 when there is no target.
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
		dataBinding.Dead = true;
	}

	public override void SetUnitAttackTarget(UnitControl unitControl)
	{
		if (currentUnitAttack != unitControl)
		{
			currentUnitAttack = unitControl;
		}
	}

	protected override void AttackUnit(UnitControl unit)
	{
		if (unit && unit.transHit)
		{
			ShootRocket(unit.transHit.position);
		}
	}

	private void ShootRocket(Vector3 posTarget)
	{
		Transform transRocket = PoolManager.Pools["BulletUnit"].Spawn(transPrebabBullet);
		transRocket.position = transSpawnRocket.position;
		// The rocket's facing is the direction from marker B to marker A, not the direction to the
		// target.
		transRocket.right = (transPosDirectionA.position - transPosdirectionB.position).normalized;
		// The callback handed to the bullet spawns the optional impact effect at the target point
		// and applies area damage there.
		transRocket.GetComponent<UnitBulletControl>().Setup(checkPosXLeftRight, posTarget, 10f, render.sortingOrder, delegate
		{
			if (transPrefabImpact)
			{
				Transform transImpact = PoolManager.Pools["BulletUnit"].Spawn(transPrefabImpact);
				transImpact.position = posTarget;
				transImpact.GetComponent<EffectParticlePlay>().Setup(PoolManager.Pools["BulletUnit"]);
			}
			MakeDamageAOE(posTarget);
		});
	}

	public override void AttackStateMecanimOnEnter()
	{
		base.AttackStateMecanimOnEnter();
	}

	public override void AttackStateMecanimOnMiddle()
	{
		OnAttack();
	}

	public override void AttackStateMecanimOnExit()
	{
		base.AttackStateMecanimOnExit();
		// Returning to idle is skipped when dead, so the dead state is not replaced.
		if (!isDie)
		{
			GoToState(idleState);
		}
	}
}
