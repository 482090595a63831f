/*
 * Turns a unit's upper body toward the target it is attacking and eases it back to rest otherwise.
 * Targets arrive through UnitControl's detect event; aiming runs in the Spine UpdateWorld callback
 * so it applies to the computed pose, while Update handles the return to rest. Death stops both
 * and hands the utility bones back to the animation.
 */
using Spine.Unity;
using UnityEngine;

public class SkeletonCommanderControl : MonoBehaviour {


    [SerializeField] SkeletonUtilityBone[] bones;
    [SerializeField] SkeletonAnimator skeletonAnim;

    [SerializeField] Transform transUpperBody; //Body upper (from art, upper body is splitted into two parts)
    [SerializeField] Transform transUpperBodyCenter;
    [SerializeField] float originAngle;

    UnitControl unitControl;
    UnitControl currentTarget;

    bool isDie;

    private void Awake()
    {
        unitControl = GetComponent<UnitControl>();

        unitControl.detectUnitAttackEvent += ChangeUnit;
        unitControl.unitDieEvent += UnitDie;
    }

    private void OnDestroy()
    {
        unitControl.detectUnitAttackEvent -= ChangeUnit;
        unitControl.unitDieEvent -= UnitDie;
    }


    void ChangeUnit(UnitControl unit)
    {
        currentTarget = unit;
    }


    void UnitDie()
    {
        isDie = true;

        foreach (var item in bones)
        {
            // Follow mode gives each utility bone back to the animation once the unit dies.
            item.mode = SkeletonUtilityBone.Mode.Follow;
        }
    }


    private void Start()
    {
        skeletonAnim.UpdateWorld += UpdateLocal;

        // The rest angle is read once in Start, so aim offsets are relative to the starting pose.
        originAngle = transUpperBody.rotation.eulerAngles.z;
    }

    private void Update()
    {
        if (isDie)
        {
            return;
        }

        // && binds tighter than ||, so this returns while the unit is alive and attacking, or when
        // unitControl is missing; the aim in UpdateLocal covers the attacking frames.
        if (unitControl && unitControl.isAttacking && !unitControl.isDie || !unitControl)
        {
            return;
        }

        transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation, Quaternion.Euler(transUpperBody.rotation.eulerAngles.x, transUpperBody.rotation.eulerAngles.y, originAngle), Time.deltaTime * 10);
    }

    private void UpdateLocal(ISkeletonAnimation skeletonRenderer)
    {
        if (isDie)
        {
            return;
        }

        if (unitControl)
        {
            if (!unitControl.isAttacking || unitControl.isDie)
            {
                return;
            }
        }

        if (!currentTarget || !currentTarget.transHit) return;

        Vector3 localPosShootHead = transUpperBodyCenter.InverseTransformPoint(currentTarget.transHit.position);

        // Offset from the body center's local x axis, held within 30 degrees, with no side flip
        // unlike the commander.
        float extraRotationHead = Mathf.Atan(localPosShootHead.y / localPosShootHead.x) * Mathf.Rad2Deg;

        extraRotationHead = Mathf.Clamp(extraRotationHead, -30, 30);

        transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation, Quaternion.Euler(transUpperBody.rotation.eulerAngles.x, transUpperBody.rotation.eulerAngles.y, originAngle + extraRotationHead), Time.deltaTime * 10);
    }
}
