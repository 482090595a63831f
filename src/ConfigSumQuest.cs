/// <summary>
/// Main-quest bonus rows; DoneOneMainQuest moves through them in order, staying on the last.
/// </summary>
public class ConfigSumQuest : ConfigTable<ConfigSumQuestRecord>
{
}
