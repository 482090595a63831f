/*
 * Flies a pooled shotgun pellet to a target and damages at most one enemy on the way. Setup stores
 * the owner, height offset and callback before starting the tween; the trigger handler filters
 * hits by the owner's zones, enemy list and vertical range. Reaching the target without a hit
 * despawns without running the callback.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using System;

public class UnitBulletShotgunControl : MonoBehaviour
{
    [SerializeField] protected Renderer[] rendererArray;
    protected Transform trans;
    protected UnitControl ownUnitData;
    protected Action callback;
    protected float distanceHigh;
    protected bool killEnemyDone;
    [SerializeField] protected string poolName = "BulletUnit";

    protected void Awake()
    {
        trans = transform;
    }
    public virtual void Setup(UnitControl unitData, Vector3 posTarget, float _distanceHigh, float bulletSpeed, Action _callback)
    {
        float timeBullet = Vector2.Distance(posTarget, trans.position) / bulletSpeed;
         
        ownUnitData = unitData;
        distanceHigh = _distanceHigh;

        callback = _callback;

        // Reset per launch because pooled bullets are reused after a hit.
        killEnemyDone = false;

        trans.DOMove(posTarget, timeBullet).OnComplete(() =>
        {
            DeSpawnBullet();
        });
    }

    protected void LateUpdate()
    {
        int orderInLayer = HelperMethods.GetLayerOrder(trans.position.y);
        
        foreach (Renderer renderItem in rendererArray)
        {
            renderItem.sortingOrder = orderInLayer;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (killEnemyDone)
        {
            return;
        }

        UnitControl unit = col.gameObject.GetComponentInParent<UnitControl>();
        if (unit == null || unit.isDie || !unit.IsInAttackZone || ownUnitData == null || ownUnitData.isDie)
        {
            return;
        }

        if (ownUnitData.ListZoneCanAttack.Contains(unit.ZoneActiveType))
        {
            if (ownUnitData.listUnitEnemy.Contains(unit))
            {
                // Bullet y minus the height offset is compared to the target's y: with y 5, offset
                // 2 and target 2.5 the gap is 0.5, which must not exceed rangeAttackY.
                if (Math.Abs(trans.position.y - distanceHigh - unit.trans.position.y) > unit.dataCreateUnit.rangeAttackY)
                {
                    return;
                }

                killEnemyDone = true;

                unit.OnHit(ownUnitData.Damage, ownUnitData);
                if (callback != null)
                {
                    callback();
                }
                // Completing the tween fires its OnComplete, so the bullet despawns right after
                // the hit.
                trans.DOKill(true);
            }
        }
    }

    protected void DeSpawnBullet()
    {
        PoolManager.Pools[poolName].Despawn(trans);
    }
}
