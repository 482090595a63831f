/// <summary>
/// Kinds of player action, numbered like the quest types they advance.
/// </summary>
public enum QuestActionType
{
    KillEnemy = 1,
    PlayCard = 2,
    CollectCard = 3,
    UpgradeCard = 4,
    OpenShop = 5,
    PlayPvp = 6,
    LoseMission = 7
}
