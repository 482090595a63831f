using System;

/// <summary>
/// One main or daily quest: its table and row, reward, state, skip price, and its progress as a
/// QuestProcessData JSON string.
/// </summary>
[Serializable]
public class QuestData
{
    public QuestType questType;
    public int questDetailID;
    public int questRewardID;
    public QuestState questState;
    public int skip_item_id;
    public int skip_item_num;
    public string questProcessData;
}
