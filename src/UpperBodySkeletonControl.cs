/*
 * Tilts one upper-body bone of a Spine skeleton toward the current attack target while the unit
 * attacks, and eases it back to its rest angle otherwise. It follows the same event wiring and
 * split between UpdateWorld aiming and Update easing as the gun control. The tilt is limited to
 * ±30 degrees, and with no target the bone simply holds its pose. Death puts all bones in Follow
 * mode and stops both paths.
 */
using Spine.Unity;
using UnityEngine;

public class UpperBodySkeletonControl : MonoBehaviour
{
	[SerializeField]
	private SkeletonUtilityBone[] bones;

	[SerializeField]
	private SkeletonAnimator skeletonAnim;

	[SerializeField]
	private Transform transUpperBody;

	[SerializeField]
	private Transform transUpperBodyCenter;

	[SerializeField]
	private float originAngle;

	private UnitControl unitControl;

	private UnitControl currentTarget;

	private bool isDie;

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

	private void ChangeUnit(UnitControl unit)
	{
		currentTarget = unit;
	}

	private void UnitDie()
	{
		isDie = true;
		foreach (SkeletonUtilityBone bone in bones)
		{
			bone.mode = SkeletonUtilityBone.Mode.Follow;
		}
	}

	private void Start()
	{
		skeletonAnim.UpdateWorld += UpdateLocal;
		// This replaces the serialized rest angle with the bone's starting z rotation.
		originAngle = transUpperBody.rotation.eulerAngles.z;
	}

	private void Update()
	{
		if (isDie)
		{
			return;
		}
		// Easing back runs only while a UnitControl exists and it is not attacking or is dead.
		if ((unitControl && unitControl.isAttacking && !unitControl.isDie) || !unitControl)
		{
			return;
		}
		transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation, Quaternion.Euler(transUpperBody.rotation.eulerAngles.x, transUpperBody.rotation.eulerAngles.y, originAngle), Time.deltaTime * 10f);
	}

	private void UpdateLocal(ISkeletonAnimation skeletonRenderer)
	{
		if (isDie)
		{
			return;
		}
		if (unitControl && (!unitControl.isAttacking || unitControl.isDie))
		{
			return;
		}
		// Without a target or hit point the rotation is left unchanged; Update does not ease it
		// either, since the unit is still attacking.
		if (!currentTarget || !currentTarget.transHit)
		{
			return;
		}
		Vector3 posTarget = transUpperBodyCenter.InverseTransformPoint(currentTarget.transHit.position);
		// Atan of y/x only yields angles within ±90 degrees, so a target behind the pivot produces
		// the same tilt as one in front; a target straight above (x = 0) gives +90, clamped to 30.
		float angle = Mathf.Atan(posTarget.y / posTarget.x) * Mathf.Rad2Deg;
		// A target at local (3, -1) gives about -18.4 degrees, or 18.4 with scale x of -1, both
		// within the ±30 limit.
		angle = Mathf.Clamp(base.transform.localScale.x * angle, -30f, 30f);
		// The bone moves a tenth of the remaining angle per second of deltaTime, so it turns
		// smoothly instead of snapping.
		transUpperBody.rotation = Quaternion.Lerp(transUpperBody.rotation, Quaternion.Euler(transUpperBody.rotation.eulerAngles.x, transUpperBody.rotation.eulerAngles.y, originAngle + angle), Time.deltaTime * 10f);
	}
}
