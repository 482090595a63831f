using System;

/// <summary>
/// Walks the unit toward a point half a unit in front of the enemy base, or holds it idle.
/// </summary>
[Serializable]
public class FSM_UnitNormalLocomotionState : UnitLocomotionState<UnitNormalControl>
{
	protected override float Velocity { set { parent.dataBinding.Velocity = value; } }

	protected override UnitControl Target { get { return parent.currentUnitTarget; } }

	protected override float RangeAttackY { get { return parent.rangeAttackY; } }
}
