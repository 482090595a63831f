using System.Collections.Generic;

public class ConfigPurchase : ConfigTable<ConfigPurchaseRecord>
{
    /// <summary>
    /// The purchases named by a comma list of ids ("1,2,3"), in that order; unknown ids are skipped.
    /// </summary>
    public List<ConfigPurchaseRecord> GetListPurchaseID(string ids)
    {
        List<ConfigPurchaseRecord> list = new List<ConfigPurchaseRecord>();
        if (string.IsNullOrEmpty(ids)) return list;
        foreach (string part in ids.Split(','))
        {
            if (part.Trim().Length == 0) continue;
            ConfigPurchaseRecord record = GetRecord(int.Parse(part.Trim()));
            if (record != null) list.Add(record);
        }
        return list;
    }
}
