/*
 * Strikes lightning straight at posSpawn; the init state calls MakeDamageAOE once, which fills the
 * shared buffer from a radiusEffect circle and a Sky-only box above the point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpellThunderControl : UnitControl {

	public SpellThunderInitState initState;

	public ParticleSystem particleSys;

	protected override void Awake()
	{
		base.Awake();

		AddState(initState);
		initState.parent = this;
    }

	public override void Setup(DataCreateUnit _dataCreateUnit, Vector2 posSpawn)
	{
		base.Setup(_dataCreateUnit, posSpawn);

		trans.position = posSpawn;
		
		GoToState(initState);
	}

	/// <summary>
	/// Each enemy collider in an attackable zone gives its unit Damage and a 0.2 s OnLightState;
	/// duplicates are removed per collider, so a unit is hit once per collider in range.
	/// </summary>
	public override void MakeDamageAOE(Vector2 position)
	{
		List<Collider2D> listColliderFinal = new List<Collider2D>();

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

		// The box, 1×2 turned 90°, covers 2 wide by 1 tall from y+0.5 to y+1.5, and it adds only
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
				UnitEnemy.OnLightState(0.2f);
			}
		}
	}
}
