using System;
using UnityEngine;

/// <summary>
/// Walks a unit toward a point half a unit in front of the enemy base, or holds it idle, as the
/// biker's locomotion does; each unit's state gives its animation speed, target and height range.
/// </summary>
[Serializable]
public abstract class UnitLocomotionState<T> : FSMState where T : UnitControl
{
	[NonSerialized]
	public T parent;

	protected abstract float Velocity { set; }

	protected abstract UnitControl Target { get; }

	protected abstract float RangeAttackY { get; }

	public bool isIdle = true;

	public override void OnEnter()
	{
		parent.isStart = false;
		Velocity = 0f;
	}

	public override void OnEnter(object userData)
	{
		// userData must be a boxed bool; true means standing still.
		OnLocomotion((bool)userData);
	}

	public void OnLocomotion(bool _isIdle)
	{
		isIdle = _isIdle;
		if (isIdle)
		{
			parent.isStart = false;
			Velocity = 0f;
		}
		else
		{
			parent.isStart = true;
			Velocity = 1f;
		}
	}

	public override void OnUpdate()
	{
		// Stop point sits 0.5 units past the base x on the unit's facing side, at the unit's own
		// height.
		Vector3 posBaseAttack = new Vector3(parent.posBase.x + 0.5f * parent.checkPosXLeftRight, parent.trans.position.y, parent.posBase.z);
		// Idles when within attack range of the base point, unless a ranged unit still has a
		// living target.
		if (Math.Abs(parent.trans.position.x - posBaseAttack.x) <= parent.AttackRange && (parent.dataCreateUnit.attackType != AttackType.Range || !Target || Target.isDie))
		{
			OnLocomotion(_isIdle: true);
		}
		else
		{
			if (Target && !Target.isDie)
			{
				// Slides vertically toward the target at half speed until the height gap fits
				// rangeAttackY.
				if (Mathf.Abs(parent.trans.position.y - Target.trans.position.y) > RangeAttackY)
				{
					Vector3 target = new Vector3(parent.trans.position.x, Target.trans.position.y, parent.trans.position.z);
					parent.trans.position = Vector3.MoveTowards(parent.trans.position, target, parent.SpeedMove / 2f * Time.deltaTime);
				}
				if (Math.Abs(parent.trans.position.x - Target.trans.position.x) <= parent.AttackRange)
				{
					// Already within horizontal attack range of the target, so only the vertical
					// move happens.
					return;
				}
			}
			parent.trans.position = Vector3.MoveTowards(parent.trans.position, posBaseAttack, parent.SpeedMove * Time.deltaTime);
		}
	}

	public override void OnExit()
	{
		parent.isStart = false;
	}
}
