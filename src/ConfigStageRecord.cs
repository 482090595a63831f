/// <summary>
/// A stage of the map: unlocked at numberStarUnlock stars in all; reward_id is claimed once all its
/// missions have three stars.
/// </summary>
public class ConfigStageRecord : ConfigRecord
{
    public string name;
    public int numberStarUnlock;
    public bool isComingSoon;
    public int reward_id;
}
