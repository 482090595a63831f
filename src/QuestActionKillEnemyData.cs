/// <summary>
/// An enemy killed: its id, and the id of the player's unit that killed it (-1 for none).
/// </summary>
public class QuestActionKillEnemyData : QuestActionData
{
    public int idUnit;
    public int idEnemy;
}
