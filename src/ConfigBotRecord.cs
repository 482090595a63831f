using System.Collections.Generic;

/// <summary>
/// A campaign bot: the enemies it deploys over the battle, those sent together at the start, and
/// those it attacks with after the time-out. Each call returns fresh entries.
/// </summary>
public class ConfigBotRecord : ConfigRecord
{
    public string name;
    public List<EnemyBotData> listEnemy = new List<EnemyBotData>();
    public List<EnemyBotData> listFirstWave;
    public List<EnemyBotData> listFinalWave;

    public List<EnemyBotData> GetListEnemyBotData()
    {
        return Copy(listEnemy) ?? new List<EnemyBotData>();
    }

    /// <summary>
    /// Null when the bot has no first wave.
    /// </summary>
    public List<EnemyBotData> GetListEnemyFirstWaveData()
    {
        return Copy(listFirstWave);
    }

    /// <summary>
    /// Null when the bot has no final wave.
    /// </summary>
    public List<EnemyBotData> GetListEnemyFinalWaveData()
    {
        return Copy(listFinalWave);
    }

    private static List<EnemyBotData> Copy(List<EnemyBotData> list)
    {
        if (list == null || list.Count == 0) return null;
        return list.ConvertAll(data => data.Copy());
    }
}
