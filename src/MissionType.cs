/// <summary>
/// Kinds of battle GameManager starts; the PvE kinds load no campaign scene.
/// </summary>
public enum MissionType
{
    Campaign = 0,
    PVP = 1,
    PVE = 2,
    EventCampaign = 3,
    EventPvP = 4,
    EventPvE = 5
}
