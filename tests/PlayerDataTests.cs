/*
 * Checks the player data rules on a fresh boot with no online save: the starting units, weapon,
 * level and gold, when changes reach PlayerPrefs, and the card, exp, star, stage award and
 * free-chest rules. The tests call the data manager directly and read its player data or the JSON
 * saved under the PlayerData key.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class PlayerDataTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;

    [Fact]
    public void FirstStartCreatesANewPlayerWithTheDefaultUnitsWeaponAndItems()
    {
        Boot();
        Assert.IsType<DataBaseOfflineAction>(Data);
        // The starting units are the config's units unlocked at level 1, in config order, cut to
        // the maximum the default config allows.
        var starters = ConfigManager.configUnit.records.Where(u => u.levelToUnlock <= 1).Select(u => u.id).ToList();
        Assert.NotEmpty(starters);
        Assert.Equal(starters.Take(ConfigManager.configDefault.maxUnitAllow), Data.PlayerListUnitData.objectListCurrentUnit);
        Assert.Equal(ConfigManager.configWeapon.records.First(w => w.user_level_unlock <= 1).id, Data.PlayerData.playerWeaponData.currentWeapon.id);
        Assert.Equal(1, Data.PlayerData.playerInfoData.playerCurrentLevel);
        Assert.Equal(0, Data.GetItemAmount(ItemType.gold));
        Assert.False(Data.PlayerData.playerTutorialData.isEndTutorial);
    }

    [Fact]
    public void AfterTheTutorialAChangeIsSavedAndTheNextStartReadsItBack()
    {
        Boot();
        Data.ChangeItemAmount(ItemType.gold, 50);
        // Before the tutorial is saved nothing is written; after it, each change saves at once, so
        // 50 and then 70 gold are stored as 120.
        Assert.False(PlayerPrefs.HasKey("PlayerData"));

        Data.SaveTutorialData();
        Data.ChangeItemAmount(ItemType.gold, 70);
        var saved = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("PlayerData"));
        Assert.Equal(120, saved.playerInventoryData.GetAmount(ItemType.gold));

        // Resetting the engine and booting again reads the 120 gold and the ended tutorial back
        // from the save.
        Engine.Reset();
        Boot();
        Assert.Equal(120, Data.GetItemAmount(ItemType.gold));
        Assert.True(Data.PlayerData.playerTutorialData.isEndTutorial);
    }

    [Fact]
    public void RulesOfCardsExpStarsStagesAndGachaTimes()
    {
        Boot();
        // A card upgrade needs the level's cards; it spends them and raises the level.
        int unit = Data.PlayerListUnitData.objectListCurrentUnit[0];
        var level1 = ConfigManager.configUnitLevel.GetConfigUnitLevel(unit, 1);
        // One card short of the level's need, the upgrade does nothing. For example, needing 10,
        // nine cards leave level 1, while the tenth gives level 2 with 0 cards left.
        Data.AddUnitCard(unit, level1.num_card_upgrade - 1);
        Data.UpgradeCard(unit);
        var unitData = Data.PlayerListUnitData.listUnitAvailable.Find(u => u.id == unit);
        Assert.Equal(1, unitData.currentLevel);
        Data.AddUnitCard(unit, 1);
        Data.UpgradeCard(unit);
        Assert.Equal(2, unitData.currentLevel);
        Assert.Equal(0, unitData.currentCardCollect);

        // Exp past the level's amount raises the level and carries the rest.
        int need = ConfigManager.configUserLevel.GetConfigUserLevel(1).exp;
        int level = 0;
        // One exp over level 1's amount gives level 2 with 1 exp carried.
        Data.IncreaseExp(need + 1, (fill, lv) => level = lv);
        Assert.Equal(2, level);
        Assert.Equal(1, Data.PlayerData.playerInfoData.playerCurrentExp);

        // Stars stay at their best; a stage award is claimed once.
        Data.WinMission(1, 3);
        Data.WinMission(1, 1);
        Assert.Equal(3, Data.PlayerData.playerMissionData.listMissionData.Single(m => m.id == 1).numberStar);
        Data.ClaimClearedAward(1);
        Data.ClaimClearedAward(1);
        Assert.Single(Data.PlayerData.playerMissionData.listMissionClaimed);

        // The next free chest is time_get_free minutes away.
        var chest = ConfigManager.configGacha.records[0];
        Data.SetTimeGetGachaFree(chest.id);
        // The stored free time is parsed with the current culture, matching how it is written.
        var next = DateTime.Parse(Data.PlayerData.playerDateTimeData.listChestTimeData.Single(c => c.idChest == chest.id).timeCanOpenFree);
        Assert.InRange((next - DateTime.Now).TotalMinutes, chest.time_get_free - 1, chest.time_get_free + 1);
    }
}
