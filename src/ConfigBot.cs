/// <summary>
/// Campaign bot table, loaded from ConfigBot.json as ConfigBotRecord rows.
/// </summary>
public class ConfigBot : ConfigTable<ConfigBotRecord>
{
}
