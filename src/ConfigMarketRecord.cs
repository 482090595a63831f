/// <summary>
/// A card offer of the market, shown from player level user_level: numCard cards of unit_id, paid
/// with the store product payDollarID (price in dollars) or, when that is empty, payObjectNum of
/// payObjectID.
/// </summary>
public class ConfigMarketRecord : ConfigRecord
{
    public int user_level;
    public int unit_id;
    public int numCard;
    public string payDollarID;
    public ObjectType payObjectType;
    public int payObjectID;
    public int payObjectNum;
    public float price;
}
