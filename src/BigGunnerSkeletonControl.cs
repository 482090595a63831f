/*
 * Aims a Spine-rigged gunner's upper body and gun at its current attack target, then eases both
 * back to their rest angles when it stops attacking. Awake hooks the unit's target and death
 * events, and Start hooks the skeleton's world update and records the rest angles. UpdateLocal
 * turns the two bones toward the target's hit point on each skeleton update while attacking, and
 * Update returns them to rest otherwise. Dying hands the listed bones back to the animation and
 * stops both paths.
 */
using Spine.Unity;
using UnityEngine;

public class BigGunnerSkeletonControl : MonoBehaviour
{
    [SerializeField]
    private SkeletonUtilityBone[] bones;
    [SerializeField]
    private SkeletonAnimator      skeletonAnim;

    [SerializeField]
    private Transform transUpperBody;
    [SerializeField]
    private Transform transUpperBodyCenter;
    [SerializeField]
    private float     originAngleUpperBody;

    [SerializeField]
    private Transform transGun;
    [SerializeField]
    private Transform transGunCenter;
    [SerializeField]
    private float     originAngleGun;

    private UnitControl unitControl;
    private UnitControl currentTarget;
    private bool        isDie;

    private void Awake()
    {
        unitControl = GetComponent<UnitControl>();
        unitControl.detectUnitAttackEvent += ChangeUnit;
        unitControl.unitDieEvent          += UnitDie;
    }

    private void OnDestroy()
    {
        unitControl.detectUnitAttackEvent -= ChangeUnit;
        unitControl.unitDieEvent          -= UnitDie;
    }

    private void ChangeUnit(UnitControl unit)
    {
        currentTarget = unit;
    }

    private void UnitDie()
    {
        isDie = true;
        // Follow mode makes each utility bone take its pose from the animation again instead of
        // from the rotations written here.
        foreach (SkeletonUtilityBone bone in bones)
        {
            bone.mode = SkeletonUtilityBone.Mode.Follow;
        }
    }

    private void Start()
    {
        skeletonAnim.UpdateWorld += UpdateLocal;
        // The serialized rest angles are overwritten with the bones' starting z rotations, so the
        // targets in Update and UpdateLocal are offsets from the pose at Start.
        originAngleUpperBody     =  transUpperBody.rotation.eulerAngles.z;
        originAngleGun           =  transGun.rotation.eulerAngles.z;
    }

    private void Update()
    {
        if (isDie) return;
        // Returns while the unit is alive and attacking, leaving the bones to UpdateLocal, and
        // also when there is no UnitControl; otherwise the bones ease back to rest.
        if (unitControl && unitControl.isAttacking && !unitControl.isDie || !unitControl)
        {
            return;
        }

        // Lerp by deltaTime times 10 closes a fraction of the remaining gap each frame, about a
        // sixth at 60 frames per second, so the return slows as it nears the rest angle; x and y
        // are kept and only z is driven.
        transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation,
                                                  Quaternion.Euler(transUpperBody.rotation.eulerAngles.x,
                                                                   transUpperBody.rotation.eulerAngles.y,
                                                                   originAngleUpperBody),
                                                  Time.deltaTime * 10);
        transGun.rotation       = Quaternion.Lerp(transGun.rotation,
                                                  Quaternion.Euler(transGun.rotation.eulerAngles.x,
                                                                   transGun.rotation.eulerAngles.y,
                                                                   originAngleGun),
                                                  Time.deltaTime * 10);
    }

    private void UpdateLocal(ISkeletonAnimation skeletonRenderer)
    {
        if (isDie) return;
        if (unitControl)
        {
            if (!unitControl.isAttacking || unitControl.isDie)
            {
                return;
            }
        }

        // Without a target that has a hit transform, the bones keep their last rotation.
        if (!currentTarget || !currentTarget.transHit) return;

        // --------- up body bone ---------
        Vector3 posTargetUB = transUpperBodyCenter.InverseTransformPoint(currentTarget.transHit.position);
        // The hit point is taken in the center's local space, so Atan of y over x is the elevation
        // above that center's x axis, between -90 and 90 degrees.
        float   angleUB     = Mathf.Atan(posTargetUB.y / posTargetUB.x) * Mathf.Rad2Deg;
        // Multiplying by the x scale mirrors the angle for a flipped unit, then the result is
        // clamped: a target at local (2, 1) gives 26.6 degrees, and one at (1, 1) gives 45,
        // clamped to 30, or to -30 when scale x is -1.
        angleUB = Mathf.Clamp(transform.localScale.x * angleUB, -30, 30);
        transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation,
                                                  Quaternion.Euler(transUpperBody.rotation.eulerAngles.x,
                                                                   transUpperBody.rotation.eulerAngles.y,
                                                                   originAngleUpperBody + angleUB),
                                                  Time.deltaTime * 10);

        // The gun repeats the same calculation from its own center, so its angle can differ
        // slightly from the upper body's.
        Vector3 posTargetG = transGunCenter.InverseTransformPoint(currentTarget.transHit.position);
        float   angleG     = Mathf.Atan(posTargetG.y / posTargetG.x) * Mathf.Rad2Deg;
        angleG = Mathf.Clamp(transform.localScale.x * angleG, -30, 30);
        transGun.rotation = Quaternion.Lerp(transGun.rotation,
                                            Quaternion.Euler(transGun.rotation.eulerAngles.x,
                                                             transGun.rotation.eulerAngles.y,
                                                             originAngleGun + angleG),
                                            Time.deltaTime * 10);
    }
}
