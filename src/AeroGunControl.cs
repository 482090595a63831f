/*
 * Runs a turret that drops in from height 3, hits itself each second with an amount spread over
 * timeLife seconds, and fires a short laser at one target. Awake registers the idle, attack and
 * dead states; Setup fetches networkBehaviour and dataBinding, which later calls use. The attack
 * animation's middle event calls OnAttack, which syncs the target and then damages it; the
 * animation's exit returns to idle unless the turret is dead.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AeroGunControl : UnitControl {

	[NonSerialized]
	public AeroGunDataBinding dataBinding;
	public AeroGunIdleState idleState;
	public AeroGunAttackState attackState;
	public AeroGunDeadState deadState;

	//Values

	int hpLostPerSecond;
	float timer;

	public float timeLife = 10f;

	public UnitControl currentUnitAttack;

	float timeLifeLaser;

	[SerializeField]
	LineRenderer lineRenderer;

	[SerializeField]
	Transform transShootLaser;

	[NonSerialized]
	public UnitNetworkBehaviour networkBehaviour;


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
		dataBinding = GetComponent<AeroGunDataBinding>();

		dataBinding.Setup(animator);

		// HP 100 over timeLife 10 loses 10 a second; HP 5 floors to 0 and is raised to 1, so that
		// unit takes 5 seconds.
		hpLostPerSecond = Mathf.FloorToInt((float)HP / (timeLife / 1f));
		if(hpLostPerSecond < 1)
			hpLostPerSecond = 1;

		trans.position = new Vector2(posSpawn.x, 3f);

		// Only after the 0.5 s drop does the turret go idle and report no target (-1).
		trans.DOMove(posSpawn, 0.5f).OnComplete(() => {
			GoToState(idleState);

			networkBehaviour.OnSyncState(-1);
		});
	}

	public override void UpdateSystem()
	{
		if(!gameObject)
			return;

		base.UpdateSystem();

		// Each full second the unit hits itself with no attacker.
		timer += Time.deltaTime;
		if(timer >= 1f)
		{
			timer = 0;
			OnHit(hpLostPerSecond);
		}
	}

	public override void FixedUpdateSystem()
	{
		// The laser is redrawn each physics step until timeLifeLaser, set to 0.2 by AttackUnit,
		// drops below zero, and it is hidden at once if the target is gone.
		if(timeLifeLaser >= 0 && lineRenderer.enabled)
		{
			timeLifeLaser -= Time.deltaTime;

			if(!currentUnitAttack)
			{
				lineRenderer.enabled = false;

				return;
			}

			float disMinus = Mathf.Abs(currentUnitAttack.trans.position.x - transShootLaser.position.x);

			lineRenderer.SetPosition(0, transShootLaser.position);
			// The middle points sit at one and two thirds of the horizontal gap on the facing
			// side, at a random world y within plus or minus gap/30: a gap of 6 gives offsets 2
			// and 4 and a y within plus or minus 0.2.
			lineRenderer.SetPosition(1, new Vector3(transShootLaser.position.x + checkPosXLeftRight * disMinus * 1f / 3f, UnityEngine.Random.Range(-disMinus / 30f, disMinus / 30f), 0f));
			lineRenderer.SetPosition(2, new Vector3(transShootLaser.position.x + checkPosXLeftRight * disMinus * 2f / 3f, UnityEngine.Random.Range(-disMinus / 30f, disMinus / 30f), 0f));

			lineRenderer.SetPosition(3, new Vector3(currentUnitAttack.transHit.position.x, currentUnitAttack.transHit.position.y, 0f));
		}else
		{
			lineRenderer.enabled = false;
		}
	}

	public override void OnHit(int damageTaken, UnitControl unitAttack = null)
	{
		base.OnHit(damageTaken, unitAttack);

		if(isDie)
			return;

		// An attacker becomes the target only if none is held, its zone is attackable and it is
		// within AttackRange.
		if(unitAttack != null && currentUnitAttack == null)
		{
			if(ListZoneCanAttack.Contains(unitAttack.ZoneActiveType) && Vector2.Distance(trans.position, unitAttack.trans.position) < AttackRange)
				currentUnitAttack = unitAttack;
		}

		networkBehaviour.OnTakeDamage(damageTaken);
	}

	public override void OnTakeDamage(int damage)
	{
		// HP is reduced here; OnHit passes the damage on through networkBehaviour.
		currentHp -= damage;

		hpControl.UpdateHp((float)currentHp / HP);

		if(currentHp <= 0)
			GoToState(deadState);
	}

	public override void OnAttack()
	{
		OnSyncState();

		AttackUnit(currentUnitAttack);
	}

	public override void OnSyncState()
	{
		if(currentUnitAttack != null)
		{
			networkBehaviour.OnSyncState(currentUnitAttack.GetComponent<PhotonView>().viewID);
		}else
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
		if(currentUnitAttack != unitControl)
			currentUnitAttack = unitControl;
	}

	public override void OnDestroyImmediately()
	{
		networkBehaviour.OnDestroyImmediately();
	}

    protected override void AttackUnit(UnitControl unit)
    {
		// All four points start on the muzzle until FixedUpdateSystem redraws them; with no unit,
		// its next run hides the laser.
		lineRenderer.enabled = true;
		
		lineRenderer.SetPosition(0, transShootLaser.position);
		lineRenderer.SetPosition(1, transShootLaser.position);
		lineRenderer.SetPosition(2, transShootLaser.position);
		lineRenderer.SetPosition(3, transShootLaser.position);

		timeLifeLaser = 0.2f;
		
		if(!unit)
			return;

        unit.OnHit(Damage, this);
		unit.OnLightState(0.2f);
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
		
		if(isDie)
			return;

		GoToState(idleState);
	}

}
