/*
 * On impact, damages the tracked unit if it is alive and puts it in a lighting state for
 * timeLighting seconds, then spawns the named impact effect from the pool and despawns.
 */
using PathologicalGames;
using UnityEngine;

public class BulletExoGun : BulletControl
{
    [SerializeField]
    private float timeLighting = 2f;

    protected override void MakeDamage()
    {
        if (currentUnit && !currentUnit.isDie)
        {
            currentUnit.OnHit(dataBullet.damage, null);

            currentUnit.OnLightState(timeLighting);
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
