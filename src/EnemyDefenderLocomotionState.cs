/// <summary>
/// Binds the enemy walk-and-wait locomotion to an EnemyDefenderControl, which supplies the
/// animation speed, target, height range, waiting flag and the walk and wait times.
/// </summary>
[System.Serializable]
public class EnemyDefenderLocomotionState : EnemyLocomotionState<EnemyDefenderControl>
{
    protected override float Velocity { set { parent.dataBinding.Velocity = value; } }

    protected override UnitControl Target { get { return parent.currentUnitTarget; } }

    protected override float RangeAttackY { get { return parent.rangeAttackY; } }

    protected override bool IsWaitingToMove { get { return parent.isWaitingToMove; } set { parent.isWaitingToMove = value; } }

    protected override float TimeMove()
    {
        return parent.GetTimeMove();
    }

    protected override float TimeWait()
    {
        return parent.GetTimeWait();
    }
}
