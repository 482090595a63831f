/// <summary>
/// How an attack deals damage: to one target or over an area.
/// </summary>
public enum MakeDamageType
{
    TargetDamage = 1,
    AOEDamage = 2
}
