/*
 * Moves the biker toward its base attack point and its current target, and toggles between idle
 * and moving. The idle flag, parent.isStart and the animator velocity are always set together.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitBikerLocomotionState : FSMState
{
	[NonSerialized]
	public UnitBikerControl parent;

	public bool isIdle = true;

	public override void OnEnter()
	{
		parent.isStart = false;
		parent.dataBinding.Velocity = 0f;
	}

	public override void OnEnter(object userData)
	{
		isIdle = (bool)userData;
		if (isIdle)
		{
			parent.isStart = false;
			parent.dataBinding.Velocity = 0f;
		}
		else
		{
			parent.isStart = true;
			parent.dataBinding.Velocity = 1f;
		}
	}

	public void OnLocomotion(bool _isIdle)
	{
		isIdle = _isIdle;
		if (isIdle)
		{
			parent.isStart = false;
			parent.dataBinding.Velocity = 0f;
		}
		else
		{
			parent.isStart = true;
			parent.dataBinding.Velocity = 1f;
		}
	}

	public override void OnUpdate()
	{
		Vector3 posBaseAttack = new Vector3(parent.posBase.x + 0.5f * parent.checkPosXLeftRight, parent.trans.position.y, parent.posBase.z);
		// The biker stops within AttackRange of the base point, unless it is ranged and still has
		// a living target.
		if (Math.Abs(parent.trans.position.x - posBaseAttack.x) <= parent.AttackRange && (parent.dataCreateUnit.attackType != AttackType.Range || !parent.currentUnitTarget || parent.currentUnitTarget.isDie))
		{
			OnLocomotion(_isIdle: true);
		}
		else
		{
			if (parent.currentUnitTarget && !parent.currentUnitTarget.isDie)
			{
				// It lines up vertically with the target at half speed before or while advancing.
				if (Mathf.Abs(parent.trans.position.y - parent.currentUnitTarget.trans.position.y) > parent.rangeAttackY)
				{
					Vector3 target = new Vector3(parent.trans.position.x, parent.currentUnitTarget.trans.position.y, parent.trans.position.z);
					parent.trans.position = Vector3.MoveTowards(parent.trans.position, target, parent.SpeedMove / 2f * Time.deltaTime);
				}
				// Once within AttackRange on x of the target, it stops advancing.
				if (Math.Abs(parent.trans.position.x - parent.currentUnitTarget.trans.position.x) <= parent.AttackRange)
				{
					return;
				}
			}
			// Otherwise it advances toward the base point at full speed.
			parent.trans.position = Vector3.MoveTowards(parent.trans.position, posBaseAttack, parent.SpeedMove * Time.deltaTime);
		}
	}

	public override void OnExit()
	{
		parent.isStart = false;
	}
}
