/// <summary>
/// Shop section rows, each found by its id with GetRecord, null if missing.
/// </summary>
public class ConfigShop : ConfigTable<ConfigShopRecord>
{
}
