/// <summary>
/// Daily bonus rows, stepped through in order by DailyQuestController, wrapping to the first.
/// </summary>
public class ConfigSumDailyQuest : ConfigTable<ConfigSumDailyQuestRecord>
{
}
