/// <summary>
/// Daily quest table; its rows share ConfigQuestRecord with the main quests.
/// </summary>
public class ConfigDailyQuest : ConfigTable<ConfigQuestRecord>
{
}
