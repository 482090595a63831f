/// <summary>
/// Campaign enemy table; health and damage per level are in ConfigEnemyLevel.
/// </summary>
public class ConfigEnemy : ConfigTable<ConfigEnemyRecord>
{
}
