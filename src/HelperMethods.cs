using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers: random picks, reward data, and the roll of a gacha chest.
/// </summary>
public static class HelperMethods
{
    public static T GetRandomObjectInList<T>(List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static T GetRandomObjectInList<T>(T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }

    /// <summary>
    /// A positive number as a Roman numeral, e.g. 4 as IV and 14 as XIV.
    /// </summary>
    public static string IntToRoman(int number)
    {
        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        System.Text.StringBuilder roman = new System.Text.StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            while (number >= values[i])
            {
                roman.Append(numerals[i]);
                number -= values[i];
            }
        }
        return roman.ToString();
    }

    /// <summary>
    /// The sorting order of a sprite on the battlefield: the lower on screen, the nearer it is drawn.
    /// </summary>
    public static int GetLayerOrder(float y)
    {
        return -Mathf.FloorToInt(y * 100f);
    }

    /// <summary>
    /// The reward of a config row with its icon: an item's icon and type, a card's image, or a
    /// chest's image.
    /// </summary>
    public static RewardData GetRewardData(ConfigRewardRecord configReward)
    {
        RewardData rewardData = new RewardData
        {
            amountReward = configReward.num,
            objectType = configReward.object_type,
            objectID = configReward.object_id
        };
        switch (configReward.object_type)
        {
            case ObjectType.item:
                ConfigItemRecord configItem = ConfigManager.configItem.GetRecord(configReward.object_id);
                rewardData.itemType = configItem.item_type;
                rewardData.spriteReward = Resources.Load<Sprite>("Image/ImageUI/" + configItem.image_name);
                break;
            case ObjectType.card:
                rewardData.spriteReward = Resources.Load<Sprite>("Image/Character/" + ConfigManager.configUnit.GetRecord(configReward.object_id).card_image_name);
                break;
            case ObjectType.chest:
                rewardData.spriteReward = Resources.Load<Sprite>("Image/ImageUI/" + ConfigManager.configGacha.GetRecord(configReward.object_id).prefab_name);
                break;
        }
        return rewardData;
    }

    /// <summary>
    /// An event reward as shown, as GetRewardData gives a config row's.
    /// </summary>
    public static RewardData GetRewardEventData(EventGameRewardDetail eventReward)
    {
        return GetRewardData(new ConfigRewardRecord
        {
            reward_id = eventReward.reward_id,
            object_type = eventReward.object_type,
            object_id = eventReward.object_id,
            num = eventReward.num
        });
    }

    /// <summary>
    /// Rolls a chest: gold_min..gold_max gold, then number_card draws of card_min..card_max cards
    /// of a random unit whose rarity is drawn by the chest's weights. A card is new when the
    /// player does not own the unit. Draws of the same unit stay separate entries.
    /// </summary>
    public static List<OpenChestData> GetListOpenGachaData(ConfigGachaRecord configGacha)
    {
        List<OpenChestData> list = new List<OpenChestData>();
        list.Add(new OpenChestData
        {
            objectType = ObjectType.item,
            id = (int)ItemType.gold,
            amount = Random.Range(configGacha.gold_min, configGacha.gold_max + 1)
        });
        List<UnitData> listUnitAvailable = SingletonMono<DataManager>.instance.PlayerListUnitData.listUnitAvailable;
        for (int i = 0; i < configGacha.number_card; i++)
        {
            TypeUnitRare unitRare = GetRandomUnitRare(configGacha);
            ConfigUnitRecord configUnit = GetRandomObjectInList(ConfigManager.configUnit.records.FindAll(record => record.unit_rare == unitRare));
            list.Add(new OpenChestData
            {
                objectType = ObjectType.card,
                id = configUnit.id,
                amount = Random.Range(configGacha.card_min, configGacha.card_max + 1),
                isNewCard = !listUnitAvailable.Exists(unit => unit.id == configUnit.id)
            });
        }
        return list;
    }

    private static TypeUnitRare GetRandomUnitRare(ConfigGachaRecord configGacha)
    {
        int roll = Random.Range(0, configGacha.rate_brone + configGacha.rate_silver + configGacha.rate_gold);
        if (roll < configGacha.rate_brone)
        {
            return TypeUnitRare.Brone;
        }
        if (roll < configGacha.rate_brone + configGacha.rate_silver)
        {
            return TypeUnitRare.Silver;
        }
        return TypeUnitRare.Gold;
    }
}
