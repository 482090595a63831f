/*
 * Saved PvP state: rank points plus the chest reward, daily login and bot difficulty records, each
 * created non-null.
 */
using System;

[Serializable]
public class PlayerMultiPlayData
{
    public int rankPoint;
    public ChestRewardMultiPlayData chestRewardMultiPlayData = new ChestRewardMultiPlayData();
    public DailyLoginMultiPlayData dailyLoginMultiPlayData = new DailyLoginMultiPlayData();
    public BotDifficultData botDifficultData = new BotDifficultData();
}
