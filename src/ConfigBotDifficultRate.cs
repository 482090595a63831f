public class ConfigBotDifficultRate : ConfigTable<ConfigBotDifficultRateRecord>
{
    /// <summary>
    /// Draws a difficulty, each with the chance rate / (sum of rates).
    /// </summary>
    public int GetDifficult()
    {
        int total = 0;
        foreach (ConfigBotDifficultRateRecord record in records) total += record.rate;
        if (total <= 0) return records.Count > 0 ? records[0].difficult : 0;
        int roll = UnityEngine.Random.Range(0, total);
        foreach (ConfigBotDifficultRateRecord record in records)
        {
            if (roll < record.rate) return record.difficult;
            roll -= record.rate;
        }
        return records[records.Count - 1].difficult;
    }
}
