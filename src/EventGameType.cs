/// <summary>
/// The mode an event is played in, campaign or PvP, numbered from 1 so a default 0 matches neither.
/// </summary>
public enum EventGameType
{
    campaign = 1,
    pvp = 2
}
