/*
 * Applies one player action to every quest in progress, main quests first, then daily.
 * GetProcessAmount decides how much the action counts from the quest type and its detail row. The
 * quest's progress JSON is read, raised and written back, and a quest that reaches its condition
 * becomes Done. Changes from one call are saved once. CreateQuestData builds a quest's starting
 * record from its table row.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Counts what the player does toward the main and daily quests in progress: a quest that
/// matches the action gains its amount, is Done once it reaches its condition, and the quests are
/// saved.
/// </summary>
public class QuestController : SingletonMono<QuestController>
{
    public void LogQuest(QuestActionData questActionData)
    {
        PlayerQuestObjectData questObjectData = SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData;
        // The combined list only drives the loop; its QuestData objects are the saved ones, so
        // changing them changes what is saved.
        List<QuestData> listQuest = new List<QuestData>(questObjectData.playerMainQuestData.listMainQuestData);
        listQuest.AddRange(questObjectData.playerDailyQuestData.listDailyQuestData);

        bool isChanged = false;
        foreach (QuestData questData in listQuest)
        {
            // Done and Rewarded quests are never counted again, so a finished quest never goes
            // back to InProgress here.
            if (questData.questState != QuestState.InProgress)
            {
                continue;
            }
            int amount = GetProcessAmount(questData, questActionData);
            if (amount <= 0)
            {
                continue;
            }
            QuestProcessData questProcessData = JsonConvert.DeserializeObject<QuestProcessData>(questData.questProcessData);
            // Progress can pass the condition: 4 of 5 plus 3 collected cards gives 7 and Done, and
            // the row caps what it shows.
            questProcessData.process += amount;
            if (questProcessData.process >= questProcessData.questCondition)
            {
                questData.questState = QuestState.Done;
            }
            questData.questProcessData = JsonConvert.SerializeObject(questProcessData);
            isChanged = true;
        }

        // Saves only when some quest changed, and only once per action.
        if (isChanged)
        {
            SingletonMono<DataManager>.instance.SaveQuestData();
        }
    }

    /// <summary>
    /// A new quest from a quest table row, in progress from 0.
    /// </summary>
    public QuestData CreateQuestData(ConfigQuestRecord configQuest)
    {
        // questDataLocalized holds the condition as text, so a description's {0} shows the target;
        // condition 10 gives "10".
        return new QuestData
        {
            questType = configQuest.quest_type,
            questDetailID = configQuest.quest_detail_id,
            questRewardID = configQuest.reward_id,
            questState = QuestState.InProgress,
            skip_item_id = configQuest.skip_item_id,
            skip_item_num = configQuest.skip_item_num,
            questProcessData = JsonConvert.SerializeObject(new QuestProcessData
            {
                questDescription = configQuest.description,
                questDataLocalized = configQuest.quest_condition.ToString(),
                process = 0,
                questCondition = configQuest.quest_condition
            })
        };
    }

    /// <summary>
    /// How much the action counts toward the quest: 0 when it is another kind of quest or its
    /// detail row names another unit, enemy or rarity.
    /// </summary>
    int GetProcessAmount(QuestData questData, QuestActionData questActionData)
    {
        switch (questData.questType)
        {
            // A detail id of 0 or less means any: enemy_id 0 with unit_id 3 counts kills of any
            // enemy by unit 3 only, and a kill with no unit (-1) never matches a unit filter.
            case QuestType.QuestKillEnemy:
                if (questActionData.questActionType != QuestActionType.KillEnemy)
                {
                    return 0;
                }
                // The cast relies on the action type check above matching the subclass that
                // carries that type.
                QuestActionKillEnemyData killEnemyData = (QuestActionKillEnemyData)questActionData;
                ConfigQuestKillEnemyRecord killEnemyRecord = ConfigManager.configQuestKillEnemy.GetRecord(questData.questDetailID);
                return (killEnemyRecord.enemy_id <= 0 || killEnemyRecord.enemy_id == killEnemyData.idEnemy)
                    && (killEnemyRecord.unit_id <= 0 || killEnemyRecord.unit_id == killEnemyData.idUnit) ? 1 : 0;
            case QuestType.QuestPlayCard:
                if (questActionData.questActionType != QuestActionType.PlayCard)
                {
                    return 0;
                }
                ConfigQuestPlayCardRecord playCardRecord = ConfigManager.configQuestPlayCard.GetRecord(questData.questDetailID);
                return playCardRecord.unit_id <= 0 || playCardRecord.unit_id == ((QuestActionPlayCardData)questActionData).configUnitDeploy.id ? 1 : 0;
            case QuestType.QuestCollectCard:
                if (questActionData.questActionType != QuestActionType.CollectCard || !IsRareMatch(questData, questActionData))
                {
                    return 0;
                }
                // Collecting counts the number of cards; every other matching action counts 1.
                return ((QuestActionTypeRareCardData)questActionData).amountCard;
            case QuestType.QuestUpgradeCard:
                return questActionData.questActionType == QuestActionType.UpgradeCard && IsRareMatch(questData, questActionData) ? 1 : 0;
            case QuestType.QuestOpenShop:
                return questActionData.questActionType == QuestActionType.OpenShop ? 1 : 0;
            case QuestType.QuestPlayPvp:
                return questActionData.questActionType == QuestActionType.PlayPvp ? 1 : 0;
            case QuestType.QuestLoseMission:
                return questActionData.questActionType == QuestActionType.LoseMission ? 1 : 0;
        }
        return 0;
    }

    bool IsRareMatch(QuestData questData, QuestActionData questActionData)
    {
        // Called only after the action type is CollectCard or UpgradeCard, since it casts to the
        // rare-card action; a unit_rare of 0 or less accepts any rarity.
        ConfigQuestRareCardRecord rareCardRecord = ConfigManager.configQuestRareCard.GetRecord(questData.questDetailID);
        return rareCardRecord.unit_rare <= 0 || rareCardRecord.unit_rare == ((QuestActionTypeRareCardData)questActionData).typeUnitRare;
    }
}
