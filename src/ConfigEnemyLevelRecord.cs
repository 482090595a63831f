/// <summary>
/// An enemy's health and damage at one level, keyed by enemy_id.
/// </summary>
public class ConfigEnemyLevelRecord : ConfigRecord
{
    public int enemy_id;
    public int level;
    public int health;
    public int damage;
}
