/// <summary>
/// A daily-quest bonus, granted when all of the day's quests are done: reward group rewardID.
/// </summary>
public class ConfigSumDailyQuestRecord : ConfigRecord
{
    public int rewardID;
}
