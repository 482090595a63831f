using System;
using Newtonsoft.Json;

/// <summary>
/// One owned unit: level, cards collected toward the next level, and the new-card mark. What the
/// next level costs is read from the unit level table for the current level; the last level has
/// no next row and is the max.
/// </summary>
[Serializable]
public class UnitData
{
    public int id;
    public int currentLevel;
    public int currentCardCollect;
    public bool isNewCard;

    [JsonIgnore]
    public bool isMaxLevel
    {
        get { return ConfigManager.configUnitLevel.GetConfigUnitLevel(id, currentLevel + 1) == null; }
    }

    [JsonIgnore]
    public int numCardNeedToUprade
    {
        get
        {
            ConfigUnitLevelRecord config = ConfigManager.configUnitLevel.GetConfigUnitLevel(id, currentLevel);
            return config != null ? config.num_card_upgrade : 0;
        }
    }

    [JsonIgnore]
    public int numItemNeedToUpgrade
    {
        get
        {
            ConfigUnitLevelRecord config = ConfigManager.configUnitLevel.GetConfigUnitLevel(id, currentLevel);
            return config != null ? config.num_item_upgrade : 0;
        }
    }

    [JsonIgnore]
    public ItemType itemUpgrade
    {
        get
        {
            ConfigUnitLevelRecord config = ConfigManager.configUnitLevel.GetConfigUnitLevel(id, currentLevel);
            return config != null ? (ItemType)config.item_upgrade : default(ItemType);
        }
    }

    /// <summary>
    /// Enough cards for the next level, which must exist.
    /// </summary>
    [JsonIgnore]
    public bool isEnoughCardToUpgrade
    {
        get { return !isMaxLevel && currentCardCollect >= numCardNeedToUprade; }
    }
}
