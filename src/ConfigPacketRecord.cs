/// <summary>
/// A combo pack bought with the store product pay_dolla_id; it grants every purchase in purchase_id.
/// </summary>
public class ConfigPacketRecord : ConfigRecord
{
    public string packet_name;
    public string combo_image;
    public string pay_dolla_id;
    public string purchase_id;
}
