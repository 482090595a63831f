using System;

/// <summary>
/// A reward on the event's progress bar: reached at progress reward_index, it gives the reward
/// reward_id of the event's list.
/// </summary>
[Serializable]
public class EventGameRewardData
{
    public int reward_index;
    public int reward_id;
}
