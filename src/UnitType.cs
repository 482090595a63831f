/// <summary>
/// Unit kinds valued 1 and 2; the default value 0 names neither.
/// </summary>
public enum UnitType
{
    Attack = 1,
    Defense = 2
}
