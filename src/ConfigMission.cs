using System.Collections.Generic;

public class ConfigMission : ConfigTable<ConfigMissionRecord>
{
    /// <summary>
    /// The missions of one stage, in id order.
    /// </summary>
    public List<ConfigMissionRecord> GetListConfigStage(int stage)
    {
        List<ConfigMissionRecord> list = records.FindAll(record => record.stage == stage);
        list.Sort((a, b) => a.id.CompareTo(b.id));
        return list;
    }
}
