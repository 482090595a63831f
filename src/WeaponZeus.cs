/*
 * Charged weapon for the commander. SetCommanderAnim links it to the build-up animator state,
 * which shows the muzzle particles while charging and calls ReleaseEnergy to set the animator's
 * "ReleaseEnergy" trigger. Shoot spawns a pooled bullet toward posShoot like the normal weapon but
 * leaves currentBullet unchanged. The muzzle effect follows the spawn point each frame and is
 * mirrored for right-side weapons.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class WeaponZeus : WeaponObject
{
    [SerializeField]
    private Transform bulletTrans;
    [SerializeField]
    private Transform impactTrans;
    private SpawnPool poolBullet;
    List<ZoneType> listZoneType = new List<ZoneType>() { ZoneType.Ground, ZoneType.Sky, ZoneType.Defense };
    Animator commanderAnim;
    [SerializeField]
    private ParticleSystem parSysMuzzle;

    public override void Setup(DataCreateWeapon _dataCreateWeapon, Transform _transSpawnBullet)
    {
        base.Setup(_dataCreateWeapon, _transSpawnBullet);
        poolBullet = PoolManager.Pools["BulletCommander"];
        // Pools are shared by prefab name, and this weapon sizes them smaller, so clipSize 5
        // preloads 10 and caps at 20, recycling the oldest instance when full.
        if (!poolBullet.prefabPools.ContainsKey(bulletTrans.name))
        {
            PrefabPool newBullet = new PrefabPool(bulletTrans);
            newBullet.preloadAmount = dataCreateWeapon.clipSize * 2;
            newBullet.limitAmount = dataCreateWeapon.clipSize * 4;
            newBullet.limitInstances = true;
            newBullet.limitFIFO = true;
            newBullet.cullDespawned = false;
            poolBullet.CreatePrefabPool(newBullet);
        }
        if (impactTrans && !poolBullet.prefabPools.ContainsKey(impactTrans.name))
        {
            PrefabPool impactPool = new PrefabPool(impactTrans);
            impactPool.preloadAmount = dataCreateWeapon.clipSize * 2;
            impactPool.limitAmount = dataCreateWeapon.clipSize * 4;
            impactPool.limitInstances = true;
            impactPool.limitFIFO = true;
            impactPool.cullDespawned = false;
            poolBullet.CreatePrefabPool(impactPool);
        }
        if(!_dataCreateWeapon.isLeft)
        {
            // An x scale of -1 flips the muzzle effect horizontally.
            parSysMuzzle.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public void ToggleParSysMuzzle(bool isShow)
    {
        // Showing activates the object before playing it, and hiding deactivates it as well as
        // stopping it.
        if(isShow)
        {
            parSysMuzzle.gameObject.SetActive(true);
            parSysMuzzle.Play();
        }
        else
        {
            parSysMuzzle.gameObject.SetActive(false);
            parSysMuzzle.Stop();
        }
    }

    void Update()
    {
        // Copies the spawn point's position every frame so the muzzle stays on it as it moves.
        parSysMuzzle.transform.position  = transSpawnBullet.position;
    }

    public override void SetCommanderAnim(Animator anim)
    {
        commanderAnim = anim;
        // Expects a StateMecanimZeusBuildUpEnergy on the animator, and the one GetBehaviour
        // returns receives this weapon and takes its reloadTime as charge time.
        StateMecanimZeusBuildUpEnergy stateAttack= commanderAnim.GetBehaviour<StateMecanimZeusBuildUpEnergy>();
        stateAttack.SetWeaponObject(this);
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
        Vector2 direction = posShoot - bullet.position;
        direction.Normalize();
        bullet.right = direction;
        bullet.GetComponent<BulletControl>().Setup(currentUnit, new DataBullet() { damage = dataCreateWeapon.damage, speed = dataCreateWeapon.bulletSpeed, posSpawn = transSpawnBullet.position, postTarget = posShoot, makeDamageType = configWeapon.make_damage_type, impactName = impactTrans ? impactTrans.name : null, radiusEffect = dataCreateWeapon.radiusEffect, isLeft = dataCreateWeapon.isLeft });
        audioSourceShoot.Play();
    }

    public void ReleaseEnergy()
    {
        commanderAnim.SetTrigger("ReleaseEnergy");
    }
}
