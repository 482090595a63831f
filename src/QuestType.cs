/// <summary>
/// Quest kinds; each one picks the action type and the detail table that GetProcessAmount checks.
/// </summary>
public enum QuestType
{
    QuestKillEnemy = 1,
    QuestPlayCard = 2,
    QuestCollectCard = 3,
    QuestUpgradeCard = 4,
    QuestOpenShop = 5,
    QuestPlayPvp = 6,
    QuestLoseMission = 7
}
