using System.Collections.Generic;

public class ConfigReward : ConfigTable<ConfigRewardRecord>
{
    /// <summary>
    /// The entries of one reward group, empty when there is no such group.
    /// </summary>
    public List<ConfigRewardRecord> GetListConfig(int rewardId)
    {
        return records.FindAll(record => record.reward_id == rewardId);
    }
}
