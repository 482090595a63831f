/// <summary>
/// Rows are read from DataTable/ConfigItem by ConfigManager.Load.
/// </summary>
public class ConfigItem : ConfigTable<ConfigItemRecord>
{
}
