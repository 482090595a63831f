using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    private static DataManager Data => SingletonMono<DataManager>.instance;
    private static PlayerMainQuestData MainQuests => Data.PlayerData.playerQuestObjectData.playerMainQuestData;
    private static PlayerDailyQuestData DailyQuests => Data.PlayerData.playerQuestObjectData.playerDailyQuestData;

    private static QuestProcessData Process(QuestData quest) => JsonConvert.DeserializeObject<QuestProcessData>(quest.questProcessData);

    private static void Log(QuestActionData action) => SingletonMono<QuestController>.instance.LogQuest(action);

    private static void Kill(int enemy, int unit) =>
        Log(new QuestActionKillEnemyData { questActionType = QuestActionType.KillEnemy, idEnemy = enemy, idUnit = unit });

    [Fact]
    public void EachActionAdvancesTheQuestsItMatchesUntilTheyAreDoneAndIsSaved()
    {
        Boot();
        Data.SaveTutorialData();
        List<QuestData> quests = MainQuests.listMainQuestData;
        quests.Clear();
        foreach (ConfigQuestRecord record in ConfigManager.configMainQuest.records)
            quests.Add(SingletonMono<QuestController>.instance.CreateQuestData(record));
        int P(int row) => Process(quests[row - 1]).process;

        // Kills: row 1 counts any kill, row 6 kills of enemy 1, row 7 kills made by unit 1, row 13
        // kills of enemy 2 made by unit 2.
        Kill(1, -1);
        Kill(2, 2);
        Kill(2, 1);
        Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { P(1), P(6), P(7), P(13) });

        // Cards played: row 3 counts any card, row 10 only the Rifleman (unit 1).
        Log(new QuestActionPlayCardData { questActionType = QuestActionType.PlayCard, configUnitDeploy = ConfigManager.configUnit.GetRecord(3) });
        Log(new QuestActionPlayCardData { questActionType = QuestActionType.PlayCard, configUnitDeploy = ConfigManager.configUnit.GetRecord(1) });
        Assert.Equal(new[] { 2, 1 }, new[] { P(3), P(10) });

        // Cards collected count their amount (row 4 any, row 11 silver only); an upgrade counts one
        // (row 5 any, row 12 gold only). Both are logged by the player's data as it changes.
        Data.AddUnitCard(1, 2);
        Data.AddUnitCard(4, 3);
        Assert.Equal(new[] { 5, 3 }, new[] { P(4), P(11) });
        Assert.Equal(QuestState.Done, quests[3].questState);
        Data.UpgradeCard(4);
        Assert.Equal(new[] { 1, 0 }, new[] { P(5), P(12) });
        Log(new QuestActionTypeRareCardData { questActionType = QuestActionType.UpgradeCard, typeUnitRare = TypeUnitRare.Gold });
        Assert.Equal(new[] { 1, 1 }, new[] { P(5), P(12) });

        // The shop, PvP matches and lost missions count one each, only toward their own kind.
        Log(new QuestActionData { questActionType = QuestActionType.OpenShop });
        Log(new QuestActionData { questActionType = QuestActionType.PlayPvp });
        Log(new QuestActionData { questActionType = QuestActionType.PlayPvp });
        Log(new QuestActionData { questActionType = QuestActionType.LoseMission });
        Assert.Equal(new[] { 1, 2, 1, 3 }, new[] { P(2), P(8), P(9), P(1) });
        Assert.Equal(QuestState.InProgress, quests[7].questState);

        // A quest is Done once it reaches its condition, and a done quest counts no further.
        foreach (int row in new[] { 2, 4, 5, 9, 12 })
            Assert.Equal(QuestState.Done, quests[row - 1].questState);
        Data.AddUnitCard(1, 4);
        Assert.Equal(5, P(4));

        // The daily quests count the same actions, and every change is saved.
        QuestData dailyShop = DailyQuests.listDailyQuestData.Single(q => q.questType == QuestType.QuestOpenShop);
        Assert.Equal(QuestState.Done, dailyShop.questState);
        PlayerData saved = JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("PlayerData"));
        Assert.Equal(3, Process(saved.playerQuestObjectData.playerMainQuestData.listMainQuestData[0]).process);
        Assert.Equal(QuestState.Done, saved.playerQuestObjectData.playerDailyQuestData.listDailyQuestData.Single(q => q.questType == QuestType.QuestOpenShop).questState);
    }

    [Fact]
    public void MainQuestsGoOnThroughTheTableAndDailyQuestsStartAgainEachDay()
    {
        Boot();
        // A new player has the first rows of the main table, and every row of the daily table.
        var main = ConfigManager.configMainQuest.records;
        Assert.Equal(main.Take(ConfigManager.configDefault.numberMainQuest).Select(r => (r.quest_type, r.quest_detail_id)),
            MainQuests.listMainQuestData.Select(q => (q.questType, q.questDetailID)));
        Assert.Equal(ConfigManager.configDailyQuest.records.Count, DailyQuests.listDailyQuestData.Count);

        // A claimed slot gets the row after the furthest one held that is not held already.
        var controller = SingletonMono<MainQuestController>.instance;
        QuestData given = null;
        controller.CreateNewQuestData(0, q => given = q);
        Assert.Same(given, MainQuests.listMainQuestData[0]);
        Assert.Equal((main[3].quest_type, main[3].quest_detail_id), (given.questType, given.questDetailID));
        Assert.Equal(QuestState.InProgress, given.questState);
        controller.CreateNewQuestData(1, null);
        Assert.Equal(main[4].quest_type, MainQuests.listMainQuestData[1].questType);

        // Going round the table, rows still held are passed over.
        MainQuests.listMainQuestData[2] = SingletonMono<QuestController>.instance.CreateQuestData(main[main.Count - 1]);
        MainQuests.listMainQuestData[1] = SingletonMono<QuestController>.instance.CreateQuestData(main[0]);
        controller.CreateNewQuestData(2, null);
        Assert.Equal((main[1].quest_type, main[1].quest_detail_id), (MainQuests.listMainQuestData[2].questType, MainQuests.listMainQuestData[2].questDetailID));

        // The same day keeps the daily quests; the next day gives them afresh with the next bonus.
        var daily = DailyQuests;
        Log(new QuestActionData { questActionType = QuestActionType.OpenShop });
        daily.currentNumberDailyQuestDone = 2;
        var sameDay = daily.listDailyQuestData[0];
        SingletonMono<DailyQuestController>.instance.CheckDailyQuest();
        Assert.Same(sameDay, daily.listDailyQuestData[0]);
        Assert.Equal(ConfigManager.configSumDailyQuest.records[0].id, daily.currentSumRewardId);

        daily.dayCreated = DateTime.Now.Date.AddDays(-1).ToString();
        daily.isGetSumQuest = true;
        SingletonMono<DailyQuestController>.instance.CheckDailyQuest();
        Assert.All(daily.listDailyQuestData, q => Assert.Equal(0, Process(q).process));
        Assert.All(daily.listDailyQuestData, q => Assert.Equal(QuestState.InProgress, q.questState));
        Assert.Equal(0, daily.currentNumberDailyQuestDone);
        Assert.False(daily.isGetSumQuest);
        Assert.Equal(ConfigManager.configSumDailyQuest.records[1].id, daily.currentSumRewardId);
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(daily.dayCreated));
    }
}
