/*
 * Load fills each static table field once at boot, in a fixed order, by reading a TextAsset from
 * Resources and deserializing it with Json.NET. Every list table goes through the generic Table
 * helper, which wraps the rows in a new table object, while ConfigDefault is deserialized
 * directly. The fields stay null until Load runs, so any read before boot finishes meets null. A
 * missing asset stops Load with an exception at the first absent table.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's config tables, read at boot by Load() from Resources/DataTable/&lt;Name&gt;.json: one
/// JSON array of rows per table, and one object for ConfigDefault.
/// </summary>
public static class ConfigManager
{
    /// <summary>
    /// Deserialized as a single object, not a table, so it has no records and is null if its JSON
    /// text is the literal null.
    /// </summary>
    public static ConfigDefault configDefault;
    public static ConfigUnit configUnit;
    public static ConfigUnitLevel configUnitLevel;
    public static ConfigEnemy configEnemy;
    public static ConfigEnemyLevel configEnemyLevel;
    public static ConfigWeapon configWeapon;
    public static ConfigWeaponLevel configWeaponLevel;
    public static ConfigWeaponSkill configWeaponSkill;
    public static ConfigItem configItem;
    public static ConfigPurchase configPurchase;
    public static ConfigPacket configPacket;
    public static ConfigShop configShop;
    public static ConfigGacha configGacha;
    public static ConfigReward configReward;
    public static ConfigMission configMission;
    public static ConfigStage configStage;
    public static ConfigBot configBot;
    public static ConfigBotPvP configBotPvP;
    public static ConfigBotDifficultRate configBotDifficultRate;
    public static ConfigPriority configPriority;
    public static ConfigUserLevel configUserLevel;
    public static ConfigUserRank configUserRank;
    public static ConfigMarket configMarket;
    public static ConfigDailyLogin configDailyLogin;
    public static ConfigSumQuest configSumQuest;
    public static ConfigSumDailyQuest configSumDailyQuest;
    public static ConfigQuestKillEnemy configQuestKillEnemy;
    public static ConfigQuestPlayCard configQuestPlayCard;
    public static ConfigQuestRareCard configQuestRareCard;
    public static ConfigMainQuest configMainQuest;
    public static ConfigDailyQuest configDailyQuest;

    /// <summary>
    /// Each assignment replaces the previous table, so calling Load again reloads everything from
    /// Resources. A throw part way through leaves earlier fields already replaced and later ones as
    /// they were.
    /// </summary>
    public static void Load()
    {
        configDefault = JsonConvert.DeserializeObject<ConfigDefault>(ReadTable("ConfigDefault"));
        configUnit = Table<ConfigUnit, ConfigUnitRecord>("ConfigUnit");
        configUnitLevel = Table<ConfigUnitLevel, ConfigUnitLevelRecord>("ConfigUnitLevel");
        configEnemy = Table<ConfigEnemy, ConfigEnemyRecord>("ConfigEnemy");
        configEnemyLevel = Table<ConfigEnemyLevel, ConfigEnemyLevelRecord>("ConfigEnemyLevel");
        configWeapon = Table<ConfigWeapon, ConfigWeaponRecord>("ConfigWeapon");
        configWeaponLevel = Table<ConfigWeaponLevel, ConfigWeaponLevelRecord>("ConfigWeaponLevel");
        configWeaponSkill = Table<ConfigWeaponSkill, ConfigWeaponSkillRecord>("ConfigWeaponSkill");
        configItem = Table<ConfigItem, ConfigItemRecord>("ConfigItem");
        configPurchase = Table<ConfigPurchase, ConfigPurchaseRecord>("ConfigPurchase");
        configPacket = Table<ConfigPacket, ConfigPacketRecord>("ConfigPacket");
        configShop = Table<ConfigShop, ConfigShopRecord>("ConfigShop");
        configGacha = Table<ConfigGacha, ConfigGachaRecord>("ConfigGacha");
        configReward = Table<ConfigReward, ConfigRewardRecord>("ConfigReward");
        configMission = Table<ConfigMission, ConfigMissionRecord>("ConfigMission");
        configStage = Table<ConfigStage, ConfigStageRecord>("ConfigStage");
        configBot = Table<ConfigBot, ConfigBotRecord>("ConfigBot");
        configBotPvP = Table<ConfigBotPvP, ConfigBotPvPRecord>("ConfigBotPvP");
        configBotDifficultRate = Table<ConfigBotDifficultRate, ConfigBotDifficultRateRecord>("ConfigBotDifficultRate");
        configPriority = Table<ConfigPriority, ConfigPriorityRecord>("ConfigPriority");
        configUserLevel = Table<ConfigUserLevel, ConfigUserLevelRecord>("ConfigUserLevel");
        configUserRank = Table<ConfigUserRank, ConfigUserRankRecord>("ConfigUserRank");
        configMarket = Table<ConfigMarket, ConfigMarketRecord>("ConfigMarket");
        configDailyLogin = Table<ConfigDailyLogin, ConfigDailyLoginRecord>("ConfigDailyLogin");
        configSumQuest = Table<ConfigSumQuest, ConfigSumQuestRecord>("ConfigSumQuest");
        configSumDailyQuest = Table<ConfigSumDailyQuest, ConfigSumDailyQuestRecord>("ConfigSumDailyQuest");
        configQuestKillEnemy = Table<ConfigQuestKillEnemy, ConfigQuestKillEnemyRecord>("ConfigQuestKillEnemy");
        configQuestPlayCard = Table<ConfigQuestPlayCard, ConfigQuestPlayCardRecord>("ConfigQuestPlayCard");
        configQuestRareCard = Table<ConfigQuestRareCard, ConfigQuestRareCardRecord>("ConfigQuestRareCard");
        // The main and daily quest tables share the record type ConfigQuestRecord but are read
        // from different files.
        configMainQuest = Table<ConfigMainQuest, ConfigQuestRecord>("ConfigMainQuest");
        configDailyQuest = Table<ConfigDailyQuest, ConfigQuestRecord>("ConfigDailyQuest");
    }

    /// <summary>
    /// Resources.Load returns null for a missing path, so this check turns that into a
    /// FileNotFoundException naming the table instead of a null reference on text.
    /// </summary>
    private static string ReadTable(string name)
    {
        TextAsset asset = Resources.Load<TextAsset>("DataTable/" + name);
        if (asset == null) throw new System.IO.FileNotFoundException("Config table DataTable/" + name + " is missing");
        return asset.text;
    }

    /// <summary>
    /// T needs a parameterless constructor to be created with new T, and R ties each table type to
    /// its row type.
    /// </summary>
    private static T Table<T, R>(string name) where T : ConfigTable<R>, new() where R : ConfigRecord
    {
        // Example: a file holding [] yields a table with zero records, and a file holding null
        // yields the same, so records is never null here.
        return new T { records = JsonConvert.DeserializeObject<List<R>>(ReadTable(name)) ?? new List<R>() };
    }
}
