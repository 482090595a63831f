using System;
using System.Collections.Generic;

/// <summary>
/// Today's quests and the daily bonus (row currentSumRewardId), taken once all are done;
/// dayCreated is the day (a DateTime string) the quests were made.
/// </summary>
[Serializable]
public class PlayerDailyQuestData
{
    public List<QuestData> listDailyQuestData = new List<QuestData>();
    public int currentNumberDailyQuestDone;
    public bool isGetSumQuest;
    public int currentSumRewardId;
    public string dayCreated;
}
