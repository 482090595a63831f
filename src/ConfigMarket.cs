using System.Collections.Generic;

public class ConfigMarket : ConfigTable<ConfigMarketRecord>
{
    /// <summary>
    /// The offers open to a player of this level.
    /// </summary>
    public List<ConfigMarketRecord> GetListConfigMarket(int userLevel)
    {
        return records.FindAll(record => record.user_level <= userLevel);
    }

    /// <summary>
    /// How many different units those offers hold, the most the market can show without a repeat.
    /// </summary>
    public int GetNumberUnitInMarket(int userLevel)
    {
        HashSet<int> units = new HashSet<int>();
        foreach (ConfigMarketRecord record in GetListConfigMarket(userLevel)) units.Add(record.unit_id);
        return units.Count;
    }
}
