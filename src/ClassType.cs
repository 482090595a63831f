/// <summary>
/// The class an enemy record gives in its class_type field.
/// </summary>
public enum ClassType
{
    Tanker = 1,
    Ranger = 2,
    Turret = 3,
    Fence = 4,
    Spell = 5
}
