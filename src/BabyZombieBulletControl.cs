/*
 * Sends a unit's bullet along a single-arc DOTween jump to its target, with flight time equal to
 * distance over speed, then runs the callback and despawns it.
 */
using DG.Tweening;
using UnityEngine;

public class BabyZombieBulletControl : UnitBulletControl
{
    public override void Setup(float checkX, Vector3 posTarget, float bulletSpeed, int renderOrder, System.Action callback)
    {
        foreach (Renderer render in rendererArray)
        {
            render.sortingOrder = renderOrder;
        }

        float timeToTween = Vector2.Distance(posTarget, trans.position) / bulletSpeed;
        trans.DOJump(posTarget, 0.25f, 1, timeToTween).OnComplete(() =>
        {
            callback?.Invoke();
            DeSpawnBullet();
        });
    }
}
