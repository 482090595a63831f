/// <summary>
/// One entry of reward group reward_id: num of the item, card or chest object_id.
/// </summary>
public class ConfigRewardRecord : ConfigRecord
{
    public int reward_id;
    public ObjectType object_type;
    public int object_id;
    public int num;
}
