public class ConfigUnitLevel : ConfigTable<ConfigUnitLevelRecord>
{
    /// <summary>
    /// Null past the unit's last level.
    /// </summary>
    public ConfigUnitLevelRecord GetConfigUnitLevel(int unitId, int level)
    {
        return records.Find(record => record.unit_id == unitId && record.level == level);
    }
}
