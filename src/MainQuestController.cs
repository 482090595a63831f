/*
 * Main quest slots live in the player's quest data. CheckMainQuest fills them, QuestReward marks
 * one rewarded, and CreateNewQuestData replaces a slot's quest; each saves through DataManager. A
 * quest matches a table row by quest type and detail id.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The main quests: a new player gets the first numberMainQuest rows of the main quest table; a
/// claimed quest's slot gets the next row after the furthest one held that is not already held,
/// going round the table.
/// </summary>
public class MainQuestController : SingletonMono<MainQuestController>
{
    public void CheckMainQuest()
    {
        List<QuestData> listMainQuest = SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.listMainQuestData;
        List<ConfigQuestRecord> records = ConfigManager.configMainQuest.records;
        if (listMainQuest.Count >= ConfigManager.configDefault.numberMainQuest)
        {
            return;
        }
        // Rows are taken in table order from the count held, e.g. with 2 held and a limit of 4,
        // rows 2 and 3 are added; a table shorter than the limit caps the fill.
        while (listMainQuest.Count < ConfigManager.configDefault.numberMainQuest && listMainQuest.Count < records.Count)
        {
            listMainQuest.Add(SingletonMono<QuestController>.instance.CreateQuestData(records[listMainQuest.Count]));
        }
        SingletonMono<DataManager>.instance.SaveQuestData();
    }

    public void QuestReward(QuestData questData)
    {
        questData.questState = QuestState.Rewarded;
        SingletonMono<DataManager>.instance.SaveQuestData();
    }

    public void CreateNewQuestData(int slot, Action<QuestData> callback)
    {
        List<QuestData> listMainQuest = SingletonMono<DataManager>.instance.PlayerData.playerQuestObjectData.playerMainQuestData.listMainQuestData;
        List<ConfigQuestRecord> records = ConfigManager.configMainQuest.records;

        int lastIndex = -1;
        foreach (QuestData questData in listMainQuest)
        {
            // A held quest that matches no row gives -1, so when none match, the search starts at
            // row 0.
            lastIndex = Math.Max(lastIndex, records.FindIndex(record => IsSameQuest(questData, record)));
        }
        // This fallback, the row right after lastIndex, is used when every row is held by other
        // slots. The table must not be empty, as the index wraps by its count.
        ConfigQuestRecord nextRecord = records[(lastIndex + 1) % records.Count];
        for (int i = 1; i <= records.Count; i++)
        {
            ConfigQuestRecord record = records[(lastIndex + i) % records.Count];
            // The slot's own quest does not count as held, so it can be picked again; e.g. with 5
            // rows, lastIndex 4, row 0 held elsewhere and row 1 free, row 1 is chosen.
            if (!listMainQuest.Exists(questData => questData != listMainQuest[slot] && IsSameQuest(questData, record)))
            {
                nextRecord = record;
                break;
            }
        }

        QuestData newQuestData = SingletonMono<QuestController>.instance.CreateQuestData(nextRecord);
        listMainQuest[slot] = newQuestData;
        SingletonMono<DataManager>.instance.SaveQuestData();
        if (callback != null)
        {
            callback(newQuestData);
        }
    }

    bool IsSameQuest(QuestData questData, ConfigQuestRecord record)
    {
        return questData.questType == record.quest_type && questData.questDetailID == record.quest_detail_id;
    }
}
