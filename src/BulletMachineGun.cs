/*
 * Resolves an impact by picking one random enemy unit in a circle of radiusEffect around the
 * bullet and damaging only that unit, then shows the impact effect and despawns.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class BulletMachineGun : BulletControl
{
    protected override void MakeDamage()
    {
        int size = Physics2D.OverlapCircleNonAlloc(trans.position, dataBullet.radiusEffect, colliderArrayDetectAOE, 1 << 10);
        if(size > 0)
        {
            // Collects opposing-side units, adding a unit once per collider it owns, so a unit
            // with more colliders in range is more likely to be picked.
            List<UnitControl> listUnitDectected = new List<UnitControl>();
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

                listUnitDectected.Add(unitControl);
            }

            // With colliders but no enemy, the bullet despawns with no impact effect, but with no
            // colliders at all the impact effect still plays.
            if(listUnitDectected.Count <= 0)
            {
                DeSpawnBullet();
                return;
            }
            listUnitDectected[Random.Range(0, listUnitDectected.Count)].OnHit(dataBullet.damage, null);
        }
        if (!string.IsNullOrEmpty(dataBullet.impactName))
        {
            Transform impactTrans = PoolManager.Pools[poolName].Spawn(dataBullet.impactName);
            impactTrans.position = trans.position;
            impactTrans.GetComponent<EffectParticlePlay>().Setup(PoolManager.Pools[poolName]);
        }

        DeSpawnBullet();
    }
}
