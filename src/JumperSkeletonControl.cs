using Spine.Unity;
using UnityEngine;

/// <summary>
/// Aims two guns at the current target after Spine's world update, and returns them to their rest
/// angle when not attacking.
/// </summary>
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

	/// <summary>
	/// On death, bones go back to following the animation and all aiming stops for good.
	/// </summary>
	private void UnitDie()
	{
		isDie = true;
		SkeletonUtilityBone[] array = bones;
		foreach (SkeletonUtilityBone obj in array)
		{
			obj.mode = SkeletonUtilityBone.Mode.Follow;
		}
	}

	private void Start()
	{
		// Aiming runs on the skeleton's UpdateWorld so it is applied after the animation pose, not
		// overwritten by it.
		skeletonAnim.UpdateWorld += UpdateLocal;
		originAngleGunLeft = transGunLeft.rotation.eulerAngles.z;
		originAngleGunRight = transGunRight.rotation.eulerAngles.z;
	}

	private void Update()
	{
		if (isDie)
		{
			return;
		}
		// Idle units ease each gun back to the angle captured in Start; while attacking,
		// UpdateLocal owns the rotation instead.
		if (((bool)unitControl && unitControl.isAttacking && !unitControl.isDie) || !unitControl)
		{
			return;
		}
		// Lerp factor deltaTime*10 closes about a sixth of the gap per frame at 60 fps (1/60*10).
		transGunLeft.rotation = Quaternion.Lerp(transGunLeft.rotation, Quaternion.Euler(transGunLeft.rotation.eulerAngles.x, transGunLeft.rotation.eulerAngles.y, originAngleGunLeft), Time.deltaTime * 10f);
		transGunRight.rotation = Quaternion.Lerp(transGunRight.rotation, Quaternion.Euler(transGunRight.rotation.eulerAngles.x, transGunRight.rotation.eulerAngles.y, originAngleGunRight), Time.deltaTime * 10f);
	}

	private void UpdateLocal(ISkeletonAnimation skeletonRenderer)
	{
		if (isDie)
		{
			return;
		}
		if ((bool)unitControl && (!unitControl.isAttacking || unitControl.isDie))
		{
			return;
		}
		Vector3 position = Vector3.zero;
		// With no live target, the guns aim at the ground level below the unit's base position.
		if (!currentTarget || !currentTarget.transHit)
		{
			position = new Vector2(unitControl.posBase.x, transAnchorGround.position.y);
		}
		else
		{
			position = currentTarget.transHit.position;
		}
		Vector3 vector = transGunLeftCenter.InverseTransformPoint(position);
		// Atan of y/x gives a half-plane angle, so targets behind the pivot aim as if in front;
		// 57.29578 converts radians to degrees.
		float num = Mathf.Atan(vector.y / vector.x) * 57.29578f;
		// Multiplying by localScale.x mirrors the angle for flipped units; the result is capped to
		// ±60°.
		num = Mathf.Clamp(base.transform.localScale.x * num, -60f, 60f);
		transGunLeft.rotation = Quaternion.Lerp(transGunLeft.rotation, Quaternion.Euler(transGunLeft.rotation.eulerAngles.x, transGunLeft.rotation.eulerAngles.y, originAngleGunLeft + num), Time.deltaTime * 10f);
		Vector3 vector2 = transGunRightCenter.InverseTransformPoint(position);
		float num2 = Mathf.Atan(vector2.y / vector2.x) * 57.29578f;
		num2 = Mathf.Clamp(base.transform.localScale.x * num2, -60f, 60f);
		transGunRight.rotation = Quaternion.Lerp(transGunRight.rotation, Quaternion.Euler(transGunRight.rotation.eulerAngles.x, transGunRight.rotation.eulerAngles.y, originAngleGunRight + num2), Time.deltaTime * 10f);
	}
}
