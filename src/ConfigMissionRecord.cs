/// <summary>
/// A campaign mission of a stage: the enemy base's HP, its bot, its difficulty (1 to 3) and the
/// reward group a win grants.
/// </summary>
public class ConfigMissionRecord : ConfigRecord
{
    public int stage;
    public int base_hp;
    public int bot_id;
    public int difficult;
    public int reward_id;
}
