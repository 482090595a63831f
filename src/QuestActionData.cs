/// <summary>
/// Something the player did that quests count; the subclasses carry what the quests check.
/// </summary>
public class QuestActionData
{
    public QuestActionType questActionType;
}
