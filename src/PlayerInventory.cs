/*
 * Only the items dictionary is serialized; the named getters are JsonIgnore shortcuts that read it
 * through GetAmount.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Item amounts by item type (gold, cash, total exp, keys); a type never held counts 0.
/// </summary>
[Serializable]
public class PlayerInventory
{
    public Dictionary<ItemType, int> items = new Dictionary<ItemType, int>();

    [JsonIgnore] public int Gold { get { return GetAmount(ItemType.gold); } }
    [JsonIgnore] public int Cash { get { return GetAmount(ItemType.cash); } }
    [JsonIgnore] public int SilverKey { get { return GetAmount(ItemType.silverKey); } }
    [JsonIgnore] public int GoldKey { get { return GetAmount(ItemType.goldKey); } }
    [JsonIgnore] public int PlatinumKey { get { return GetAmount(ItemType.platinumKey); } }

    public int GetAmount(ItemType itemType)
    {
        int amount;
        // A missing type reads as 0 and is not added to the dictionary.
        return items.TryGetValue(itemType, out amount) ? amount : 0;
    }

    public void SetAmount(ItemType itemType, int amount)
    {
        // Overwrites the stored amount, adding the type when absent; the amount is not bounded.
        items[itemType] = amount;
    }
}
