using System.Collections.Generic;

/// <summary>
/// A PvP bot for players of rank userRank, at difficulty difficult: its name, level, weapon and the
/// unit cards (id and level) it deploys.
/// </summary>
public class ConfigBotPvPRecord : ConfigRecord
{
    public string botName;
    public int botLevel;
    public int userRank;
    public int difficult;
    public int weaponId;
    public int weaponLevel;
    public List<EnemyBotData> listUnit = new List<EnemyBotData>();

    /// <summary>
    /// Fresh entries each call.
    /// </summary>
    public List<EnemyBotData> GetListEnemyBotData()
    {
        return listUnit.ConvertAll(data => data.Copy());
    }
}
