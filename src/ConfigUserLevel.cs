public class ConfigUserLevel : ConfigTable<ConfigUserLevelRecord>
{
    /// <summary>
    /// Null past the last level.
    /// </summary>
    public ConfigUserLevelRecord GetConfigUserLevel(int level)
    {
        return records.Find(record => record.level == level);
    }
}
