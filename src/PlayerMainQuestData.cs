using System;
using System.Collections.Generic;

/// <summary>
/// The main quests and the bonus they count toward: currentMainQuestDone of the num that the
/// bonus row currentSumQuestID asks for.
/// </summary>
[Serializable]
public class PlayerMainQuestData
{
    public List<QuestData> listMainQuestData = new List<QuestData>();
    public int currentSumQuestID;
    public int currentMainQuestDone;
}
