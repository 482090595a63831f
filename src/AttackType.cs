/// <summary>
/// An attack's kind, melee or ranged, as read from config.
/// </summary>
public enum AttackType
{
    Melee = 1,
    Range = 2
}
