/*
 * Projectile weapon that spawns pooled bullets from the shared "BulletCommander" pool, aims each
 * at posShoot, and hands it a DataBullet built from its stats and config. Setup registers the
 * bullet prefab and the optional impact prefab with that pool the first time any weapon uses them.
 * Each shot spends a round and plays the shot sound. Emptying the clip calls Reload, which raises
 * the base event and plays the reload sound.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class WeaponShootBulletNormal : WeaponObject
{
    [SerializeField]
    private Transform bulletTrans;
    [SerializeField]
    private Transform impactTrans;
    private SpawnPool poolBullet;
    List<ZoneType> listZoneType = new List<ZoneType>() { ZoneType.Ground, ZoneType.Sky, ZoneType.Defense };

    public override void Setup(DataCreateWeapon _dataCreateWeapon, Transform _transSpawnBullet)
    {
        base.Setup(_dataCreateWeapon, _transSpawnBullet);
        poolBullet = PoolManager.Pools["BulletCommander"];
        // Pools are keyed by prefab name, so a weapon sharing a prefab reuses the existing pool
        // and its size. For example, clipSize 30 preloads and caps 300 instances, and limitFIFO
        // recycles the oldest instance when the pool is full.
        if (!poolBullet.prefabPools.ContainsKey(bulletTrans.name))
        {
            PrefabPool newBullet = new PrefabPool(bulletTrans);
            newBullet.preloadAmount = dataCreateWeapon.clipSize * 10;
            newBullet.limitAmount = dataCreateWeapon.clipSize * 10;
            newBullet.limitInstances = true;
            newBullet.limitFIFO = true;
            newBullet.cullDespawned = false;
            poolBullet.CreatePrefabPool(newBullet);
        }
        if(impactTrans && !poolBullet.prefabPools.ContainsKey(impactTrans.name))
        {
            PrefabPool impactPool = new PrefabPool(impactTrans);
            impactPool.preloadAmount = dataCreateWeapon.clipSize * 10;
            impactPool.limitAmount = dataCreateWeapon.clipSize * 10;
            impactPool.limitInstances = true;
            impactPool.limitFIFO = true;
            impactPool.cullDespawned = false;
            poolBullet.CreatePrefabPool(impactPool);
        }
    }

    public override void Shoot()
    {
        base.Shoot();
        if (!currentUnit || currentUnit.isDie)
        {
            return;
        }
        Transform bullet = poolBullet.Spawn(bulletTrans);
        bullet.position = transSpawnBullet.position;
        // Only x and y count here, and bullet.right then aligns the bullet's local x axis with the
        // flight direction.
        Vector2 direction =  posShoot - bullet.position;
        direction.Normalize();
        bullet.right=direction;
        bullet.GetComponent<BulletControl>().Setup(currentUnit, new DataBullet() { damage = dataCreateWeapon.damage, speed = dataCreateWeapon.bulletSpeed, posSpawn = transSpawnBullet.position, postTarget = posShoot, makeDamageType = configWeapon.make_damage_type, impactName = impactTrans ? impactTrans.name : null, radiusEffect = dataCreateWeapon.radiusEffect, isLeft =  dataCreateWeapon.isLeft });
        currentBullet--;
        audioSourceShoot.Play();
        // Using <= 0 also catches a clip that was already empty before this shot.
        if (currentBullet <= 0)
        {
            Reload();
        }
    }

    public override void ShootFree()
    {
        // Same as Shoot but without the live-shooter check, so it fires even when currentUnit is
        // missing or dead.
        base.ShootFree();

        Transform bullet = poolBullet.Spawn(bulletTrans);
        bullet.position = transSpawnBullet.position;
        Vector2 direction =  posShoot - bullet.position;
        direction.Normalize();
        bullet.right=direction;
        bullet.GetComponent<BulletControl>().Setup(currentUnit, new DataBullet() { damage = dataCreateWeapon.damage, speed = dataCreateWeapon.bulletSpeed, posSpawn = transSpawnBullet.position, postTarget = posShoot, makeDamageType = configWeapon.make_damage_type, impactName = impactTrans ? impactTrans.name : null, radiusEffect = dataCreateWeapon.radiusEffect, isLeft =  dataCreateWeapon.isLeft });
        currentBullet--;
        audioSourceShoot.Play();
        if (currentBullet <= 0)
        {
            Reload();
        }
    }

    public override void Reload()
    {
        base.Reload();
        audioSourceReload.Play();
    }
}
