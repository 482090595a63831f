using System.Collections.Generic;

public class ConfigDailyLogin : ConfigTable<ConfigDailyLoginRecord>
{
    /// <summary>
    /// The milestone days, in day order.
    /// </summary>
    public List<ConfigDailyLoginRecord> GetListBigReward()
    {
        List<ConfigDailyLoginRecord> list = records.FindAll(record => record.isBigReward);
        list.Sort((a, b) => a.dayLogin.CompareTo(b.dayLogin));
        return list;
    }
}
