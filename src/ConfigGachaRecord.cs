/// <summary>
/// A chest. It opens with require_item_num of key item require_item_id, free every time_get_free
/// minutes, or by a rewarded ad when watchAds. Its roll: gold_min..gold_max gold, and number_card
/// card draws of card_min..card_max cards each, whose rarity is drawn with the weights
/// rate_brone / rate_silver / rate_gold.
/// </summary>
public class ConfigGachaRecord : ConfigRecord
{
    public string gacha_name;
    public string prefab_name;
    public int require_item_id;
    public int require_item_num;
    public int time_get_free;
    public bool watchAds;
    public int gold_min;
    public int gold_max;
    public int number_card;
    public int card_min;
    public int card_max;
    public int rate_brone;
    public int rate_silver;
    public int rate_gold;
}
