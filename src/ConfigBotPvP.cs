using System.Collections.Generic;

public class ConfigBotPvP : ConfigTable<ConfigBotPvPRecord>
{
    /// <summary>
    /// The bots of this rank at this difficulty.
    /// </summary>
    public List<ConfigBotPvPRecord> GetListConfig(int rankLevel, int difficult)
    {
        return records.FindAll(record => record.userRank == rankLevel && record.difficult == difficult);
    }

    /// <summary>
    /// The bots a player of this level may meet: those whose level is at most the player's.
    /// </summary>
    public List<ConfigBotPvPRecord> GetListConfig(int userLevel)
    {
        return records.FindAll(record => record.botLevel <= userLevel);
    }
}
