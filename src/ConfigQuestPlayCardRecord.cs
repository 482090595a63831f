/// <summary>
/// What a play-card quest counts: deploys of unit unit_id; 0 means any card.
/// </summary>
public class ConfigQuestPlayCardRecord : ConfigRecord
{
    public int unit_id;
}
