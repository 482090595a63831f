/// <summary>
/// Unit card rows in file order; GetRecord finds a unit by id, null otherwise.
/// </summary>
public class ConfigUnit : ConfigTable<ConfigUnitRecord>
{
}
