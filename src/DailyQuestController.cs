using System;
using System.Globalization;

/// <summary>
/// The daily quests: on the first check of a day every row of the daily quest table is given
/// afresh, the count of claimed quests starts again, and the bonus moves to the next row of the
/// daily bonus table (going round it).
/// </summary>
public class DailyQuestController : SingletonMono<DailyQuestController>
{
    public void CheckDailyQuest()
    {
        PlayerDailyQuestData playerDailyQuestData = SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerDailyQuestData;
        DateTime today = SingletonMono<GameTimestampManager>.instance.GetCurrentTime().Date;
        if (!string.IsNullOrEmpty(playerDailyQuestData.dayCreated) && DateTime.Parse(playerDailyQuestData.dayCreated, CultureInfo.InvariantCulture).Date == today)
        {
            return;
        }

        if (!string.IsNullOrEmpty(playerDailyQuestData.dayCreated))
        {
            ConfigSumDailyQuestRecord configSumDailyQuest = ConfigManager.configSumDailyQuest.GetRecord(playerDailyQuestData.currentSumRewardId);
            int index = ConfigManager.configSumDailyQuest.records.IndexOf(configSumDailyQuest);
            playerDailyQuestData.currentSumRewardId = ConfigManager.configSumDailyQuest.records[(index + 1) % ConfigManager.configSumDailyQuest.records.Count].id;
        }
        playerDailyQuestData.listDailyQuestData.Clear();
        foreach (ConfigQuestRecord record in ConfigManager.configDailyQuest.records)
        {
            playerDailyQuestData.listDailyQuestData.Add(SingletonMono<QuestController>.instance.CreateQuestData(record));
        }
        playerDailyQuestData.currentNumberDailyQuestDone = 0;
        playerDailyQuestData.isGetSumQuest = false;
        playerDailyQuestData.dayCreated = today.ToString(CultureInfo.InvariantCulture);
        SingletonMono<DataManager>.instance.SaveQuestData();
    }

    public void QuestReward(QuestData questData)
    {
        questData.questState = QuestState.Rewarded;
        SingletonMono<DataManager>.instance.SaveQuestData();
    }
}
