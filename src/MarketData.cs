using System;

/// <summary>
/// One card offer of the market: the unit and card count, and its price (an item, a store bundle
/// or a rewarded ad).
/// </summary>
[Serializable]
public class MarketData
{
    public int idUnit;
    public int amount;
    public string idDollarBundle;
    public bool isBought;
    public ObjectType payObjectType;
    public int payObjectID;
    public int payObjectNum;
    public bool isWatchAds;
}
