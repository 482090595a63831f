/// <summary>
/// What a reward or price is: an item, a unit card or a chest.
/// </summary>
public enum ObjectType
{
    item = 1,
    card = 2,
    chest = 3
}
