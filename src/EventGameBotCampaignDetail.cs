using System;

/// <summary>
/// One bot battle of an event campaign: a campaign bot (its name and the enemies it deploys over
/// the battle, at the start and after the time-out) with its base HP.
/// </summary>
[Serializable]
public class EventGameBotCampaignDetail : ConfigBotRecord
{
    public int base_hp;
}
