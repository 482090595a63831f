/// <summary>
/// Kinds of items; gold's number is also the id of a chest's gold reward.
/// </summary>
public enum ItemType
{
    gold = 1,
    cash = 2,
    exp = 3,
    silverKey = 4,
    goldKey = 5,
    platinumKey = 6
}
