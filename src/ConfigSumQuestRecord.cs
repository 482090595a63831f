/// <summary>
/// A main-quest bonus: reached after num main quests done, it grants reward group reward_id.
/// </summary>
public class ConfigSumQuestRecord : ConfigRecord
{
    public int num;
    public int reward_id;
}
