/*
 * Handles the area hit for this bullet type. Each enemy unit found in a circle of radiusEffect
 * around the impact point takes the bullet's damage and is knocked back with the serialized power
 * and distance, while units on the bullet's own side are skipped.
 */
using UnityEngine;

public class BulletBumGun : BulletControl
{
    [SerializeField]
    private float powerKnockBack = 0.3f;
    [SerializeField]
    private float distanceKnockBack = 0.5f;

    protected override void MakeDamageAOE(Vector2 position)
    {
        // The non-alloc query fills the shared colliderArrayDetectAOE buffer, so it returns no
        // more colliders than the buffer holds, and it searches only layer mask 1 << 10.
        int size = Physics2D.OverlapCircleNonAlloc(position, dataBullet.radiusEffect, colliderArrayDetectAOE, 1 << 10);
        if (size > 0)
        {
            for (int i = 0; i < size; i++)
            {
                var collider = colliderArrayDetectAOE[i];
                if (!collider)
                {
                    continue;
                }


                UnitControl unitControl = collider.GetComponentInParent<UnitControl>();
                if (!unitControl)
                {
                    continue;
                }

                if (unitControl.IsLeft == dataBullet.isLeft)
                {
                    continue;
                }

                unitControl.OnHit(dataBullet.damage, null);
                unitControl.OnKnockBack(powerKnockBack, distanceKnockBack);
            }
        }
    }
}
