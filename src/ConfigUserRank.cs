public class ConfigUserRank : ConfigTable<ConfigUserRankRecord>
{
    /// <summary>
    /// The highest rank whose point is at most rankPoint; the lowest rank below that.
    /// </summary>
    public ConfigUserRankRecord GetCurrentRank(int rankPoint)
    {
        ConfigUserRankRecord lowest = null;
        ConfigUserRankRecord best = null;
        foreach (ConfigUserRankRecord record in records)
        {
            if (lowest == null || record.point < lowest.point) lowest = record;
            if (record.point <= rankPoint && (best == null || record.point > best.point)) best = record;
        }
        return best ?? lowest;
    }
}
