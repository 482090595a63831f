/// <summary>
/// A card deployed in battle.
/// </summary>
public class QuestActionPlayCardData : QuestActionData
{
    public ConfigUnitRecord configUnitDeploy;
}
