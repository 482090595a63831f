/// <summary>
/// Ground, Sky and Defense (buildings) are 1, 2 and 3, as attack_zone_type_list names them.
/// </summary>
public enum ZoneType
{
    None = 0,
    Ground = 1,
    Sky = 2,
    Defense = 3,
    Flying = Sky,
    Offense = 5,
    Defend = 6
}
