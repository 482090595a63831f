using System;
using System.Collections.Generic;

/// <summary>
/// The current market offers and the time (a DateTime string) when they are renewed.
/// </summary>
[Serializable]
public class PlayerMarketData
{
    public List<MarketData> listMarketData = new List<MarketData>();
    public string dateTimeResetMarket;
    public bool isResetMarket;
}
