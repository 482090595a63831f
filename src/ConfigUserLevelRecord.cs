/// <summary>
/// A player level: the exp needed to reach the next level, and the base HP at this level.
/// </summary>
public class ConfigUserLevelRecord : ConfigRecord
{
    public int level;
    public int exp;
    public int health;
}
