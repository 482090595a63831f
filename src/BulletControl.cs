/*
 * Tweens a pooled bullet to a target point with DOTween at its speed, then damages the hit unit or
 * enemy units within a radius, spawns an optional impact effect from the same pool, and despawns
 * itself. Setup relies on the transform cached in Awake.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class BulletControl : MonoBehaviour {

	protected Transform trans;
	protected DataBullet dataBullet;
	protected UnitControl currentUnit;

	[SerializeField]
	protected string poolName = "BulletCommander";

	protected Collider2D[] colliderArrayDetectAOE = new Collider2D[10];

	
	protected void Awake()
	{
		trans = transform;
	}

	
	public void Setup(UnitControl unitHit, DataBullet _dataBullet)
	{
		dataBullet = _dataBullet;
		currentUnit = unitHit;

		// Duration is distance over speed, e.g. 6 units at speed 12 tweens for 0.5 seconds.
		float time = Vector2.Distance(dataBullet.postTarget, trans.position) / dataBullet.speed;
		trans.DOMove(dataBullet.postTarget, time).OnComplete(() =>
		{
			MakeDamage();
		});
	}

	protected virtual void MakeDamage()
	{
		// A missing unit or hit point despawns the bullet with no damage and no impact effect.
		if (!currentUnit || !currentUnit.transHit)
		{
			DeSpawnBullet();
			return;
		}
		
		if (currentUnit && !currentUnit.isDie)
		{
			if (dataBullet.makeDamageType == MakeDamageType.TargetDamage)
			{
				currentUnit.OnHit(dataBullet.damage, null);
			}

			if (dataBullet.makeDamageType == MakeDamageType.AOEDamage)
			{
				MakeDamageAOE(currentUnit.transHit.position);
			}
		}
		else
		{
			// A dead target still lets area damage land at its hit point.
			if (dataBullet.makeDamageType == MakeDamageType.AOEDamage)
			{
				MakeDamageAOE(currentUnit.transHit.position);
			}
		}

		if (!string.IsNullOrEmpty(dataBullet.impactName))
		{
			Transform impact = PoolManager.Pools[poolName].Spawn(dataBullet.impactName);
			impact.position = trans.position;

			impact.GetComponent<EffectParticlePlay>().Setup(PoolManager.Pools[poolName]);
		}
		
		DeSpawnBullet();
	}

	protected virtual void MakeDamageAOE(Vector2 position)
	{
		// Only colliders on layer 10 are found, and the reused buffer caps results at ten.
		int length = Physics2D.OverlapCircleNonAlloc(position, dataBullet.radiusEffect, colliderArrayDetectAOE, 1 << 10);
		
		if (length > 0)
		{
			for (int i = 0; i < length; i++)
			{
				var hit = colliderArrayDetectAOE[i];
				if (!hit)
				{
					continue;
				}

				var unit = hit.GetComponentInParent<UnitControl>();
				if (!unit)
				{
					continue;
				}

				// Units on the bullet's own side are skipped.
				if (unit.IsLeft == dataBullet.isLeft)
				{
					continue;
				}
				
				unit.OnHit(dataBullet.damage, null);
			}
		}
	}
	

	protected void DeSpawnBullet()
	{
		PoolManager.Pools[poolName].Despawn(trans);
	}
	
}
