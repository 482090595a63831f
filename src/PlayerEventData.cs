using System;
using System.Collections.Generic;

/// <summary>
/// The player's progress in one event: wins, losses, shields won, and the reward indexes claimed.
/// </summary>
[Serializable]
public class PlayerEventData
{
    public string event_id;
    public int numWin;
    public int numLose;
    public int numShield;
    public List<int> lsRewardClaimed = new List<int>();

    public PlayerEventData()
    {
    }

    public PlayerEventData(string event_id)
    {
        this.event_id = event_id;
    }
}
