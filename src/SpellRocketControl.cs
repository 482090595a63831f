/*
 * Launches a rocket from the owner's side spawn x at height 3 toward posSpawn; once there, the
 * explode state runs, and AttackStateMecanimOnMiddle deals the area damage and ends the unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpellRocketControl : UnitControl {

	[NonSerialized]
	public SpellRocketDataBinding dataBinding;
	public SpellRocketInitState initState;
	public SpellRocketExplodeState explodeState;

	protected override void Awake()
	{
		base.Awake();

		dataBinding = GetComponent<SpellRocketDataBinding>();

		dataBinding.Setup(animator);

		AddState(initState);
		initState.parent = this;

		AddState(explodeState);
		explodeState.parent = this;
    }

	public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
	{
		base.Setup(_dataCreateUnit, posSpawn);

		if (IsLeft)
			trans.position = new Vector2(SceneConfig.instance.unitSpawnTransLeft.position.x, 3f);
		else
			trans.position = new Vector2(SceneConfig.instance.unitSpawnTransRight.position.x, 3f);
		
		GoToState(initState, posSpawn);
	}

    public override void AttackStateMecanimOnMiddle()
	{
		MakeDamageAOE(trans.position);

		OnDead();
    }

	/// <summary>
	/// Collects colliders on layer mask 1024 from a circle of radiusEffect plus a box over the
	/// point, keeping each collider once, then hits every enemy unit in an attackable zone. A unit
	/// with several colliders in range is hit once per collider.
	/// </summary>
	public override void MakeDamageAOE(Vector2 position)
	{
		List<Collider2D> listColliderFinal = new List<Collider2D>();

		// Both queries fill the shared colliderArrayDetectAOE, so the first results are copied
		// into the list before the second query overwrites it.
		int numColider = Physics2D.OverlapCircleNonAlloc(position, dataCreateUnit.radiusEffect, colliderArrayDetectAOE, 1024);
		if(numColider > 0)
		{
			foreach (Collider2D col in new ArraySegment<Collider2D>(colliderArrayDetectAOE, 0, numColider))
			{
				if(!col)
					continue;
				
				if(!listColliderFinal.Contains(col))
					listColliderFinal.Add(col);
			}
		}

		// A 1×2 box turned 90° is 2 wide and 1 tall, here spanning y+0.5 to y+1.5; it only adds
		// Sky units or colliders without a UnitControl.
		numColider = Physics2D.OverlapBoxNonAlloc(new Vector2(position.x, position.y + 1f), new Vector2(1f, 2f), 90f, colliderArrayDetectAOE, 1024);
		if(numColider > 0)
		{
			foreach (Collider2D col in new ArraySegment<Collider2D>(colliderArrayDetectAOE, 0, numColider))
			{
				if(!col)
					continue;
				
				UnitControl unitControl = col.GetComponentInParent<UnitControl>();
				if(unitControl && unitControl.ZoneActiveType != ZoneType.Sky)
					continue;
				
				if(!listColliderFinal.Contains(col))
					listColliderFinal.Add(col);
			}
		}

		foreach (Collider2D col in listColliderFinal)
		{
			UnitControl UnitEnemy = col.GetComponentInParent<UnitControl>();

			if (listUnitEnemy.Contains(UnitEnemy) && ListZoneCanAttack.Contains(UnitEnemy.ZoneActiveType))
			{
				UnitEnemy.OnHit(Damage, this);
			}
		}
	}
}
