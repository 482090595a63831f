/// <summary>
/// Whether an attack hits one target, an area, or several.
/// </summary>
public enum AttackTargetType
{
    Single = 1,
    AOE = 2,
    Multi = 3
}
