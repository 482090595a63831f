/*
 * Saved quest state: the main and daily quest records, both created non-null.
 */
using System;

[Serializable]
public class PlayerQuestObjectData
{
    public PlayerMainQuestData playerMainQuestData = new PlayerMainQuestData();
    public PlayerDailyQuestData playerDailyQuestData = new PlayerDailyQuestData();
}
