/// <summary>
/// The order in which a bot prefers a kind of unit: lower first; 0 marks the defence a bot only
/// places against a ranged push.
/// </summary>
public class ConfigPriorityRecord : ConfigRecord
{
    public UnitType unit_type;
    public ClassType class_type;
    public int priority;
}
