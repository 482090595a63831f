/*
 * Chooses the turret's target and decides when to attack. Every 0.1 s it either drops the held
 * target or, with none held, scans the enemy list for the nearest valid unit; once a target exists
 * and AttackSpeed seconds have passed since entering idle, it switches to attack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AeroGunIdleState : FSMState {

	//Component

	[NonSerialized]
	public AeroGunControl parent;

	//Values

	float timer;
	float timerCheckDetect;

	List<UnitControl> listUnitInRangeDetect = new List<UnitControl>();


	public override void OnEnter()
	{
		parent.isStart = true;
        // Resetting the timer makes every return to idle wait AttackSpeed seconds before the next
        // attack.
        timer = 0f;
	}

	public override void OnUpdate()
	{
		timer += Time.deltaTime;

		timerCheckDetect -= Time.deltaTime;
		if(timerCheckDetect < 0)
		{
			timerCheckDetect = 0.1f;

			if(parent.currentUnitAttack != null)
			{
				// A target is dropped once it is dead, behind the turret or out of AttackRange.
				if(parent.currentUnitAttack.isDie || (parent.trans.position.x - parent.currentUnitAttack.trans.position.x) * parent.checkPosXLeftRight > 0 || Vector2.Distance(parent.trans.position, parent.currentUnitAttack.trans.position) > parent.AttackRange)
					parent.currentUnitAttack = null;
			}else if(parent.currentUnitAttack == null || parent.currentUnitAttack.isDie)
			{
				listUnitInRangeDetect.Clear();

				foreach (UnitControl UnitOnNavMap in parent.listUnitEnemy)
				{
					// Skips units in zones the turret can't hit, units with isVisbile set, and
					// dead ones.
					if (!parent.ListZoneCanAttack.Contains(UnitOnNavMap.ZoneActiveType) || UnitOnNavMap.isVisbile || UnitOnNavMap.isDie)
						continue;

					float disFactor = Mathf.Abs(parent.trans.position.x - UnitOnNavMap.trans.position.x);

					// Reach is judged on x alone here, while dropping a target uses the full
					// distance.
					if (disFactor <= parent.AttackRange)
					{
						// Only units in front count: with checkPosXLeftRight 1, a turret at x 0
						// and a unit at x 3 give -3, which passes.
						if ((parent.trans.position.x - UnitOnNavMap.trans.position.x) * parent.checkPosXLeftRight < 0)
							listUnitInRangeDetect.Add(UnitOnNavMap);
					}

					if (listUnitInRangeDetect.Count > 0)
					{
						// Candidates are ordered by full 2D distance, and the nearest becomes the
						// target.
						listUnitInRangeDetect.Sort(delegate (UnitControl unitA, UnitControl unitB)
						{
							return Vector2.Distance(parent.trans.position, unitA.trans.position).CompareTo(Vector2.Distance(parent.trans.position, unitB.trans.position));
						});

						parent.currentUnitAttack = listUnitInRangeDetect[0];
					}
				}
			}
		
			if(parent.currentUnitAttack != null && timer >= parent.AttackSpeed)
			{
				parent.GoToState(parent.attackState);
			}
		}
	}

	public override void OnExit()
	{
		parent.isStart = false;
	}

}
