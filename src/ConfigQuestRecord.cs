/// <summary>
/// A quest that can be given: its kind and the row of that kind's detail table (0 for none), the
/// count it needs, its reward group, the item and amount that skip it, and its description term
/// ({0} is the count).
/// </summary>
public class ConfigQuestRecord : ConfigRecord
{
    public QuestType quest_type;
    public int quest_detail_id;
    public int quest_condition;
    public int reward_id;
    public int skip_item_id;
    public int skip_item_num;
    public string description;
}
