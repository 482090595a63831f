/*
 * Moves a pooled bullet in a straight tween to a target point, runs an optional callback on
 * arrival and returns the bullet to its named pool.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using System;

public class UnitBulletControl : MonoBehaviour
{
    [SerializeField] protected Renderer[] rendererArray;
    protected Transform trans;
    [SerializeField] protected string poolName = "BulletUnit";

    protected void Awake()
    {
        trans = transform;
    }

    public virtual void Setup(float checkX, Vector3 posTarget, float bulletSpeed, int renderOrder, Action callback)
    {
        foreach (Renderer renderItem in rendererArray)
        {
            renderItem.sortingOrder = renderOrder;
        }

        // Flight time is distance over speed, measured in 2D so z is ignored; e.g. 6 units at
        // speed 3 takes 2 seconds.
        float timeBullet = Vector2.Distance(posTarget, trans.position) / bulletSpeed;
         
        trans.DOMove(posTarget, timeBullet).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
            
            DeSpawnBullet();
        });
    }

    protected void DeSpawnBullet()
    {
        PoolManager.Pools[poolName].Despawn(trans);
    }
}
