public class ConfigPriority : ConfigTable<ConfigPriorityRecord>
{
    public const int LowestPriority = 99;

    /// <summary>
    /// A kind with no row comes last.
    /// </summary>
    public int GetPriority(UnitType unitType, ClassType classType)
    {
        ConfigPriorityRecord record = records.Find(r => r.unit_type == unitType && r.class_type == classType);
        return record != null ? record.priority : LowestPriority;
    }
}
