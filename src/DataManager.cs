using System;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// The player's profile and units, and the rules that change them. Each action changes the data
/// here; the subclasses (offline, online) override the actions to save what changed. The save
/// hooks that have nothing to change are left empty for them to fill; SaveUnitData, SaveMarketData
/// and LoseMission save everything here, since the offline save does not override them.
/// </summary>
public class DataManager : SingletonMono<DataManager>
{
    /// <summary>
    /// The PvP chest slots a new player starts with, all empty.
    /// </summary>
    private const int NumberChestSlotPvP = 4;

    public PlayerData PlayerData { get; set; }

    public PlayerUnitData PlayerListUnitData { get; set; }

    public virtual void InitData(Action callBack, bool isFirstLogin)
    {
        PlayerData = CreateNewPlayerData();
        PlayerListUnitData = CreatePlayerUnitData();
        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// Level 1 with the exp of its level row, the weapons that unlock at level 1 (the first one
    /// equipped), every item at 0, stage 1, the market due for renewal now, the first bonus rows of
    /// the quests, and empty PvP chest slots.
    /// </summary>
    public PlayerData CreateNewPlayerData()
    {
        PlayerData data = new PlayerData();

        PlayerInfo info = data.playerInfoData;
        info.playerName = "Player";
        info.playerCurrentLevel = 1;
        info.playerCurrentExp = 0;
        info.expToReachNextLevel = ExpToReachNextLevel(info.playerCurrentLevel);

        foreach (ConfigWeaponRecord config in ConfigManager.configWeapon.records)
        {
            if (config.user_level_unlock <= info.playerCurrentLevel)
            {
                data.playerWeaponData.listAvailableWeapon.Add(new WeaponLevelData { id = config.id, level = 1 });
            }
        }
        if (data.playerWeaponData.listAvailableWeapon.Count > 0)
        {
            data.playerWeaponData.currentWeapon = data.playerWeaponData.listAvailableWeapon[0];
        }

        foreach (ConfigItemRecord config in ConfigManager.configItem.records)
        {
            data.playerInventoryData.SetAmount(config.item_type, 0);
        }

        data.playerMissionData = new PlayerMissionData(true);

        data.playerMarketData.dateTimeResetMarket = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().ToString(CultureInfo.InvariantCulture);
        data.playerMarketData.isResetMarket = true;

        if (ConfigManager.configSumQuest.records.Count > 0)
        {
            data.playerQuestObjectData.playerMainQuestData.currentSumQuestID = ConfigManager.configSumQuest.records[0].id;
        }
        if (ConfigManager.configSumDailyQuest.records.Count > 0)
        {
            data.playerQuestObjectData.playerDailyQuestData.currentSumRewardId = ConfigManager.configSumDailyQuest.records[0].id;
        }

        for (int i = 0; i < NumberChestSlotPvP; i++)
        {
            data.playerMultiPlayerData.chestRewardMultiPlayData.listChestReward.Add(new ChestRewardData());
        }
        return data;
    }

    /// <summary>
    /// Every unit that unlocks at level 1, at level 1 with no cards; the deck holds them in table
    /// order up to maxUnitAllow.
    /// </summary>
    public PlayerUnitData CreatePlayerUnitData()
    {
        PlayerUnitData data = new PlayerUnitData();
        foreach (ConfigUnitRecord config in ConfigManager.configUnit.records)
        {
            if (config.levelToUnlock <= 1)
            {
                data.listUnitAvailable.Add(new UnitData { id = config.id, currentLevel = 1 });
                if (data.objectListCurrentUnit.Count < ConfigManager.configDefault.maxUnitAllow)
                {
                    data.objectListCurrentUnit.Add(config.id);
                }
            }
        }
        return data;
    }

    public int GetItemAmount(ItemType itemType)
    {
        return PlayerData.playerInventoryData.GetAmount(itemType);
    }

    /// <summary>
    /// The amount the item would have after the change, never below 0; nothing is changed.
    /// </summary>
    public int GetItemAmountLocal(ItemType itemType, int amount)
    {
        return Math.Max(0, GetItemAmount(itemType) + amount);
    }

    #region Save hooks
    public virtual void SaveAllData()
    {
    }

    public virtual void SaveUnitData()
    {
        SaveAllData();
    }

    public virtual void SaveMarketData()
    {
        SaveAllData();
    }

    public virtual void SaveDailyLogin()
    {
    }

    public virtual void SaveMultiPlayerChestData()
    {
    }

    public virtual void SaveMultiPlayerDailyLoginData()
    {
    }

    /// <summary>
    /// Saving the tutorial ends it, so the profile is written from then on.
    /// </summary>
    public virtual void SaveTutorialData()
    {
        PlayerData.playerTutorialData.isEndTutorial = true;
    }

    public virtual void SaveInfoData()
    {
    }

    public virtual void SaveDifficultData()
    {
    }

    public virtual void SaveQuestData()
    {
    }

    public virtual void SaveEventData()
    {
    }

    public virtual void SignOutAuthentication()
    {
    }

    public virtual void RemoveOldData()
    {
    }

    public virtual void OverwriteOldData()
    {
    }
    #endregion

    #region Campaign
    /// <summary>
    /// A mission's stars only ever go up: a worse win keeps the best.
    /// </summary>
    public virtual void WinMission(int idMission, int numberStar)
    {
        List<MissionData> list = PlayerData.playerMissionData.listMissionData;
        MissionData data = list.Find(mission => mission.id == idMission);
        if (data == null)
        {
            list.Add(new MissionData { id = idMission, numberStar = numberStar });
        }
        else
        {
            data.numberStar = Math.Max(data.numberStar, numberStar);
        }
    }

    /// <summary>
    /// A loss changes only quest progress, logged by the caller.
    /// </summary>
    public virtual void LoseMission()
    {
        SaveQuestData();
    }

    /// <summary>
    /// Shows the stage on the map; entering a stage also marks its unlock as seen.
    /// </summary>
    public virtual void ChangeStage(int stage_id, Action callback = null)
    {
        PlayerMissionData missionData = PlayerData.playerMissionData;
        missionData.currentStageView = stage_id;
        if (!missionData.listMissionNotified.Contains(stage_id))
        {
            missionData.listMissionNotified.Add(stage_id);
        }
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Records the stage's full-star award as claimed, once; the caller grants the rewards.
    /// </summary>
    public virtual void ClaimClearedAward(int stage_id)
    {
        if (!PlayerData.playerMissionData.listMissionClaimed.Contains(stage_id))
        {
            PlayerData.playerMissionData.listMissionClaimed.Add(stage_id);
        }
    }
    #endregion

    #region Units
    public virtual void AddUnitCard(int idUnit, int amount)
    {
        SingletonMono<QuestController>.instance.LogQuest(new QuestActionTypeRareCardData
        {
            questActionType = QuestActionType.CollectCard,
            typeUnitRare = ConfigManager.configUnit.GetRecord(idUnit).unit_rare,
            amountCard = amount
        });
        PlayerListUnitData.AddUnitCard(idUnit, amount);
    }

    /// <summary>
    /// Spends the cards and raises the level when there are enough cards; the item is paid by the
    /// caller first.
    /// </summary>
    public virtual void UpgradeCard(int idUnit)
    {
        SingletonMono<QuestController>.instance.LogQuest(new QuestActionTypeRareCardData
        {
            questActionType = QuestActionType.UpgradeCard,
            typeUnitRare = ConfigManager.configUnit.GetRecord(idUnit).unit_rare
        });
        PlayerListUnitData.UpgradeUnitCard(idUnit);
    }

    /// <summary>
    /// Puts an owned unit at the end of the deck while the deck has room.
    /// </summary>
    public virtual void AddUnit(int idUnit)
    {
        List<int> deck = PlayerListUnitData.objectListCurrentUnit;
        if (deck.Contains(idUnit) || deck.Count >= ConfigManager.configDefault.maxUnitAllow
            || !PlayerListUnitData.listUnitAvailable.Exists(unit => unit.id == idUnit))
        {
            return;
        }
        deck.Add(idUnit);
    }

    /// <summary>
    /// Puts an owned unit that is not in the deck in the slot of a deck unit.
    /// </summary>
    public virtual void ReplaceUnit(int idUnitAdd, int idUnitReplace)
    {
        List<int> deck = PlayerListUnitData.objectListCurrentUnit;
        int index = deck.IndexOf(idUnitReplace);
        if (index < 0 || deck.Contains(idUnitAdd)
            || !PlayerListUnitData.listUnitAvailable.Exists(unit => unit.id == idUnitAdd))
        {
            return;
        }
        deck[index] = idUnitAdd;
    }
    #endregion

    #region Weapons
    /// <summary>
    /// Equips an owned weapon; the callback runs once it is equipped.
    /// </summary>
    public virtual void EquipWeapon(int weaponID, Action callback = null)
    {
        WeaponLevelData weapon = PlayerData.playerWeaponData.listAvailableWeapon.Find(data => data.id == weaponID);
        if (weapon == null)
        {
            return;
        }
        PlayerData.playerWeaponData.currentWeapon = weapon;
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Raises an owned weapon one level when its level table has the next row; the item is paid by
    /// the caller first. The callback runs once it is raised.
    /// </summary>
    public virtual void UpgradeWeapon(int weaponID, Action callback = null)
    {
        PlayerWeaponData weaponData = PlayerData.playerWeaponData;
        WeaponLevelData weapon = weaponData.listAvailableWeapon.Find(data => data.id == weaponID);
        ConfigWeaponRecord config = ConfigManager.configWeapon.GetRecord(weaponID);
        if (weapon == null || config == null
            || ConfigManager.configWeaponLevel.GetConfig(config.weapon_level, weapon.level + 1) == null)
        {
            return;
        }
        weapon.level++;
        if (weaponData.currentWeapon != null && weaponData.currentWeapon.id == weaponID)
        {
            weaponData.currentWeapon.level = weapon.level;
        }
        if (callback != null)
            callback();
    }
    #endregion

    #region Items and exp
    /// <summary>
    /// Adds (or, negative, takes) an amount of an item, never going below 0; returns the new
    /// amount. The callback runs once it is changed.
    /// </summary>
    public virtual int ChangeItemAmount(ItemType itemType, int amount, Action callback = null)
    {
        int newAmount = GetItemAmountLocal(itemType, amount);
        PlayerData.playerInventoryData.SetAmount(itemType, newAmount);
        if (callback != null)
            callback();
        return newAmount;
    }

    /// <summary>
    /// Adds exp to the total and to the current level; each time the level's exp is reached while
    /// a next level exists, the rest carries into the next level and the weapons unlocking at it
    /// join the player's weapons, marked new. The callback gets the bar's fill (1 at the last
    /// level) and the level.
    /// </summary>
    public virtual void IncreaseExp(int amount, Action<float, int> callback)
    {
        PlayerInfo info = PlayerData.playerInfoData;
        PlayerData.playerInventoryData.SetAmount(ItemType.exp, PlayerData.playerInventoryData.GetAmount(ItemType.exp) + amount);
        info.playerCurrentExp += amount;

        while (ConfigManager.configUserLevel.GetConfigUserLevel(info.playerCurrentLevel + 1) != null
               && info.playerCurrentExp >= ExpToReachNextLevel(info.playerCurrentLevel))
        {
            info.playerCurrentExp -= ExpToReachNextLevel(info.playerCurrentLevel);
            info.playerCurrentLevel++;
            foreach (ConfigWeaponRecord config in ConfigManager.configWeapon.GetListWeaponUnlock(info.playerCurrentLevel))
            {
                if (!PlayerData.playerWeaponData.listAvailableWeapon.Exists(data => data.id == config.id))
                {
                    PlayerData.playerWeaponData.listAvailableWeapon.Add(new WeaponLevelData { id = config.id, level = 1, isNew = true });
                }
            }
        }
        info.expToReachNextLevel = ExpToReachNextLevel(info.playerCurrentLevel);

        bool isMaxLevel = ConfigManager.configUserLevel.GetConfigUserLevel(info.playerCurrentLevel + 1) == null;
        float fillAmount = isMaxLevel || info.expToReachNextLevel <= 0 ? 1f : (float)info.playerCurrentExp / info.expToReachNextLevel;
        if (callback != null)
            callback(fillAmount, info.playerCurrentLevel);
    }

    private int ExpToReachNextLevel(int level)
    {
        ConfigUserLevelRecord config = ConfigManager.configUserLevel.GetConfigUserLevel(level);
        return config != null ? config.exp : 0;
    }
    #endregion

    #region Gacha
    /// <summary>
    /// The chest's next free opening is time_get_free minutes from now.
    /// </summary>
    public virtual void SetTimeGetGachaFree(int chestID)
    {
        PlayerData.playerDateTimeData.SetTimeGetGachaFree(chestID);
    }
    #endregion

    #region Quests
    /// <summary>
    /// Counts a claimed main quest toward the bonus; reaching the bonus row's num restarts the count,
    /// moves to the next bonus row (the last one repeats) and returns true.
    /// </summary>
    public virtual bool DoneOneMainQuest()
    {
        PlayerMainQuestData mainQuest = PlayerData.playerQuestObjectData.playerMainQuestData;
        mainQuest.currentMainQuestDone++;
        ConfigSumQuestRecord config = ConfigManager.configSumQuest.GetRecord(mainQuest.currentSumQuestID);
        if (config == null || mainQuest.currentMainQuestDone < config.num)
        {
            return false;
        }
        mainQuest.currentMainQuestDone = 0;
        int index = ConfigManager.configSumQuest.records.IndexOf(config);
        if (index + 1 < ConfigManager.configSumQuest.records.Count)
        {
            mainQuest.currentSumQuestID = ConfigManager.configSumQuest.records[index + 1].id;
        }
        return true;
    }

    /// <summary>
    /// Counts a claimed daily quest; returns true once, when the count reaches the day's quests and
    /// the bonus is not taken yet.
    /// </summary>
    public virtual bool DoneOneDailyQuest()
    {
        PlayerDailyQuestData dailyQuest = PlayerData.playerQuestObjectData.playerDailyQuestData;
        dailyQuest.currentNumberDailyQuestDone++;
        if (dailyQuest.currentNumberDailyQuestDone >= dailyQuest.listDailyQuestData.Count && !dailyQuest.isGetSumQuest)
        {
            dailyQuest.isGetSumQuest = true;
            return true;
        }
        return false;
    }
    #endregion

    #region Event
    public virtual void CreateNewPlayerEventData(string event_id = null)
    {
        PlayerData.playerEventData = new PlayerEventData(event_id);
    }

    /// <summary>
    /// An event game counts as a loss from its start (LoseEvent without end); a win, or a draw,
    /// takes that loss back. A win counts a win; the shields won are added either way.
    /// </summary>
    public virtual void WinEvent(bool _isDraw = false, int numShield = 0)
    {
        PlayerEventData eventData = PlayerData.playerEventData;
        if (eventData.numLose > 0)
        {
            eventData.numLose--;
        }
        if (!_isDraw)
        {
            eventData.numWin++;
        }
        eventData.numShield += numShield;
    }

    /// <summary>
    /// At the start of an event game a loss is counted; at its end (the loss already counted) only
    /// the shields won are added.
    /// </summary>
    public virtual void LoseEvent(bool _isEndGame = false, int numShield = 0)
    {
        PlayerEventData eventData = PlayerData.playerEventData;
        if (!_isEndGame)
        {
            eventData.numLose++;
        }
        eventData.numShield += numShield;
    }

    /// <summary>
    /// Marks an event reward claimed; the callback, which grants it, runs only the first time.
    /// </summary>
    public virtual void ClaimRewardEvent(int reward_index, Action callback = null)
    {
        List<int> claimed = PlayerData.playerEventData.lsRewardClaimed;
        if (claimed.Contains(reward_index))
        {
            return;
        }
        claimed.Add(reward_index);
        if (callback != null)
            callback();
    }
    #endregion
}
