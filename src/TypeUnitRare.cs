/// <summary>
/// Rarity grades valued 1 to 3; the default value 0 names none.
/// </summary>
public enum TypeUnitRare
{
    Brone = 1,
    Silver = 2,
    Gold = 3
}
