using System.Collections.Generic;

/// <summary>
/// The single row of game-wide settings.
/// </summary>
public class ConfigDefault
{
    public string versionGame;
    public float timeScaleDialog;
    public int maxUnitAllow;
    public int numberMainQuest;
    public int numberGachaShow;
    public int levelUnlockPVP;
    public int limit_time_match;
    public int time_warning;
    public int limitTimeMatchPvP;
    public int timeSuddenDeadPvP;
    public int maxCostAttack;
    public int maxCostDefend;
    public int costAttackDefault;
    public int costDefendDefault;
    public int market_num_reward;
    public int market_time_reset;
    public int numCardWatchAdsMarket;
    public List<TimeElixir> listRecoverElixir = new List<TimeElixir>();
    public List<int> listHpPercent = new List<int>();

    public List<TimeElixir> GetListRecoverElixir()
    {
        List<TimeElixir> list = new List<TimeElixir>(listRecoverElixir);
        list.Sort((a, b) => a.timeStart.CompareTo(b.timeStart));
        return list;
    }

    /// <summary>
    /// A fresh list in ascending order, since the caller consumes it from the end.
    /// </summary>
    public List<int> GetListHpPercent()
    {
        List<int> list = new List<int>(listHpPercent);
        list.Sort();
        return list;
    }
}
