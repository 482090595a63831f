/// <summary>
/// An item the player holds (its id equals its ItemType value); the notify texts and the shop
/// section are shown when the player lacks it.
/// </summary>
public class ConfigItemRecord : ConfigRecord
{
    public string item_name;
    public ItemType item_type;
    public string image_name;
    public int indexInShopView;
    public string notifyBanner;
    public string notifyDescription;
}
