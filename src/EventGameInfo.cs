using System;
using System.Collections.Generic;

/// <summary>
/// A limited-time event: its id, name and description, the window it runs in (DateTime strings),
/// the player level it needs, the mode it is played in, the progress it asks for (wins or shields)
/// with the losses it allows, the rewards on the progress bar and the bonus after each event PvP
/// match, its image, and its campaign battles.
/// </summary>
[Serializable]
public class EventGameInfo
{
    public string event_id;
    public LocalizedServerData event_name;
    public LocalizedServerData event_description;
    public string event_time_start;
    public string event_time_end;
    public EventGameType event_type;
    public EventGameRequireType event_require_type;
    public int event_require_num;
    public int event_require_user_level;
    public int event_punish_num;
    public string event_image;
    public List<EventGameRewardData> event_main_reward = new List<EventGameRewardData>();
    public List<int> event_bonus_reward = new List<int>();
    public List<EventGameRewardDetail> listReward = new List<EventGameRewardDetail>();
    public List<EventGameBotCampaignDetail> listBotCampaign = new List<EventGameBotCampaignDetail>();

    /// <summary>
    /// The event campaign's battle of that id, or null.
    /// </summary>
    public EventGameBotCampaignDetail GetBotCampaignMission(int id)
    {
        return listBotCampaign.Find(detail => detail.id == id);
    }

    /// <summary>
    /// The rewards of the bonus reward ids.
    /// </summary>
    public List<EventGameRewardDetail> GetListRewardBonus()
    {
        return listReward.FindAll(reward => event_bonus_reward.Contains(reward.reward_id));
    }
}
