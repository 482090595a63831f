/// <summary>
/// Quest lifecycle: counted while InProgress, claimable when Done, finished once Rewarded.
/// </summary>
public enum QuestState
{
    InProgress = 0,
    Done = 1,
    Rewarded = 2
}
