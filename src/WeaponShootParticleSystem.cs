/*
 * Continuous-stream weapon that switches a particle system on while firing, turns it each shot
 * toward posShoot, and sets particle lifetime so particles reach the target. Damage comes from a
 * coroutine that runs 0.1 seconds after a shot. It finds opposing units in the allowed zones
 * around posShoot and either extends their existing effect of effectOvertimeType or spawns a new
 * one from damageEffectPrefab. Reload and StopShooting switch the stream off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponShootParticleSystem : WeaponObject
{
    [SerializeField]
    private ParticleSystem particleShoot;
    [SerializeField]
    private Renderer render;
    List<ZoneType> listZoneType = new List<ZoneType>() { ZoneType.Ground, ZoneType.Sky, ZoneType.Defense };
    public EffectOverTimeType effectOvertimeType;

    [SerializeField]
    public GameObject damageEffectPrefab;
    float timeMakeDamage;

    public override void Setup(DataCreateWeapon _dataCreateWeapon, Transform _transSpawnBullet)
    {
        base.Setup(_dataCreateWeapon, _transSpawnBullet);
        var em = particleShoot.emission;
        // Right-side weapons get the emitter mirrored on z, and emission starts off so nothing
        // shows before the first Shoot.
        if(!_dataCreateWeapon.isLeft)
        {
            particleShoot.transform.localScale = new Vector3(1, 1, -1);
        }
        em.enabled = false;
    }

    public override void Shoot()
    {
        base.Shoot();
        if (!currentUnit || currentUnit.isDie)
        {
            return;
        }
        Vector2 originAttack = transSpawnBullet.position;

        // Sound and playback start only on the first shot of a burst, and later shots just re-aim
        // the running emitter.
        if (!particleShoot.emission.enabled)
        {
            audioSourceShoot.Play();
            particleShoot.Play();
            var em = particleShoot.emission;
            em.enabled = true;

        }

        // The aim angle is atan2 of the offset in degrees, so a target 3 right and 3 up of the
        // spawn point gives 45 degrees around z.
        float angle = Mathf.Rad2Deg * Mathf.Atan2(posShoot.y - originAttack.y, posShoot.x - originAttack.x);
        transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.x, transform.rotation.y, angle));
        transform.position = originAttack;
        float distance = Vector2.Distance(posShoot, originAttack);
        // Lifetime is distance over start speed, so 6 units at speed 12 gives 0.5 seconds.
        float timeFollowTarget = distance / particleShoot.main.startSpeedMultiplier;
        var main = particleShoot.main;
        
        main.startLifetime = timeFollowTarget;

        // A shot while damage is pending leaves that 0.1 second wait running, so rapid fire deals
        // one hit each 0.1 seconds rather than stacking them.
        if (Time.time >= timeMakeDamage)
        {
            timeMakeDamage = Time.time + 0.1f;
            StartCoroutine("MakeDamage");
        }
        currentBullet--;
        if (currentBullet <= 0)
        {
            Reload();
        }
    }

    IEnumerator MakeDamage()
    {
        yield return new WaitForSeconds(0.1f);
        // Uses posShoot as it stands when the wait ends, not where the shot was aimed.
        Collider2D[] colliderArray = Physics2D.OverlapCircleAll(posShoot, dataCreateWeapon.radiusEffect, 1 << 10);
        if(colliderArray.Length > 0)
        {
            
            foreach(Collider2D collider in colliderArray)
            {
                UnitControl unitControl = collider.GetComponentInParent<UnitControl>();
                if(unitControl.IsLeft == dataCreateWeapon.isLeft)
                {
                    continue;
                }
                if(!listZoneType.Contains(unitControl.ZoneActiveType))
                {
                    continue;
                }
                
                // A unit's existing effect of this type is extended rather than duplicated, and a
                // new one gets this weapon's damage with timeOver 0.5 and timeEffect 3.
                if(unitControl.listEffectOverTime.Exists(effect=> effect.effectType == effectOvertimeType))
                {
                    var effectContinue= unitControl.listEffectOverTime.Find(effect=> effect.effectType == effectOvertimeType);
                    if(effectContinue)
                    {
                        effectContinue.ContinueEffect();
                    }
                }
                else
                {
                    var damageEffect = Instantiate(damageEffectPrefab);
                    damageEffect.GetComponent<EffectOverTime>().Setup(unitControl, dataCreateWeapon.damage,0.5f, 3f);
                }
            }
        }
    }

    public override void Reload()
    {
        base.Reload();
        if (particleShoot.emission.enabled)
        {
            audioSourceShoot.Stop();
            particleShoot.Stop();
            var em = particleShoot.emission;
            em.enabled = false;
        }
    }

    public override void StopShooting()
    {
        base.StopShooting();
        if (particleShoot.emission.enabled)
        {
            audioSourceShoot.Stop();
            particleShoot.Stop();
            var em = particleShoot.emission;
            em.enabled = false;
        }
    }
}
