using System;
using System.Collections.Generic;

/// <summary>
/// One bot battle of an event campaign: its bot's name and base HP, and the enemies it deploys over
/// the battle, at the start and after the time-out, as a campaign bot's. Each call returns fresh
/// entries.
/// </summary>
[Serializable]
public class EventGameBotCampaignDetail
{
    public int id;
    public string name;
    public int base_hp;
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
