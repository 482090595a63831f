/*
 * Steers the bullet toward a fixed target point each physics step, turning harder the longer it
 * flies, and once it is within 0.5 units it runs the hit callback and despawns.
 */
using UnityEngine;

public class AIBazookaBullet : UnitBulletControl {

    Vector3 posTarget;
    float bulletSpeed;

    System.Action callback;

    bool isExplode;

    [SerializeField]
    float rotateMulti = 10f;

    [SerializeField]
    float increaseRotateMulti = 2f;

    float currentRotateMulti;

    public override void Setup(float checkX, Vector3 posTarget, float bulletSpeed, int renderOrder, System.Action callback)
    {
        this.posTarget = posTarget;
        this.bulletSpeed = bulletSpeed;
        this.callback = callback;

        isExplode = false;
        // Each Setup restarts turning at the base rate.
        currentRotateMulti = rotateMulti;

        foreach (Renderer mRenderer in rendererArray)
        {
            mRenderer.sortingOrder = renderOrder;
        }
    }

    private void FixedUpdate() {
        if(isExplode)
            return;
        
        // The heading is lerped by deltaTime times a growing rate: with rotateMulti 10 and
        // increaseRotateMulti 2, the rate is 12 after one second of flight.
        currentRotateMulti += Time.deltaTime * increaseRotateMulti;
        trans.right = Vector3.Lerp(trans.right, (posTarget - trans.position).normalized, Time.deltaTime * currentRotateMulti);

        trans.Translate(trans.right * Time.deltaTime * bulletSpeed, Space.World);

        // Distance is taken in XY only, so the target's z does not matter.
        if(Vector2.Distance(trans.position, posTarget) < 0.5f)
        {
            if(callback != null)
                callback();

            isExplode = true;
            DeSpawnBullet();
        }
    }

}
