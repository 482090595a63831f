/// <summary>
/// Rows are read from DataTable/ConfigGacha by ConfigManager.Load.
/// </summary>
public class ConfigGacha : ConfigTable<ConfigGachaRecord>
{
}
