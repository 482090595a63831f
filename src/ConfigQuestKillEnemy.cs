/// <summary>
/// Kill quest detail rows, looked up by id; an unknown id gives null.
/// </summary>
public class ConfigQuestKillEnemy : ConfigTable<ConfigQuestKillEnemyRecord>
{
}
