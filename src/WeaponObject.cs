/*
 * Base weapon holding its stats, config record, spawn point, aim point and ammo count. Subclasses
 * override Shoot, ShootFree, StopShooting and SetCommanderAnim, which do nothing here. Setup must
 * run first, because it loads the config by id and fills the clip.
 */
using UnityEngine;

public class WeaponObject : MonoBehaviour
{
    public DataCreateWeapon dataCreateWeapon;
    public int currentBullet;
    protected UnitControl currentUnit;
    protected ConfigWeaponRecord configWeapon;
    protected Transform transSpawnBullet;
    public Vector3 posShoot;
    [SerializeField]
    protected AudioSource audioSourceShoot;
    [SerializeField]
    protected AudioSource audioSourceReload;

    public bool isRotateWeapon;
    public int accuracy = 100;
    public float multiFactor = 50f;

    /// <summary>
    /// Raised each time Reload runs, while Reloading zeroes the clip and ReloadComplete refills it
    /// to clipSize.
    /// </summary>
    public event System.Action reloadEvent;

    public virtual void Setup(DataCreateWeapon _dataCreateWeapon, Transform _transSpawnBullet)
    {
        dataCreateWeapon = _dataCreateWeapon;
        configWeapon = ConfigManager.configWeapon.GetRecord(dataCreateWeapon.id);
        transSpawnBullet = _transSpawnBullet;
        currentBullet = dataCreateWeapon.clipSize;

    }

    public virtual void SetCommanderAnim(Animator anim)
    {

    }

    /// <summary>
    /// Supplies the shooter, and subclasses skip Shoot while it is missing or dead.
    /// </summary>
    public void SetUnit(UnitControl unit)
    {
        currentUnit = unit;
    }

    public virtual void Reload()
    {
        reloadEvent?.Invoke();
    }

    public virtual void Reloading()
    {
        currentBullet = 0;
    }

    public void ReloadComplete()
    {
        currentBullet = dataCreateWeapon.clipSize;
    }

    public virtual void SetPosShoot(Vector3 _posShoot)
    {
        posShoot = _posShoot;
    }

    public virtual void Shoot()
    {
    }

    public virtual void ShootFree()
    {
    }

    public virtual void StopShooting()
    {

    }
}
