using System;

/// <summary>
/// A quest's progress, kept as a JSON string in QuestData: the description term, the values put
/// into it (';'-separated), the count reached and the count needed.
/// </summary>
[Serializable]
public class QuestProcessData
{
    public string questDescription;
    public string questDataLocalized;
    public int process;
    public int questCondition;
}
