/// <summary>
/// A shop section (1 cash, 2 gold, 3 keys) and the comma list of its purchase ids.
/// </summary>
public class ConfigShopRecord : ConfigRecord
{
    public string purchase_id;
}
