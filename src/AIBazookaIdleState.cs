/*
 * Each frame advances the cooldown timer, but target checks run only every 0.1 seconds. A held
 * target is kept or dropped, and an empty slot is filled with the nearest eligible enemy. Once a
 * target exists and timer reaches parent.AttackSpeed, the parent switches to attackState. Entering
 * resets the timer and sets parent.isStart; exiting clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The turret's idle: holds the nearest live enemy ahead within AttackRange and attacks it once
/// AttackSpeed seconds have passed since entering.
/// </summary>
[Serializable]
public class AIBazookaIdleState : FSMState
{
	[NonSerialized]
	public AIBazookaControl parent;

	private float timer;

	private float timerCheckDetect;

	private List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();

	public override void OnEnter()
	{
		parent.isStart = true;
		timer = 0f;
	}

	public override void OnUpdate()
	{
		timer += Time.deltaTime;
		timerCheckDetect -= Time.deltaTime;
		if (timerCheckDetect >= 0f)
		{
			return;
		}
		timerCheckDetect = 0.1f;

		// A target that died, fell behind or left the range is dropped.
		UnitControl target = parent.currentUnitAttack;
		// Example with checkPosXLeftRight 1: parent x 5 and target x 3 give 2, which is above
		// zero, so the target is behind and is dropped.
		if (target != null && (target.isDie || (parent.trans.position.x - target.trans.position.x) * parent.checkPosXLeftRight > 0f || Vector2.Distance(parent.trans.position, target.trans.position) > parent.AttackRange))
		{
			parent.currentUnitAttack = null;
		}

		if (parent.currentUnitAttack == null)
		{
			listUnitInRangeDetect.Clear();
			foreach (UnitControl unit in parent.listUnitEnemy)
			{
				if (!parent.ListZoneCanAttack.Contains(unit.ZoneActiveType) || unit.isVisbile || unit.isDie)
				{
					continue;
				}
				// Candidates are filtered by horizontal distance only, and the strict less-than
				// excludes a unit at the same x.
				if (Mathf.Abs(parent.trans.position.x - unit.trans.position.x) <= parent.AttackRange && (parent.trans.position.x - unit.trans.position.x) * parent.checkPosXLeftRight < 0f)
				{
					listUnitInRangeDetect.Add(unit);
				}
			}
			if (listUnitInRangeDetect.Count > 0)
			{
				listUnitInRangeDetect.Sort((unitA, unitB) => Vector2.Distance(parent.trans.position, unitA.trans.position).CompareTo(Vector2.Distance(parent.trans.position, unitB.trans.position)));
				parent.currentUnitAttack = listUnitInRangeDetect[0];
			}
		}

		if (parent.currentUnitAttack != null && timer >= parent.AttackSpeed)
		{
			parent.GoToState(parent.attackState);
		}
	}

	public override void OnExit()
	{
		parent.isStart = false;
	}
}
