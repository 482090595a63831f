using System;
using System.Collections.Generic;

/// <summary>
/// A limited-time event: its id, the window it runs in (DateTime strings) and the player level it
/// needs.
/// </summary>
[Serializable]
public class EventGameInfo
{
    public string event_id;
    public string event_time_start;
    public string event_time_end;
    public int event_require_user_level;
    public List<EventGameBotCampaignDetail> listBotCampaign = new List<EventGameBotCampaignDetail>();

    /// <summary>
    /// The event campaign's battle of that id, or null.
    /// </summary>
    public EventGameBotCampaignDetail GetBotCampaignMission(int id)
    {
        return listBotCampaign.Find(detail => detail.id == id);
    }
}
