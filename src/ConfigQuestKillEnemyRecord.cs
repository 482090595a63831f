/// <summary>
/// What a kill quest counts: kills of enemy enemy_id, kills made by unit unit_id, or both; 0 for
/// either means any.
/// </summary>
public class ConfigQuestKillEnemyRecord : ConfigRecord
{
    public int enemy_id;
    public int unit_id;
}
