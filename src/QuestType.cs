public enum QuestType
{
    QuestKillEnemy = 1
}
