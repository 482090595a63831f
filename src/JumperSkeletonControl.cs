/*
 * Aims two gun bones of a Spine skeleton at the unit's current attack target while the unit
 * attacks, and eases them back to their rest angles otherwise. UnitControl events supply the
 * target and the death flag. Death switches every listed bone to Follow mode and stops both the
 * aiming and the easing. Aiming runs in UpdateLocal, hooked to the SkeletonAnimator's UpdateWorld
 * in Start. The return to rest runs in Update, and the two are gated by opposite tests on
 * isAttacking and isDie, so only one drives the guns at a time.
 */
using Spine.Unity;
using UnityEngine;

public class JumperSkeletonControl : MonoBehaviour
{
	[SerializeField]
	private SkeletonUtilityBone[] bones;

	[SerializeField]
	private SkeletonAnimator skeletonAnim;

	[SerializeField]
	private Transform transGunLeft;

	[SerializeField]
	private Transform transGunLeftCenter;

	[SerializeField]
	private float originAngleGunLeft;

	[SerializeField]
	private Transform transGunRight;

	[SerializeField]
	private Transform transGunRightCenter;

	[SerializeField]
	private float originAngleGunRight;

	[SerializeField]
	private Transform transAnchorGround;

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
		// The serialized rest angles are replaced here by the guns' starting z rotation, so any
		// value set in the inspector is not used.
		originAngleGunLeft = transGunLeft.rotation.eulerAngles.z;
		originAngleGunRight = transGunRight.rotation.eulerAngles.z;
	}

	private void Update()
	{
		if (isDie)
		{
			return;
		}
		// Easing back only happens while a UnitControl exists and it is either not attacking or
		// dead.
		if ((unitControl && unitControl.isAttacking && !unitControl.isDie) || !unitControl)
		{
			return;
		}
		// The lerp factor of deltaTime*10 closes about a sixth of the remaining angle per frame at
		// 60 fps (0.0167*10), giving a quick but smooth return.
		transGunLeft.rotation = Quaternion.Lerp(transGunLeft.rotation, Quaternion.Euler(transGunLeft.rotation.eulerAngles.x, transGunLeft.rotation.eulerAngles.y, originAngleGunLeft), Time.deltaTime * 10f);
		transGunRight.rotation = Quaternion.Lerp(transGunRight.rotation, Quaternion.Euler(transGunRight.rotation.eulerAngles.x, transGunRight.rotation.eulerAngles.y, originAngleGunRight), Time.deltaTime * 10f);
	}

	private void UpdateLocal(ISkeletonAnimation skeletonRenderer)
	{
		if (isDie)
		{
			return;
		}
		// Aiming proceeds only while attacking and alive, or when there is no UnitControl at all.
		if (unitControl && (!unitControl.isAttacking || unitControl.isDie))
		{
			return;
		}
		Vector3 position = Vector3.zero;
		if (!currentTarget || !currentTarget.transHit)
		{
			// With no target or hit point, the guns aim at a point level with the ground anchor,
			// directly below or above the unit's base x.
			position = new Vector2(unitControl.posBase.x, transAnchorGround.position.y);
		}
		else
		{
			position = currentTarget.transHit.position;
		}
		Vector3 posTargetLeft = transGunLeftCenter.InverseTransformPoint(position);
		// Atan of y/x gives a half-plane angle, so targets behind the pivot aim as if in front.
		float angleLeft = Mathf.Atan(posTargetLeft.y / posTargetLeft.x) * Mathf.Rad2Deg;
		// The x scale flips the angle for a mirrored unit, then the result is limited to ±60
		// degrees; a target at local (2, 2) gives 45, or -45 with scale x of -1.
		angleLeft = Mathf.Clamp(base.transform.localScale.x * angleLeft, -60f, 60f);
		transGunLeft.rotation = Quaternion.Lerp(transGunLeft.rotation, Quaternion.Euler(transGunLeft.rotation.eulerAngles.x, transGunLeft.rotation.eulerAngles.y, originAngleGunLeft + angleLeft), Time.deltaTime * 10f);
		// The right gun repeats the same steps from its own pivot, so the two guns can end at
		// different angles.
		Vector3 posTargetRight = transGunRightCenter.InverseTransformPoint(position);
		float angleRight = Mathf.Atan(posTargetRight.y / posTargetRight.x) * Mathf.Rad2Deg;
		angleRight = Mathf.Clamp(base.transform.localScale.x * angleRight, -60f, 60f);
		transGunRight.rotation = Quaternion.Lerp(transGunRight.rotation, Quaternion.Euler(transGunRight.rotation.eulerAngles.x, transGunRight.rotation.eulerAngles.y, originAngleGunRight + angleRight), Time.deltaTime * 10f);
	}
}
