/// <summary>
/// Play-card quest detail rows in file order, fetched by id through GetRecord.
/// </summary>
public class ConfigQuestPlayCard : ConfigTable<ConfigQuestPlayCardRecord>
{
}
