public class ConfigEnemyLevel : ConfigTable<ConfigEnemyLevelRecord>
{
    /// <summary>
    /// Null past the enemy's last level.
    /// </summary>
    public ConfigEnemyLevelRecord GetConfigEnemyLevel(int enemyId, int level)
    {
        return records.Find(record => record.enemy_id == enemyId && record.level == level);
    }
}
