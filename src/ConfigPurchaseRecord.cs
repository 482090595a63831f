/// <summary>
/// A shop offer: buy_num_bonus of item buy_object_id, paid by the store product pay_dolla_id, by a
/// rewarded ad (isWatchAds), or with pay_num of item pay_object_id. price is the store product's
/// price in dollars.
/// </summary>
public class ConfigPurchaseRecord : ConfigRecord
{
    public string image_name;
    public string pay_dolla_id;
    public int pay_object_id;
    public int pay_num;
    public int buy_object_id;
    public int buy_num_bonus;
    public int free_bonus_percent;
    public bool isWatchAds;
    public float price;
}
