/*
 * Throws an object from the owner's side spawn x at height 3 to posSpawn; on landing, its area hit
 * gives each enemy a damage-over-time effect of effectOvertimeType instead of direct damage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpellThrowObjectControl : UnitControl {

	public EffectOverTimeType effectOvertimeType;

	public SpellThrowObjectThrowState throwState;
	public SpellThrowObjectExplodeState explodeState;

	public GameObject damageEffectPrefab;
	public GameObject goThrow;
	public GameObject goImpact;

	public float timeEffect = 2f;

	protected override void Awake()
	{
		base.Awake();

		AddState(throwState);
		throwState.parent = this;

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
		
		GoToState(throwState, posSpawn);
	}

	/// <summary>
	/// Uses the same circle and Sky-only box query as the other spells, keyed by collider, so a
	/// unit with several colliders in range is handled once per collider.
	/// </summary>
	public override void MakeDamageAOE(Vector2 position)
	{
		List<Collider2D> listColliderFinal = new List<Collider2D>();

		// Unlike the other spells, this one allocates fresh arrays instead of reusing a buffer.
		Collider2D[] colliders = Physics2D.OverlapCircleAll(position, dataCreateUnit.radiusEffect, 1024);
		if(colliders.Length > 0)
		{
			foreach (Collider2D col in colliders)
			{
				if(!listColliderFinal.Contains(col))
					listColliderFinal.Add(col);
			}
		}

		// The 1×2 box turned 90° is 2 wide by 1 tall, spanning y+0.5 to y+1.5.
		colliders = Physics2D.OverlapBoxAll(new Vector2(position.x, position.y + 1f), new Vector2(1f, 2f), 90f, 1024);
		if(colliders.Length > 0)
		{
			foreach (Collider2D col in colliders)
			{
				UnitControl unitControl = col.GetComponentInParent<UnitControl>();
				if(unitControl.ZoneActiveType != ZoneType.Sky)
					continue;
				
				if(!listColliderFinal.Contains(col))
					listColliderFinal.Add(col);
			}
		}

		foreach (Collider2D mCol in listColliderFinal)
		{
			UnitControl UnitEnemy = mCol.GetComponentInParent<UnitControl>();

			if (listUnitEnemy.Contains(UnitEnemy) && ListZoneCanAttack.Contains(UnitEnemy.ZoneActiveType))
			{
				// An enemy already carrying this effect type gets ContinueEffect on the existing
				// one instead of a second copy.
				if(UnitEnemy.listEffectOverTime.Exists(effect => effect.effectType == effectOvertimeType ))
				{
					UnitEnemy.listEffectOverTime.Find(effect => effect.effectType == effectOvertimeType).ContinueEffect();
				}else
				{
					// Otherwise a new effect object is created from damageEffectPrefab and set up
					// with this spell's Damage, AttackSpeed and timeEffect.
					GameObject effectPrefab = Instantiate(damageEffectPrefab);
					effectPrefab.GetComponent<EffectOverTime>().Setup(UnitEnemy, Damage, AttackSpeed, timeEffect);
				}
			}
		}
	}
}
