/// <summary>
/// Same row type as ConfigDailyQuest; rows come from DataTable/ConfigMainQuest.
/// </summary>
public class ConfigMainQuest : ConfigTable<ConfigQuestRecord>
{
}
