/// <summary>
/// One unit a bot may deploy: id, level and group size come from the bot table; type, class, costs
/// and priority are filled in by the bot from the unit or enemy table.
/// </summary>
public class EnemyBotData
{
    public int id;
    public int level = 1;
    public int maxNumberSpawn = 1;

    public UnitType unitType;
    public ClassType classtType;
    public int attackCost;
    public int defendCost;
    public int priority;

    public EnemyBotData Copy()
    {
        return (EnemyBotData)MemberwiseClone();
    }
}
